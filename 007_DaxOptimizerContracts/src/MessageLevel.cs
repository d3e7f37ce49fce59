namespace Dax.Optimizer.Contracts
{
    /// <summary>
    /// Specifies the different types of message levels.
    /// </summary>
    public enum MessageLevel
    {
        /// <summary>
        /// No message level.
        /// </summary>
        None = 0,

        /// <summary>
        /// Indicates an error.
        /// </summary>
        Error = 1,

        /// <summary>
        /// Indicates a warning.
        /// </summary>
        Warning = 2,

        /// <summary>
        /// Indicates an informational message.
        /// </summary>
        Information = 3
    }
}
