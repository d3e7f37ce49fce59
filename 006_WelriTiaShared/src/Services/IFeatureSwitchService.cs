/*
 * Exposes read-only on/off flags for optional features; no member here sets a switch, so callers
 * can only query them. A separate notifier interface raises FeatureSwitchesChanged, so values read
 * here can differ from one read to the next.
 */
namespace WelriTia.Shared.Services
{
    internal interface IFeatureSwitchService
    {
        bool DaxDebugging { get; }
        bool SemanticBridge { get; }
        bool XmlaMetadata { get; }
        bool XmlaEnterpriseTier { get; }
        bool BuiltInBpaRules { get; }
        bool AnyXmlaEndpoint { get; }
        bool PbiDesktopMetadata { get; }
        bool FileMetadata { get; }
        bool GitIntegrationPreview { get; }
        bool BasicPropertiesView { get; }
        bool TmdlPerObjectFiles { get; }
        bool SaveWithSupportingFiles { get; }
        bool CalendarEditor { get; }
        bool PerspectiveEditor { get; }
        bool TranslationsEditor { get; }
        bool AdvancedRefresh { get; }
        bool McpServer { get; }
        bool EnterprisePolicies { get; }
        bool AiAuditLog { get; }
    }
}
