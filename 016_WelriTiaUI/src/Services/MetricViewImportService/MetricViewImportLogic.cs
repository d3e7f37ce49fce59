using System.Linq;
using WelriTia.SemanticBridge.AbstractModel;
using WelriTia.SemanticBridge.Orchestration;
using Strings = WelriTia.UI.Resources.Strings;

namespace WelriTia.UI.Services.MetricViewImportService
{
    /// <summary>
    /// The rules of the metric view import that need no window: whether the command is offered, what
    /// the dialog's fields must hold, and how a result is reported.
    /// </summary>
    internal static class Logic
    {
        /// <summary>The import needs a model to write into; the tooltip says why it is disabled.</summary>
        public static (bool Enabled, string Tooltip) DetermineMenuState(bool isModelLoaded) => isModelLoaded
            ? (true, Strings.MetricViewImportLogic_TooltipEnabled_Import_a_Databricks_Metric_View)
            : (false, Strings.MetricViewImportLogic_DetermineMenuState_TooltipDisabled_Open_or_create_model);

        public static (bool IsValid, string? ErrorText) ValidateYamlPath(string? path) =>
            Required(path, Strings.MetricViewImportLogic_ValidationErrorYamlPathRequired_YAML_file_path_is_required);

        public static (bool IsValid, string? ErrorText) ValidateHostName(string? hostName) =>
            Required(hostName, Strings.MetricViewImportLogic_ValidationErrorHostNameRequired_Databricks_host_name_is_required);

        public static (bool IsValid, string? ErrorText) ValidateHttpPath(string? httpPath) =>
            Required(httpPath, Strings.MetricViewImportLogic_ValidationErrorHttpPathRequired_Databricks_HTTP_path_is_required);

        private static (bool, string?) Required(string? value, string errorText) =>
            string.IsNullOrWhiteSpace(value) ? (false, errorText) : (true, null);

        /// <summary>
        /// The title and message of a result: written (value) or not, with or without diagnostics. A value
        /// that comes with errors is a state the import never gives.
        /// </summary>
        public static (string Title, string Message) FormatImportResult(TransformationResult<Root?> result)
        {
            var hasDiagnostics = result.Diagnostics?.Any() == true;
            if (result.Value is null)
                return (Strings.MetricViewImportLogic_ImportResultTitleFailed_Failed_to_import_Metric_View, hasDiagnostics
                    ? Strings.MetricViewImportLogic_ImportResultMessageFailureWithDiagnostics_Import_failed_with_issues
                    : Strings.MetricViewImportLogic_ImportResultMessageFailureNoDiagnostics_Import_failed_with_no_diagnostic_messages_contact_support);
            if (result.HasErrors)
                return (Strings.MetricViewImportLogic_ImportResultTitleFailed_Failed_to_import_Metric_View,
                    Strings.MetricViewImportLogic_FormatImportResult_Unexpected_import_result_state_contact_support);
            return (Strings.MetricViewImportLogic_ImportResultTitleSucceeded_Successfully_imported_Metric_View, hasDiagnostics
                ? Strings.MetricViewImportLogic_ImportResultMessageSuccessWithDiagnostics_Import_completed_successfully_with_issues
                : Strings.MetricViewImportLogic_ImportResultMessageSuccessNoDiagnostics_Import_completed_successfully);
        }
    }
}
