namespace WelriTia.Shared.Services
{
    internal partial class Preferences
    {
        /// <summary>Whether anonymous usage data is collected (Preferences > General; a policy can turn it off for good).</summary>
        public bool CollectTelemetry { get; set; } = true;

        /// <summary>How DAX queries, pivot grids and data previews read data.</summary>
        public DataBrowsingPreferences DataBrowsing { get; set; } = new();
    }

    internal class DataBrowsingPreferences
    {
        /// <summary>Rows a DAX query returns when its rows are limited (0 = all).</summary>
        public int DaxQueryMaxRows { get; set; } = 1000;
        /// <summary>Rows a data preview of a DirectQuery table reads at a time.</summary>
        public int DirectQueryMaxRows { get; set; } = 100;
        /// <summary>Distinct values a data preview's column filter lists.</summary>
        public int DataPreviewFilterMaxValues { get; set; } = 1000;
        public bool DataPreviewTrackColumnSelection { get; set; } = true;
        public bool AutoRefreshPivotGrid { get; set; } = true;
        public bool AutoExecuteDaxQuery { get; set; }
        /// <summary>Whether running a query with no selection runs only the statement under the caret.</summary>
        public bool DaxQuerySmartSelection { get; set; } = true;
        public bool KeepFilteringAndSortingDaxQuery { get; set; } = true;
        /// <summary>Whether a pivot grid whose fields no longer match the model asks before it is kept.</summary>
        public bool WarnIfPivotGridFieldsMismatch { get; set; } = true;
        /// <summary>Whether DAX query documents stay open when another model is loaded.</summary>
        public bool RetainDaxQueries { get; set; } = true;
        /// <summary>Whether pivot grid documents stay open when another model is loaded.</summary>
        public bool RetainPivotGrids { get; set; } = true;
    }
}
