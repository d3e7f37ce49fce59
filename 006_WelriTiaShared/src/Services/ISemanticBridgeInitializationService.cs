using WelriTia.SemanticBridge;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Semantic bridge initialization state.
    /// </summary>
    public interface ISemanticBridgeInitializationService
    {
        /// <summary>
        /// Outcome of the semantic bridge initialization.
        /// </summary>
        ServiceInitializationResult Init { get; }
    }
}
