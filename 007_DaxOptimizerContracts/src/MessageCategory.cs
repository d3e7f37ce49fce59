namespace Dax.Optimizer.Contracts
{
    /// <summary>
    /// Specifies the different types of message categories.
    /// </summary>
    public enum MessageCategory
    {
        /// <summary>
        /// No message category.
        /// </summary>
        None,

        /// <summary>
        /// Error code relating to the tabular model, e.g. naming conflicts.
        /// </summary>
        TabularModel,

        /// <summary>
        /// Error code relating to the tabular model objects.
        /// </summary>
        TabularObject
    }
}
