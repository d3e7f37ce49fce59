using System;
using System.Collections.Generic;
using System.IO;
using WelriTia.Shared.Localization;
using WelriTia.Shared.Permissions;
using WelriTia.Shared.Services.AI;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Shared-layer implementation of IPolicies. Each optional policy read is independent: a
    /// missing value means "no policy" and leaves the corresponding setting fully user-controlled.
    /// </summary>
    internal class Policies : IPolicies
    {
        /// <summary>
        /// Value name of the inference-provider policy.
        /// </summary>
        private const string AiProviderValueName = "AiProvider";

        private readonly IPolicySource _source;

        // Everything the administrator provided, in effect or not (a key that is present
        // but invalid is still reported, e.g. for "this policy has no effect" warnings).
        private readonly List<PolicyValue> _valuesInEffect = new();
        private readonly IReadOnlyList<string> _enterprisePolicyNamesInEffect;

        /// <summary>Maximum permission value per resource/surface. Absent key = no ceiling.</summary>
        private readonly Dictionary<(PermissionResource Resource, PermissionSurface Surface), PermissionAccess> _ceilings = new();

        private static readonly IReadOnlySet<string> EmptyToolNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Valid port bounds — outside these or non-numeric = ignore + warn, fall back to default.</summary>
        private const int MinPort = 1024;
        private const int MaxPort = 49151;

        /// <summary>
        /// Reads the provider and its companion values. Each companion read marks only its own
        /// entry invalid, so one bad value does not hide the others. These marks take effect only
        /// because the constructor has already recorded these names as enterprise values.
        /// </summary>
        private void ReadAiProviderPolicies()
        {
            AIProvider? provider = null;
            var hasInvalidProvider = false;
            if (_source.TryGet(AiProviderValueName) is PolicyRawValue raw)
            {
                // A present value that is not an AIProvider leaves org null but sets
                // hasInvalidOrgValue, so consumers can tell a bad value from absence.
                if (PolicyValueCoercion.TryCoerceEnum(raw.Value, out AIProvider aiProvider))
                {
                    provider = aiProvider;
                }
                else
                {
                    hasInvalidProvider = true;
                    MarkAiPolicyValueInvalid(AiProviderValueName);
                }
            }

            var policy = new AiProviderPolicy(
                org: provider,
                hasInvalidOrgValue: hasInvalidProvider,
                endpointOverride: ReadPolicyString("AiEndpoint"),
                modelOverride: ReadPolicyString("AiModel"),
                organizationId: ReadPolicyString("AiOrganizationId"),
                projectId: ReadPolicyString("AiProjectId"),
                allowedProviders: ReadPolicyList("AiAllowedProviders"),
                allowedEndpointHosts: ReadPolicyList("AiAllowedEndpointHosts"));
            // When HasAny reports nothing set, the shared None instance is kept instead of an
            // empty policy object.
            AiProviderPolicy = policy.HasAny ? policy : AiProviderPolicy.None;
        }

        /// <summary>
        /// Reads a string policy value. A present-but-not-a-string value (admin error, e.g. a
        /// reg_dword instead of reg_sz) is LOGGED as invalid rather than silently dropped — a
        /// silently ignored policy is exactly how "my policy has no effect" incidents happen.
        /// </summary>
        private string ReadPolicyString(string name)
        {
            var raw = _source.TryGet(name);
            if (raw is null) return null;
            // Surrounding whitespace is dropped, so "  x  " becomes "x". A whitespace-only or
            // non-string value is treated as absent and marked invalid.
            if (raw.Value.Value is string s && s.Trim().Length > 0) return s.Trim();
            MarkAiPolicyValueInvalid(name);
            return null;
        }

        /// <summary>Reads a string-list policy value via the shared coercion. A present-but-unreadable value is LOGGED as invalid (like <see cref="ReadPolicyString"/>), never silently dropped.</summary>
        private IReadOnlyList<string> ReadPolicyList(string name)
        {
            var level = _source.TryGet(name);
            // Absent and unreadable both yield an empty list, never null.
            if (level is null) return Array.Empty<string>();
            if (PolicyValueCoercion.TryCoerceList(level.Value.Value, out var list))
            {
                return list;
            }

            MarkAiPolicyValueInvalid(name);
            return Array.Empty<string>();
        }

        /// <summary>
        /// Only updates an entry already in _valuesInEffect and never adds one, so a name with no
        /// entry goes unmarked. Every name passed here is in PolicyCatalogue, so
        /// ReadEnterprisePolicyNames must run first to create the entry.
        /// </summary>
        private void MarkAiPolicyValueInvalid(string name)
        {
            for (var i = 0; i < _valuesInEffect.Count; i++)
            {
                if (string.Equals(_valuesInEffect[i].Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    // The with expression produces a new value, so it has to be written back into
                    // the list slot.
                    _valuesInEffect[i] = _valuesInEffect[i] with { IsValid = false };
                    return;
                }
            }
        }

        /// <summary>
        /// Raw administrator ceiling for a resource + surface; null = no policy.
        /// </summary>
        public PermissionAccess? GetPermissionCeiling(PermissionResource resource, PermissionSurface surface)
            => _ceilings.TryGetValue((resource, surface), out var c) ? c : null;

        /// <summary>Value name of the ceiling for a resource+surface: <c>Max{R}Access</c> (chat) / <c>McpMax{R}Access</c> (MCP).</summary>
        public static string CeilingValueName(PermissionResource resource, PermissionSurface surface)
            => surface == PermissionSurface.Mcp ? $"McpMax{resource}Access" : $"Max{resource}Access";

        /// <summary>
        /// Reads the permission ceilings: a present value that cannot be read as a permission level
        /// becomes the lowest level and is recorded as invalid. Only present values populate the
        /// dictionary (absence = no ceiling).
        /// </summary>
        private void ReadCeilings()
        {
            // The catalogue lists the ceiling names as literals, so they must stay in step with
            // what CeilingValueName builds for each resource and surface.
            foreach (var resource in PermissionResourceMetadata.DisplayOrder)
            {
                foreach (var surface in new[] { PermissionSurface.Chat, PermissionSurface.Mcp })
                {
                    var name = CeilingValueName(resource, surface);
                    var value = _source.TryGet(name);
                    if (value is null) continue;
                    var coerced = PolicyValueCoercion.TryCoerceEnum(value.Value.Value, out PermissionAccess parsed);
                    // An unreadable ceiling still caps, at PermissionAccess.Deny, instead of
                    // leaving the resource uncapped.
                    _ceilings[(resource, surface)] = coerced ? parsed : PermissionAccess.Deny;
                    RecordCeilingValidity(name, value.Value, coerced);
                }
            }
        }

        private void RecordCeilingValidity(string name, PolicyRawValue raw, bool isValid)
        {
            // Replaces the entry ReadEnterprisePolicyNames added, which is always IsValid true,
            // with the real validity. It appends when the name is not in the catalogue.
            var entry = new PolicyValue(name, raw.Hive, raw.KeyPath, raw.Value, isValid);
            for (var i = 0; i < _valuesInEffect.Count; i++)
            {
                if (string.Equals(_valuesInEffect[i].Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    _valuesInEffect[i] = entry;
                    return;
                }
            }

            _valuesInEffect.Add(entry);
        }

        /// <summary>Production instance — reads the policy store for the running product.</summary>
        public Policies() : this(RegistryPolicySource.Load(PolicyHost.Product))
        {
        }

        public AiProviderPolicy AiProviderPolicy { get; private set; }
            = Services.AiProviderPolicy.None;

        /// <summary>
        /// Reads every policy from an explicit source.
        /// </summary>
        public Policies(IPolicySource source)
        {
            _source = source;

            DisableUpdates = ReadBool("DisableUpdates");
            DisableCSharpScripts = ReadBool("DisableCSharpScripts");
            DisableMacros = ReadBool("DisableMacros");
            DisableBpaDownload = ReadBool("DisableBpaDownload");
            DisableWebDaxFormatter = ReadBool("DisableWebDaxFormatter");
            DisableTelemetry = ReadBool("DisableTelemetry");
            DisableErrorReports = ReadBool("DisableErrorReports");
            DisableDaxOptimizer = ReadBool("DisableDaxOptimizer");
            DisableAi = ReadBool("DisableAi");
            DisableAiChat = ReadBool("DisableAiChat");
            DisableMcpServer = ReadBool("DisableMcpServer");
            RequireMcpAccessToken = ReadBool("RequireMcpAccessToken");
            DisableDaxOptimizerUpload = ReadBool("DisableDaxOptimizerUpload");
            RequireDaxOptimizerObfuscation = ReadBool("RequireDaxOptimizerObfuscation");
            DisableDaxPackageManager = ReadBool("DisableDaxPackageManager");
            RequireNativeLibrarySignatureVerification = ReadBool("RequireNativeLibrarySignatureVerification");

            // Fail closed: a present but unreadable value blocks unsafe scripts. Every flag above
            // resolves an unreadable value to false instead.
            BlockUnsafeScripts = ReadBool("BlockUnsafeScripts", failClosed: true);
            AiAuditLogPath = ReadString("AiAuditLogPath");
            AiAuditLogRetentionDays = ReadInt("AiAuditLogRetentionDays");
            // Must run after the reads above and before the three readers below. It skips names
            // already recorded, such as AiAuditLogPath with its real validity, and creates the
            // entries that MarkAiPolicyValueInvalid and RecordCeilingValidity later update.
            _enterprisePolicyNamesInEffect = ReadEnterprisePolicyNames();

            ReadCeilings();
            ReadAiProviderPolicies();
            ReadInstructionsAndMcpShaping();
        }

        public IReadOnlyList<PolicyValue> ValuesInEffect => _valuesInEffect;

        /// <summary>
        /// Counts presence, not validity: an enterprise value that is present but invalid still
        /// makes this true.
        /// </summary>
        public bool HasEnterprisePolicies => _enterprisePolicyNamesInEffect.Count > 0;
        public IReadOnlyList<string> EnterprisePolicyNamesInEffect => _enterprisePolicyNamesInEffect;

        public bool DisableUpdates { get; }
        public bool DisableCSharpScripts { get; }
        public bool DisableMacros { get; }
        public bool DisableBpaDownload { get; }
        public bool DisableWebDaxFormatter { get; }
        public bool DisableTelemetry { get; }
        public bool DisableErrorReports { get; }
        public bool DisableDaxOptimizer { get; }
        public bool DisableAi { get; }
        public bool DisableAiChat { get; }
        public bool DisableMcpServer { get; }
        public bool RequireMcpAccessToken { get; }
        public bool DisableDaxOptimizerUpload { get; }
        public bool DisableDaxPackageManager { get; }
        public bool RequireDaxOptimizerObfuscation { get; }
        public bool RequireNativeLibrarySignatureVerification { get; }
        public bool BlockUnsafeScripts { get; }
        public string AiAuditLogPath { get; }
        public int? AiAuditLogRetentionDays { get; }

        /// <summary>
        /// Reads a string policy value. A value that is present but cannot be read as text is
        /// recorded as present-but-ignored, then ordinary consumer defaults remain in effect.
        /// </summary>
        private string ReadString(string name)
        {
            var raw = _source.TryGet(name);
            if (raw is null) return null;
            var isValid = PolicyValueCoercion.TryCoerceString(raw.Value.Value, out var value);
            _valuesInEffect.Add(new PolicyValue(name, raw.Value.Hive, raw.Value.KeyPath, raw.Value.Value, isValid));
            return isValid ? value : null;
        }

        /// <summary>
        /// Reads an integer policy value. A value that is present but cannot be read as an
        /// integer is recorded as present-but-ignored, then ordinary consumer defaults remain.
        /// </summary>
        private int? ReadInt(string name)
        {
            var raw = _source.TryGet(name);
            if (raw is null) return null;
            var isValid = PolicyValueCoercion.TryCoerceInt(raw.Value.Value, out var value);
            _valuesInEffect.Add(new PolicyValue(name, raw.Value.Hive, raw.Value.KeyPath, raw.Value.Value, isValid));
            if (!isValid) return null;
            return value;
        }

        private IReadOnlyList<string> ReadEnterprisePolicyNames()
        {
            List<string> detected = null;
            foreach (var name in PolicyCatalogue.EnterpriseValueNames)
            {
                var raw = _source.TryGet(name);
                if (raw is null) continue;
                if (!_valuesInEffect.Exists(value => string.Equals(value.Name, name, StringComparison.OrdinalIgnoreCase)))
                {
                    // Recorded as valid for now; the ceiling and AI readers later overwrite or
                    // mark this entry with the real validity.
                    _valuesInEffect.Add(new PolicyValue(name, raw.Value.Hive, raw.Value.KeyPath, raw.Value.Value, IsValid: true));
                }

                (detected ??= new List<string>()).Add(name);
            }
            // The list is created lazily; with no enterprise value present the shared empty array
            // is returned.
            return detected ?? (IReadOnlyList<string>)Array.Empty<string>();
        }

        /// <summary>
        /// Reads a boolean policy value. An absent key is no policy. A present value is recorded
        /// with its validity and, when valid, its boolean value (so a consumer can tell
        /// "Disable*=true" from absence). A present but unreadable value is LOGGED as invalid
        /// rather than silently treated as "not set": the caller's <paramref name="failClosed"/>
        /// decides which way an unreadable value resolves.
        /// </summary>
        private bool ReadBool(string name, bool failClosed = false)
        {
            var raw = _source.TryGet(name);
            if (raw is null) return false;
            var isValid = PolicyValueCoercion.TryCoerceBool(raw.Value.Value, out var value);
            _valuesInEffect.Add(new PolicyValue(name, raw.Value.Hive, raw.Value.KeyPath, raw.Value.Value,
                IsValid: isValid, BoolValue: isValid ? value : null));
            // Example: an unreadable BlockUnsafeScripts gives true, an unreadable DisableMacros
            // gives false.
            return isValid ? value : failClosed;
        }

        /// <summary>Policy-set org custom-instructions FOLDER, or null when unset / not a fully qualified path (invalid = ignored, warn).</summary>
        public string OrganizationCustomInstructionsPath { get; private set; }

        /// <summary>True when the enterprise disables user-level custom instructions. A present-but-unreadable value is ignored (not disabled).</summary>
        public bool DisableUserCustomInstructions { get; private set; }

        /// <summary>Administrator-enforced tool-name deny list, or empty when unset / malformed (= nothing forced off).</summary>
        public IReadOnlySet<string> McpDisabledTools { get; private set; } = EmptyToolNames;

        /// <summary>Policy-set MCP server port, or null when unset / non-numeric / out of range (= ignored, warn).</summary>
        public int? McpPort { get; private set; }

        /// <summary>
        /// Reads the four instructions-and-MCP-shaping values. Each is independently invalid-safe:
        /// a present-but-garbage value is logged (IsValid = false) and treated as absent.
        /// </summary>
        private void ReadInstructionsAndMcpShaping()
        {
            // A present value that is not a fully qualified path is ignored but logged.
            OrganizationCustomInstructionsPath = ReadFolderPathPolicy("AiCustomInstructionsPath");
            // Unlike ReadBool, this adds no entry. An unreadable value is marked on the catalogue
            // entry and resolves to false, so user instructions stay enabled.
            DisableUserCustomInstructions = ReadEnterpriseBool("DisableUserCustomInstructions") ?? false;

            var tools = ReadPolicyList("McpDisabledTools");
            // Tool names match case-insensitively. An empty or unreadable list shares
            // EmptyToolNames.
            McpDisabledTools = tools.Count == 0
                ? EmptyToolNames
                : new HashSet<string>(tools, StringComparer.OrdinalIgnoreCase);

            McpPort = ReadPortPolicy("McpPort");
        }

        /// <summary>Reads a custom-instructions folder policy value; valid only when a non-empty string AND a fully qualified path, logging invalid otherwise.</summary>
        private string ReadFolderPathPolicy(string name)
        {
            var raw = _source.TryGet(name);
            if (raw is null) return null;
            if (raw.Value.Value is string s)
            {
                var trimmed = s.Trim();
                if (trimmed.Length > 0)
                {
                    try
                    {
                        // Rejects relative, root-relative and drive-relative forms: on Windows
                        // C:\Policies passes, while Policies, \Policies and C:Policies do not.
                        if (Path.IsPathFullyQualified(trimmed)) return trimmed;
                    }
                    catch (ArgumentException)
                    {
                    }
                }
            }

            // Reached alike for non-strings, blank strings and paths that are not fully qualified.
            MarkAiPolicyValueInvalid(name);
            return null;
        }

        /// <summary>
        /// Reads a boolean policy and logs an unreadable value as present-but-ignored (IsValid =
        /// false) while treating it as absent (null).
        /// </summary>
        private bool? ReadEnterpriseBool(string name)
        {
            var raw = _source.TryGet(name);
            if (raw is null) return null;
            if (PolicyValueCoercion.TryCoerceBool(raw.Value.Value, out var value)) return value;

            MarkAiPolicyValueInvalid(name);
            return null;
        }


        /// <summary>
        /// Reads the McpPort policy: a single int, valid only within 1024–49151; non-numeric or
        /// out-of-range values are logged (IsValid = false) and ignored (null -> baked-in port).
        /// </summary>
        private int? ReadPortPolicy(string name)
        {
            var raw = _source.TryGet(name);
            if (raw is null) return null;
            // Both bounds are inclusive: 1024 and 49151 pass, while 1023 and 49152 are marked
            // invalid and ignored.
            if (PolicyValueCoercion.TryCoerceInt(raw.Value.Value, out var port)
                && port >= MinPort && port <= MaxPort) return port;

            MarkAiPolicyValueInvalid(name);
            return null;
        }
        /// <summary>
        /// Built from a source with no layers, so every flag is false and every value null or
        /// empty. It must stay declared after EmptyToolNames, because static initializers run in
        /// textual order and the constructor assigns that set.
        /// </summary>
        internal static Policies None { get; } =
            new Policies(LayeredPolicySource.Empty);
    }

    /// <summary>
    /// The closed, curated set of value names that constitute paid enterprise governance.
    /// </summary>
    internal static class PolicyCatalogue
    {
        /// <summary>
        /// Any name listed here that is present, valid or not, makes HasEnterprisePolicies true and
        /// so blocks AI on an unlicensed edition.
        /// </summary>
        private static readonly string[] PermissionCeilings =
        {
            "MaxModelMetadataAccess",
            "MaxModelDataAccess",
            "MaxBpaAccess",
            "MaxDocumentsAccess",
            "MaxMacrosAccess",
            "McpMaxModelMetadataAccess",
            "McpMaxModelDataAccess",
            "McpMaxBpaAccess",
            "McpMaxDocumentsAccess",
            "McpMaxMacrosAccess"
        };

        private static readonly string[] AiConfiguration =
        {
            "AiProvider",
            "AiEndpoint",
            "AiModel",
            "AiOrganizationId",
            "AiProjectId",
            "AiAllowedProviders",
            "AiAllowedEndpointHosts",
            "AiAuditLogPath",
            "AiAuditLogRetentionDays",
        };

        private static readonly string[] InstructionsAndMcpShaping =
        {
            "AiCustomInstructionsPath",
            "DisableUserCustomInstructions",
            "McpDisabledTools",
            "McpPort",
        };

        private static readonly string[] Scripting =
        {
            "BlockUnsafeScripts",
        };

        /// <summary>
        /// The arrays above must stay declared before EnterpriseValueNames, because Build reads
        /// them during static initialization. Their order here is the order of
        /// EnterprisePolicyNamesInEffect.
        /// </summary>
        private static string[] Build()
        {
            var all = new List<string>(PermissionCeilings.Length + AiConfiguration.Length + InstructionsAndMcpShaping.Length + Scripting.Length);
            all.AddRange(PermissionCeilings);
            all.AddRange(AiConfiguration);
            all.AddRange(InstructionsAndMcpShaping);
            all.AddRange(Scripting);
            return all.ToArray();
        }

        /// <summary>All enterprise policy value names.</summary>
        public static IReadOnlyList<string> EnterpriseValueNames { get; } = Build();
    }

    internal sealed class EnterprisePolicyRequiredException(string message) : InvalidOperationException(message);
}
