namespace Microsoft.CodeAnalysis;

/// <summary>Indicates that the syntax element(s) to which the attribute applies should be emitted in every compilation unit.</summary>
/// <remarks>
/// This supports source generators emitting program declarations that can be consumed
/// by the same compilation as the generator. This attribute is not needed, and
/// should not be used,for other purposes.
/// </remarks>
[global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
[global::System.Diagnostics.DebuggerNonUserCode]
[global::System.Runtime.CompilerServices.CompilerGenerated]
internal sealed class EmbeddedAttribute : Attribute
{
}
