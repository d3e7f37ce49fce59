using System.ComponentModel;

namespace WelriTia.Shared.Contracts;

/// <summary>
/// Not intended for public use.
/// </summary>
[EditorBrowsable(EditorBrowsableState.Never)]
public record UIAction(string Name, Action Invoke, CommonAction? CommonAction = null);
