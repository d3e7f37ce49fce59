using Dax.Metadata;
using WelriTia.Shared.Mcp;
using WelriTia.Shared.Permissions;
using WelriTia.Shared.Services.AI;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// The machine-wide settings kept in Preferences.json (see <see cref="PreferencesService"/>).
    /// </summary>
    internal partial class Preferences : IPreferences
    {
        public bool BackgroundBpa { get; set; } = true;
        public bool ShowCascadingErrors { get; set; }
        public bool HidePBIAutoDateTimeWarnings { get; set; }

        public int VertiPaqAnalyzerSampleRI { get; set; } = 3;
        public bool VertiPaqAnalyzerReadStatsFromData { get; set; } = true;
        public bool VertiPaqAnalyzerReadStatsFromDQ { get; set; }
        public DirectLakeExtractionMode VertiPaqAnalyzerDirectLakeExtractionMode { get; set; } = DirectLakeExtractionMode.ResidentOnly;
        public int VertiPaqAnalyzerColumnBatchSize { get; set; } = 50;
        /// <summary>Whether a saved VPAX also holds the model's TOM definition.</summary>
        public bool VertiPaqAnalyzerIncludeTom { get; set; } = true;

        /// <summary>Whether a model opened without a user options file gets one when saved.</summary>
        public bool CreateUserOptionsForNewModels { get; set; } = true;
        public bool PrioritizeAnalysisServicesSchemaDetector { get; set; }

        /// <summary>The Power BI REST API of the cloud signed in to (one of PowerBIClientHelper.AvailableEndpoints).</summary>
        public string PbiEndpointBaseUrl { get; set; } = "https://api.powerbi.com";
        public string FabricEndpointBaseUrl { get; set; } = "https://api.fabric.microsoft.com";
        /// <summary>What copied objects carry: translations, perspective membership, row-level and object-level security.</summary>
        public bool Copy_IncludeTranslations { get; set; } = true;
        public bool Copy_IncludePerspectives { get; set; } = true;
        public bool Copy_IncludeRLS { get; set; } = true;
        public bool Copy_IncludeOLS { get; set; } = true;
        /// <summary>Whether pasting a measure copied from this model into another table moves it there.</summary>
        public WelriTia.TOMWrapper.InsertOptions InsertOptionsMoveObject { get; set; } = new();
        /// <summary>The sign-in offered first for a Power BI or Azure Analysis Services server.</summary>
        public AuthenticationMode PbiDefaultAuthMode { get; set; } = AuthenticationMode.MicrosoftEntraMFA;
        public bool MsalUseEmbeddedBrowser { get; set; }

        public DaxOptimizerPreferences DaxOptimizer { get; set; } = new();
        public GitPreferences Git { get; set; } = new();
        public McpPreferences Mcp { get; set; } = new();
        public AIConsentPreferences AIConsent { get; set; } = new();
        public PermissionPreferences Permissions { get; set; }

        public void Loaded(bool fromExistingFile)
        {
            DaxOptimizer ??= new();
            Git ??= new();
            DataBrowsing ??= new();
            Mcp ??= new();
            AIConsent ??= new();
            // A first start (no preferences file yet) is when settings from WelriTia 2 are offered.
            if (!fromExistingFile) WelriTia2Import = WelriTia2ImportState.Pending;
        }
    }

    internal class DaxOptimizerPreferences
    {
        /// <summary>Where obfuscation dictionaries are kept; environment variables are expanded.</summary>
        public string ObfuscationDictionaryDirectory { get; set; } = @"%LOCALAPPDATA%\GarvoTix\DaxOptimizer";
    }

    internal class GitPreferences
    {
        /// <summary>The git executable; empty (or a file that does not exist) searches PATH for git (git.exe on Windows).</summary>
        public string GitPath { get; set; }
    }
}
