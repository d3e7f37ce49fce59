using WelriTia.Shared.Services.Messages;
using WelriTia.TOMWrapper;
using WelriTia.Utils;

namespace WelriTia.UI.Services;

/// <summary>
/// Service for navigating to model messages (errors, warnings, etc.).
/// </summary>
internal interface IMessageNavigationService
{
    /// <summary>
    /// Navigates to the location of a model message.
    /// </summary>
    void NavigateToMessage(ModelMessage message);

    /// <summary>
    /// Navigates to the root cause of a model message.
    /// </summary>
    void NavigateToRootCause(ModelMessage message);

    /// <summary>
    /// Gets the last model message that was navigated to.
    /// </summary>
    ModelMessage LastNavigatedMessage { get; }
}
