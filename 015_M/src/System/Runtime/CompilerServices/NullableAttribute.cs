namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// This attribute is used internally by the compiler to mark the metadata for types and members
    /// that use nullable reference type annotations.  It does not affect the language semantics
    /// of the program at runtime.  The attribute is erased from metadata in the process of import.
    /// </summary>
    [AttributeUsage(
        AttributeTargets.Class |
        AttributeTargets.Property |
        AttributeTargets.Field |
        AttributeTargets.Event |
        AttributeTargets.Parameter |
        AttributeTargets.ReturnValue |
        AttributeTargets.GenericParameter,
        AllowMultiple = false,
        Inherited = false)]
    internal sealed class NullableAttribute : Attribute
    {
        /// <summary>
        /// One flag per annotated type position; the single-byte constructor applies one flag to
        /// all positions.
        /// </summary>
        public readonly byte[] NullableFlags;

        public NullableAttribute(byte a)
        {
            this.NullableFlags = new byte[] { a };
        }

        public NullableAttribute(byte[] a)
        {
            // The array is kept as passed, not copied.
            this.NullableFlags = a;
        }
    }
}
