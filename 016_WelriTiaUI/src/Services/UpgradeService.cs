using WelriTia.Shared.Services;
using WelriTia.UI.Resources;

namespace WelriTia.UI.Services;

/// <summary>
/// Checks for a newer release. The program holds no address that lists its releases, so no check can
/// learn of one: a check the user asked for says it could not check; a discrete one (at start) stays
/// silent, as does any check while the organization's policy disables updates.
/// </summary>
internal class UpgradeService(IMessageDialogService messageDialogs, IPolicies policies) : IUpgradeService
{
    public Task UpgradeCheckAsync(bool discrete, UpgradeMode mode = UpgradeMode.Default)
    {
        if (!discrete && !policies.DisableUpdates)
            messageDialogs.ShowError(Strings.UpgradeUnableToCheckTitle, "No address that lists the program's releases is configured.");
        return Task.CompletedTask;
    }
}
