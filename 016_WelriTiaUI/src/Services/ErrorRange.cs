namespace WelriTia.UI.Services;

/// <summary>
/// The part of a DAX script hunk that could not be applied to the model: the token indexes of its first
/// and last token (inclusive) and why.
/// </summary>
internal record ErrorRange(int Start, int End, string Message);
