using WelriTia.Licensing.Client;
using WelriTia.Shared.Services;

namespace WelriTia.UI.Services;

/// <summary>
/// The program's feature switches: every feature this build holds is on, except the use of any XMLA
/// endpoint, which the licence grants (<see cref="ActivationInfoExtension.GetAllowAnyXmlaEndpoint"/>).
/// The set is rebuilt, and <see cref="FeatureSwitchesChanged"/> raised, whenever the licence state changes.
/// </summary>
internal class FeatureSwitchService : FeatureSwitchServiceBase, IFeatureSwitchChangeNotifier
{
    private static readonly string[] BuildFeatures =
    [
        TE3_DaxDebugging, TE3_BuiltInBpaRules, TE3_PbiDesktopMetadata, TE3_SemanticBridge, TE3_XmlaMetadata, TE3_XmlaEnterpriseTier,
        TE3_FileMetadata, TE3_GitIntegrationPreview, TE3_BasicPropertiesView, TE3_CalendarEditor, TE3_PerspectiveEditor, TE3_TranslationsEditor,
        TE3_SaveWithSupportingFiles, TE3_AdvancedRefresh, TE3_McpServer, TE3_EnterprisePolicies, TE3_AiAuditLog, TE3_TmdlPerObjectFiles
    ];

    private readonly IActivationFlow activationFlow;
    private FeatureSwitches features;

    public FeatureSwitchService(IActivationFlow activationFlow)
    {
        this.activationFlow = activationFlow;
        features = Build();
        activationFlow.ActivationStateChanged += (_, _) =>
        {
            features = Build();
            FeatureSwitchesChanged?.Invoke(this, EventArgs.Empty);
        };
    }

    public event EventHandler FeatureSwitchesChanged;

    public override FeatureSwitches Features => features;

    private FeatureSwitches Build() => new(activationFlow.ActivationInfo.GetAllowAnyXmlaEndpoint() ? [.. BuildFeatures, TE3_AnyXmlaEndpoint] : BuildFeatures);
}
