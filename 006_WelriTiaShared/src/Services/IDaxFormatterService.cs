using System.Collections.Generic;
using DaxFormatterResponse = Dax.Formatter.Models.DaxFormatterResponse;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Formats DAX through the Dax.Formatter service, so callers need to expect network latency and
    /// failure.
    /// </summary>
    internal interface IDaxFormatterService
    {
        /// <summary>
        /// Invokes the Dax.Formatter.Api to format a DAX query based on current settings.
        /// </summary>
        /// <param name="query">The DAX query to format.</param>
        /// <param name="useSemicolonsAsSeparators">Whether semicolons are used as list separators.</param>
        /// <param name="shortFormat">Whether to use the short line format, or null for the default.</param>
        /// <param name="skipSpaceAfterFunctionName">Whether to omit the space after function names.</param>
        ///  <param name="telemetry">Telemetry with origin of the request.</param>
        /// <returns>The formatter's response, holding the formatted version of the query.</returns>
        DaxFormatterResponse FormatDax(string query, bool useSemicolonsAsSeparators, bool? shortFormat, bool skipSpaceAfterFunctionName, DaxFormatterTelemetry telemetry);

        /// <summary>
        /// Batch form of FormatDax that sends several expressions in one request, each formatted
        /// with the same settings; the result holds one response per input expression.
        /// </summary>
        IList<DaxFormatterResponse> FormatDaxMulti(IList<string> dax, bool useSemicolonsAsSeparators, bool? shortFormat, bool skipSpaceAfterFunctionName, DaxFormatterTelemetry telemetry);
    }
}
