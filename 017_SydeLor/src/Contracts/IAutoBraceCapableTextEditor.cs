namespace SydeLor.Contracts;


using SydeLor.Features.AutoBrace;

/// <summary>
/// Combines logic needed for editors that use auto-brace
/// </summary>
public interface IAutoBraceCapableTextEditor : ITextEditor
{
    /// <summary>
    /// The manager whose settings and events drive automatic braces.
    /// </summary>
    AutoBraceManager AutoBraceManager { get; }
}
