using System.Runtime.CompilerServices;
namespace WelriTia.TOMWrapper
{
    /// <summary>
    /// Record semantics: instances with equal property values compare equal, and init-only
    /// properties mean changes require a copy.
    /// </summary>
    internal record TabularModelHandlerSettings : IFixupSettings
    {
        public bool SemanticAnalysisEnabled { get; init; } = true;

        public AsEngineVersionOverride AsEngineVersion { get; init; }
        public SemanticEngineFeatureOverride AllowMultiColumnPredicates { get; init; }
        public SemanticEngineFeatureOverride AllowDirectionalCrossFilter { get; init; }
        public SemanticEngineFeatureOverride AllowDateLiterals { get; init; }
        public SemanticEngineFeatureOverride AllowCalculateShortcutMeasuresAndAggFunctions { get; init; }
        public SemanticEngineFeatureOverride AllowTableNamedVariables { get; init; }
        public bool ShowWarningUnusedVariable { get; init; } = true;
        public bool UsePowerQueryPartitionsByDefault { get; init; }
        public bool ChangeDetectionLocalServers { get; init; }
        public bool AutoFixup { get; init; }
        public bool AutoRefreshDirectLake { get; init; }
        public bool AutoFixupDataTypes { get; init; }
        public bool PBIFeaturesOnly { get; init; }
        public bool DisallowDirectLake { get; init; }
        public bool ReadOnly { get; init; }
        /// <summary>
        /// Splits a given TMSL object by creating one file per object. Currently relevant only for managing TMDL files. Note that this setting may change. 
        /// </summary>
        internal bool TmdlSplitObjects { get; init; }

        /// <summary>
        /// Re-runs semantic analysis synchronously after a rollback operation. This ensures that the UI is updated immediately after rollback, but may cause a short delay. Disable only in development environments where rollback operations are not expected to occur with large models, and if immediate UI reflectiveness is not required.
        /// </summary>
        public bool SynchronousSemanticAnalysisAfterRollback { get; init; }

        /// <summary>
        /// Each read builds a new instance, so callers can derive variants with a with-expression
        /// without affecting other users. Properties not listed keep their initializers:
        /// ShowWarningUnusedVariable stays true, while ReadOnly and the feature overrides take
        /// their type defaults.
        /// </summary>
        public static TabularModelHandlerSettings Default => new()
        {
            AutoFixup = true,
            AutoFixupDataTypes = true,
            PBIFeaturesOnly = true,
            ChangeDetectionLocalServers = true,
            SemanticAnalysisEnabled = true,
        };

        /// <summary>
        /// Turns off reference fixup and local change detection along with analysis, but still
        /// fixes data types.
        /// </summary>
        public static TabularModelHandlerSettings NoSemanticAnalysis => new()
        {
            AutoFixup = false,
            AutoFixupDataTypes = true,
            PBIFeaturesOnly = true,
            ChangeDetectionLocalServers = false,
            SemanticAnalysisEnabled = false,
        };

        public bool AlwaysAddQuotes { get; init; }

        public bool AlwaysRemoveMeasureQualifier { get; init; }

        public bool AlwaysAddColumnQualifier { get; init; }
    }
}
