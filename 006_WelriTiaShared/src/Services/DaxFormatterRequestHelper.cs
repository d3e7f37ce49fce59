/*
 * Gathers server and database details from a model handler into a telemetry object, then copies
 * them and the formatting choices onto a DAX formatter request. CollectTelemetry builds the
 * DaxFormatterTelemetry. AssignTelemetry copies its fields one for one onto a request.
 * AssignSettings maps three boolean options onto the request's spacing, line-length and separator
 * fields. The two assign methods set disjoint request fields, so they can run in either order.
 */
using Dax.Formatter.Models;
using M.Analyzer;
using WelriTia.Scripting;
using WelriTia.TOMWrapper;
using WelriTia.Utils;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Carries server and database details between collection and request building. The enum
    /// properties are nullable, so an unknown or unparsed value can travel as null rather than as a
    /// wrong member.
    /// </summary>
    internal class DaxFormatterTelemetry
    {
        public string ServerName { get; set; }
        public string ServerVersion { get; set; }
        public Dax.Formatter.AnalysisServices.ServerEdition? ServerEdition { get; set; }
        public Dax.Formatter.AnalysisServices.ServerType? ServerType { get; set; }
        public Dax.Formatter.AnalysisServices.ServerMode? ServerMode { get; set; }
        public Dax.Formatter.AnalysisServices.ServerLocation? ServerLocation { get; set; }
        public string DatabaseName { get; set; }
        public string DatabaseCompatibilityLevel { get; set; }
    }

    internal static class DaxFormatterRequestHelper
    {
        public static DaxFormatterTelemetry CollectTelemetry(this ITabularModelHandler handler)
        {
            var result = new DaxFormatterTelemetry();
            // Default for the cases where there is no handler or no server, so the request still
            // reports a server type.
            result.ServerType = Dax.Formatter.AnalysisServices.ServerType.Ssas;
            if (handler != null)
            {
                var server = handler.Database.Server;
                if (server != null)
                {
                    result.ServerName = server.Name;
                    result.ServerVersion = server.Version;
                    // These three lines cast the server to Microsoft.AnalysisServices.Core.Server,
                    // so a server object of any other type throws InvalidCastException here.
                    result.ServerEdition = ((Microsoft.AnalysisServices.Core.Server)server).Edition.TryParseTo<Dax.Formatter.AnalysisServices.ServerEdition>();
                    result.ServerMode = ((Microsoft.AnalysisServices.Core.Server)server).ServerMode.TryParseTo<Dax.Formatter.AnalysisServices.ServerMode>();
                    result.ServerLocation = ((Microsoft.AnalysisServices.Core.Server)server).ServerLocation.TryParseTo<Dax.Formatter.AnalysisServices.ServerLocation>();
                    // Power BI Premium maps to Custom and a Fabric workspace maps to Xmla. Any
                    // server type not listed falls to null, which replaces the Ssas default set
                    // above.
                    result.ServerType = handler.Database.GetServerType() switch
                    {
                        AsServerType.AzureAS => Dax.Formatter.AnalysisServices.ServerType.AzureAs,
                        AsServerType.PowerBIPremium => Dax.Formatter.AnalysisServices.ServerType.Custom,
                        AsServerType.PbiDesktop => Dax.Formatter.AnalysisServices.ServerType.PowerBiDesktop,
                        AsServerType.FabricWorkspace => Dax.Formatter.AnalysisServices.ServerType.Xmla,
                        AsServerType.SsasTabularVM => Dax.Formatter.AnalysisServices.ServerType.SsasTabularVM,
                        AsServerType.None => Dax.Formatter.AnalysisServices.ServerType.Ssas,
                        _ => null
                    };
                }
                // Runs whenever the handler is non-null, even when the server was null, so
                // database details can be present without server details.
                result.DatabaseName = handler.Database.Name;
                result.DatabaseCompatibilityLevel = handler.Database.CompatibilityLevel.ToString();
            }
            return result;
        }

        /// <summary>
        /// The telemetry argument is dereferenced, so it must not be null. Null fields in it
        /// overwrite whatever the request already held.
        /// </summary>
        public static void AssignTelemetry(this DaxFormatterRequest request, DaxFormatterTelemetry telemetry)
        {
            request.ServerName = telemetry.ServerName;
            request.ServerVersion = telemetry.ServerVersion;
            request.ServerEdition = telemetry.ServerEdition;
            request.ServerMode = telemetry.ServerMode;
            request.ServerLocation = telemetry.ServerLocation;
            request.ServerType = telemetry.ServerType;
            request.DatabaseName = telemetry.DatabaseName;
            request.DatabaseCompatibilityLevel = telemetry.DatabaseCompatibilityLevel;
        }

        /// <summary>
        /// The separator flag sets two fields together: true gives ';' as the list separator and
        /// ',' as the decimal separator, while false gives ',' and '.'.
        /// </summary>
        public static void AssignSettings(this DaxFormatterRequest request, bool useSemicolonsAsSeparators, bool shortFormat, bool skipSpaceAfterFunctionName)
        {
            request.SkipSpaceAfterFunctionName = skipSpaceAfterFunctionName ? DaxFormatterSpacingStyle.Yes : DaxFormatterSpacingStyle.No;
            request.MaxLineLength = shortFormat ? DaxFormatterLineStyle.ShortLine : DaxFormatterLineStyle.LongLine;
            request.ListSeparator = useSemicolonsAsSeparators ? ';' : ',';
            request.DecimalSeparator = useSemicolonsAsSeparators ? ',' : '.';
        }
    }
}
