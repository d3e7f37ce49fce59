namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// Marks a type as embedded in the assembly.
    /// </summary>
    internal sealed class EmbeddedAttribute : System.Attribute
    {
        /// <summary>
        /// Marker type with no members; only its presence on a type carries meaning.
        /// </summary>
        public EmbeddedAttribute() { }
    }
}
