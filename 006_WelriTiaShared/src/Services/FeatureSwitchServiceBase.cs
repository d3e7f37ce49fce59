/*
 * Turns each named feature switch into a boolean property by looking its name up in a Features
 * collection that a subclass supplies. The base class only stores the key names and reads the
 * switches. How the switches get their values is left to the derived class.
 */
namespace WelriTia.Shared.Services;

internal abstract class FeatureSwitchServiceBase : IFeatureSwitchService
{
    /// <summary>
    /// Each value comes from nameof, so the key text is exactly the constant's identifier. Renaming
    /// a constant therefore changes the key that is looked up.
    /// </summary>
    protected const string TE3_DaxDebugging = nameof(TE3_DaxDebugging);
    protected const string TE3_BuiltInBpaRules = nameof(TE3_BuiltInBpaRules);
    protected const string TE3_PbiDesktopMetadata = nameof(TE3_PbiDesktopMetadata);
    protected const string TE3_SemanticBridge = nameof(TE3_SemanticBridge);
    protected const string TE3_XmlaMetadata = nameof(TE3_XmlaMetadata);
    protected const string TE3_XmlaEnterpriseTier = nameof(TE3_XmlaEnterpriseTier);
    protected const string TE3_AnyXmlaEndpoint = nameof(TE3_AnyXmlaEndpoint);
    protected const string TE3_FileMetadata = nameof(TE3_FileMetadata);
    protected const string TE3_GitIntegrationPreview = nameof(TE3_GitIntegrationPreview);
    protected const string TE3_BasicPropertiesView = nameof(TE3_BasicPropertiesView);
    protected const string TE3_CalendarEditor = nameof(TE3_CalendarEditor);
    protected const string TE3_PerspectiveEditor = nameof(TE3_PerspectiveEditor);
    protected const string TE3_TranslationsEditor = nameof(TE3_TranslationsEditor);
    protected const string TE3_SaveWithSupportingFiles = nameof(TE3_SaveWithSupportingFiles);
    protected const string TE3_AdvancedRefresh = nameof(TE3_AdvancedRefresh);
    protected const string TE3_McpServer = nameof(TE3_McpServer);
    protected const string TE3_EnterprisePolicies = nameof(TE3_EnterprisePolicies);
    protected const string TE3_AiAuditLog = nameof(TE3_AiAuditLog);
    protected const string TE3_TmdlPerObjectFiles = nameof(TE3_TmdlPerObjectFiles);

    /// <summary>
    /// This is the only source of switch values. Every property below reads it again on each
    /// access, so a subclass that returns a different instance later changes the results from then
    /// on.
    /// </summary>
    public abstract FeatureSwitches Features { get; }

    /// <summary>
    /// Each property indexes Features with the constant of the same name. The properties are listed
    /// in a different order from the constants, but each one pairs with its constant by name.
    /// </summary>
    public bool BuiltInBpaRules => Features[TE3_BuiltInBpaRules];
    public bool DaxDebugging => Features[TE3_DaxDebugging];
    public bool SemanticBridge => Features[TE3_SemanticBridge];
    public bool XmlaMetadata => Features[TE3_XmlaMetadata];
    public bool XmlaEnterpriseTier => Features[TE3_XmlaEnterpriseTier];
    public bool AnyXmlaEndpoint => Features[TE3_AnyXmlaEndpoint];
    public bool PbiDesktopMetadata => Features[TE3_PbiDesktopMetadata];
    public bool FileMetadata => Features[TE3_FileMetadata];
    public bool GitIntegrationPreview => Features[TE3_GitIntegrationPreview];
    public bool BasicPropertiesView => Features[TE3_BasicPropertiesView];
    public bool SaveWithSupportingFiles => Features[TE3_SaveWithSupportingFiles];
    public bool CalendarEditor => Features[TE3_CalendarEditor];
    public bool PerspectiveEditor => Features[TE3_PerspectiveEditor];
    public bool TranslationsEditor => Features[TE3_TranslationsEditor];
    public bool AdvancedRefresh => Features[TE3_AdvancedRefresh];
    public bool McpServer => Features[TE3_McpServer];
    public bool EnterprisePolicies => Features[TE3_EnterprisePolicies];
    public bool AiAuditLog => Features[TE3_AiAuditLog];
    public bool TmdlPerObjectFiles => Features[TE3_TmdlPerObjectFiles];

    /// <summary>
    /// Protected, so only a derived class that supplies Features can create an instance.
    /// </summary>
    protected FeatureSwitchServiceBase()
    {
    }
}
