/*
 * Sends DAX to the web formatter through DaxFormatterClient, either one expression or a batch.
 * Each expression gets the "[x] :=" prefix unless it already starts with it or contains a token of
 * type 15. Telemetry is attached when supplied, and settings are always applied. The call blocks
 * on the async client, and each response has the prefix stripped and is trimmed.
 */
using Antlr4.Runtime;
using Dax.Analyzer.Ast;
using Dax.Formatter;
using Dax.Formatter.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Reflection;
using WelriTia.Contracts;
using WelriTia.TOMWrapper;
using WelriTia.Utils;

namespace WelriTia.Shared.Services
{
    internal class WebDaxFormatterService : DaxFormatterBase
    {
        /// <summary>
        /// Prepended so the formatter receives a definition rather than a bare expression.
        /// TrimResponse removes it again, so callers get back only the expression.
        /// </summary>
        public const string DaxFormatterPrefix = "[x] :=";
        private readonly DaxFormatterClient formatterClient;
        /// <summary>
        /// The client is identified by the entry assembly's name and version.
        /// </summary>
        public WebDaxFormatterService(IDaxPreferences daxPreferences) : base(daxPreferences) {
            var assemblyName = Assembly.GetEntryAssembly().GetName();
            formatterClient = new DaxFormatterClient(assemblyName.Name, assemblyName.Version.ToString());
        }

        public override DaxFormatterResponse FormatDax(string dax, bool useSemicolonsAsSeparators, bool shortFormat, bool skipSpaceAfterFunctionName, DaxFormatterTelemetry telemetry)
        {
            var request = new DaxFormatterSingleRequest
            {
                Dax = PrepareForDaxFormatter(dax),
            };
            if (telemetry is not null) request.AssignTelemetry(telemetry);
            request.AssignSettings(useSemicolonsAsSeparators, shortFormat, skipSpaceAfterFunctionName);
            // Blocks the calling thread until the formatter responds.
            return TrimResponse(AsyncHelper.RunSync(() => formatterClient.FormatAsync(request)));
        }

        public override IList<DaxFormatterResponse> FormatDaxMulti(IList<string> dax, bool useSemicolonsAsSeparators, bool shortFormat, bool skipSpaceAfterFunctionName, DaxFormatterTelemetry telemetry)
        {
            var request = new DaxFormatterMultipleRequest
            {
                Dax = dax.Select(x => PrepareForDaxFormatter(x)).ToList(),
            };
            if (telemetry is not null) request.AssignTelemetry(telemetry);
            request.AssignSettings(useSemicolonsAsSeparators, shortFormat, skipSpaceAfterFunctionName);
            // Responses are trimmed in the order returned, so callers match them to inputs by
            // position.
            return AsyncHelper.RunSync(() => formatterClient.FormatAsync(request))
                .Select(TrimResponse).ToList();
        }

        /// <summary>
        /// For example, "[x] := SUM ( T[C] )" becomes "SUM ( T[C] )". Output without the prefix is
        /// only trimmed, and a null Formatted stays null.
        /// </summary>
        private static DaxFormatterResponse TrimResponse(DaxFormatterResponse response)
        {
            if(response.Formatted != null && response.Formatted.StartsWith(DaxFormatterPrefix))
            {
                response.Formatted = response.Formatted[DaxFormatterPrefix.Length..].Trim();
            } else
            {
                response.Formatted = response.Formatted?.Trim();
            }
            return response;
        }

        private static string PrepareForDaxFormatter(string daxExpression)
        {
            if (daxExpression.StartsWith(DaxFormatterPrefix)) return daxExpression;

            // An expression containing a token of type 15 is sent unchanged, without the prefix.
            if (AstHelper.Tokenize(daxExpression).Any(t => t.Type == 15))
            {
                return daxExpression;
            }
            return DaxFormatterPrefix + daxExpression;
        }

    }
}
