using System.Collections.Generic;
using WelriTia.Shared.Permissions;
using WelriTia.Shared.Services;

namespace WelriTia.UI.Services;

/// <summary>
/// Centralised telemetry helper for every MCP user-action raised from the UI - the toolbar
/// dropdown, the keyboard shortcuts, and every control on the MCP Server page of the All
/// Preferences dialog. Each action emits one <c>MCP_UiAction</c> event tagged with the control
/// name - what was interacted with - and the trigger surface, so we can measure which surfaces
/// and controls users actually reach for. Every control added to the MCP dialog needs a matching
/// method here.
/// </summary>
[System.ComponentModel.Localizable(false)]
internal sealed class McpUiTelemetry
{
    /// <summary>The telemetry event name every MCP UI action is recorded under.</summary>
    public const string UiActionEvent = "MCP_UiAction";

    private readonly ITelemetry _telemetry;

    /// <summary>
    /// The telemetry sink is taken as given and stored without a null check.
    /// </summary>
    public McpUiTelemetry(ITelemetry telemetry) => _telemetry = telemetry;

    /// <summary>The toolbar MCP dropdown was opened or toggled.</summary>
    public void DialogOpened(McpUiTrigger trigger) => Track("OpenDialog", trigger);

    /// <summary>Start MCP Server was invoked. Reports whether the configured port was free.</summary>
    public void ServerStarted(McpUiTrigger trigger, UserActionOutcome outcome, bool portConflict)
        => Track("StartServer", trigger, ("Outcome", outcome.ToString()), ("MCPPortConflict", portConflict.ToString()));

    /// <summary>Stop MCP Server was invoked, from any surface.</summary>
    public void ServerStopped(McpUiTrigger trigger) => Track("StopServer", trigger);

    /// <summary>A client-configuration JSON snippet was copied to the clipboard.</summary>
    public void ConfigCopied(McpUiTrigger trigger, string harness)
        => Track("CopyConfig", trigger, ("MCPHarness", harness));

    /// <summary>The MCP endpoint URL was copied from its dedicated field.</summary>
    public void UrlCopied() => Track("CopyUrl", McpUiTrigger.Dialog);

    /// <summary>The MCP access token was copied from its dedicated field.</summary>
    public void TokenCopied() => Track("CopyToken", McpUiTrigger.Dialog);

    /// <summary>Regenerate token was invoked. <paramref name="outcome"/> records the user's yes/no.</summary>
    public void TokenRegenerated(UserActionOutcome outcome)
        => Track("RegenerateToken", McpUiTrigger.Dialog, ("Outcome", outcome.ToString()));

    /// <summary>A resource's access mode was changed through its radio-button group.</summary>
    public void PermissionChanged(PermissionResource resource, PermissionAccess access)
        => Track("ChangePermission", McpUiTrigger.Dialog, ("MCPPermissionResource", resource.ToString()), ("MCPPermissionAccess", access.ToString()));

    /// <summary>The Open Audit Folder shortcut was used.</summary>
    public void AuditFolderOpened() => Track("OpenAuditFolder", McpUiTrigger.Dialog);

    /// <summary>The context-menu entry that opened Preferences to this page was used.</summary>
    public void PreferencesOpened() => Track("OpenPreferences", McpUiTrigger.ContextMenu);

    /// <summary>
    /// Every value is sent as a string, so enums and bools go through ToString(). The trigger is
    /// passed in only by methods reachable from more than one surface; the dialog-only ones fix it
    /// to Dialog and the preferences one to ContextMenu.
    /// </summary>
    private void Track(string action, McpUiTrigger trigger, params (string Key, string Value)[] extra)
    {
        // A new dictionary is built per call, so each event owns its own property set.
        var props = new Dictionary<string, string>
        {
            ["MCPUiAction"] = action,
            ["MCPTrigger"] = trigger.ToString(),
        };
        // Extra pairs are applied after the two fixed keys and by indexer, so a pair named
        // "MCPUiAction" or "MCPTrigger" overwrites them, and a repeated key keeps the last value
        // instead of throwing.
        foreach (var (key, value) in extra)
            props[key] = value;
        // One event name is used for every action, so the action and the trigger live only in the
        // properties. The third argument is always null here.
        _telemetry.TrackEvent(UiActionEvent, props, null);
    }
}
