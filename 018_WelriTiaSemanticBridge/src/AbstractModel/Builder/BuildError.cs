namespace WelriTia.SemanticBridge.AbstractModel.Builder;

/// <summary>
/// A problem found while resolving or building the fragment with the given key.
/// </summary>
public record BuildError(string Key, IModelFragment? Fragment, string Message);
