using System.Collections.Generic;
using WelriTia.Shared.Permissions;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Null does not mean the same thing across these members. For AiAuditLogPath and McpPort it
    /// leaves the user's setting alone. For AiAuditLogRetentionDays it skips the retention sweep.
    /// For GetPermissionCeiling it means no ceiling.
    /// </summary>
    internal interface IPolicies
    {
        /// <summary>
        /// Disable* flags turn a feature off, while Require* flags and BlockUnsafeScripts add a
        /// condition to its use. Related flags such as DisableMcpServer and RequireMcpAccessToken
        /// are separate members, so each must be checked.
        /// </summary>
        bool DisableBpaDownload { get; }
        bool DisableCSharpScripts { get; }
        bool DisableMacros { get; }
        bool DisableUpdates { get; }
        bool DisableWebDaxFormatter { get; }
        bool DisableTelemetry { get; }
        bool DisableErrorReports { get; }
        bool DisableDaxOptimizer { get; }
        bool DisableAi { get; }
        bool DisableAiChat { get; }
        bool DisableMcpServer { get; }
        bool RequireMcpAccessToken { get; }
        bool DisableDaxOptimizerUpload { get; }
        bool RequireDaxOptimizerObfuscation { get; }
        bool DisableDaxPackageManager { get; }
        bool RequireNativeLibrarySignatureVerification { get; }
        bool BlockUnsafeScripts { get; }

        /// <summary>
        /// Directory (or file path) for the AI audit log, forcing it on. Null = leave the user's choice.
        /// </summary>
        string AiAuditLogPath { get; }

        /// <summary>
        /// Retention for the AI audit log, forcing it. Null = no retention sweep.
        /// </summary>
        int? AiAuditLogRetentionDays { get; }

        /// <summary>
        /// Every managed policy value currently in effect.
        /// </summary>
        IReadOnlyList<PolicyValue> ValuesInEffect { get; }

        /// <summary>
        /// True when an enterprise policy file set is found.
        /// </summary>
        bool HasEnterprisePolicies { get; }

        /// <summary>
        /// Names of valid enterprise policy documents that were actually loaded.
        /// </summary>
        IReadOnlyList<string> EnterprisePolicyNamesInEffect { get; }

        /// <summary>A resource's access-tier ceiling; null = no ceiling.</summary>
        PermissionAccess? GetPermissionCeiling(PermissionResource resource, PermissionSurface surface);

        /// <summary>
        /// Administrator-managed LLM provider/model settings.
        /// </summary>
        AiProviderPolicy AiProviderPolicy { get; }

        /// <summary>
        /// Resolved path to an organization-managed system prompt.
        /// </summary>
        string OrganizationCustomInstructionsPath { get; }

        /// <summary>
        /// True when user-maintained custom instructions are disabled by policy.
        /// </summary>
        bool DisableUserCustomInstructions { get; }

        /// <summary>
        /// MCP tool names disabled by policy. Empty means policy imposes no blocklist.
        /// </summary>
        IReadOnlySet<string> McpDisabledTools { get; }

        /// <summary>
        /// Enterprise-managed fixed MCP port. Null means leave the user's setting unmanaged.
        /// </summary>
        int? McpPort { get; }
    }
}
