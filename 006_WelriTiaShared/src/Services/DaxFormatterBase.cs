/*
 * Turns the nullable short-format flag of the formatter service into the concrete bool overloads
 * that subclasses implement, filling a missing flag from the user's formatting preference.
 */
using Dax.Formatter.Models;
using System.Collections.Generic;
using WelriTia.Contracts;

namespace WelriTia.Shared.Services
{
    internal abstract class DaxFormatterBase : IDaxFormatterService
    {
        protected readonly IDaxPreferences daxPreferences;

        public DaxFormatterBase(IDaxPreferences daxPreferences)
        {
            this.daxPreferences = daxPreferences;
        }

        public DaxFormatterResponse FormatDax(
            string query,
            bool useSemicolonsAsSeparators,
            bool? shortFormat,
            bool skipSpaceAfterFunctionName,
            DaxFormatterTelemetry telemetry)
        {
            // The resolved bool argument binds this call to the abstract overload rather than back
            // to this method.
            return FormatDax(query, useSemicolonsAsSeparators, ShouldUseShortFormat(shortFormat), skipSpaceAfterFunctionName, telemetry);
        }

        public IList<DaxFormatterResponse> FormatDaxMulti(
            IList<string> dax,
            bool useSemicolonsAsSeparators,
            bool? shortFormat,
            bool skipSpaceAfterFunctionName,
            DaxFormatterTelemetry telemetry)
        {
            // The same resolution as FormatDax, applied once for the whole batch.
            return FormatDaxMulti(dax, useSemicolonsAsSeparators, ShouldUseShortFormat(shortFormat), skipSpaceAfterFunctionName, telemetry);
        }

        public abstract DaxFormatterResponse FormatDax(
            string query,
            bool useSemicolonsAsSeparators,
            bool shortFormat,
            bool skipSpaceAfterFunctionName,
            DaxFormatterTelemetry telemetry);

        public abstract IList<DaxFormatterResponse> FormatDaxMulti(
            IList<string> dax,
            bool useSemicolonsAsSeparators,
            bool shortFormat,
            bool skipSpaceAfterFunctionName,
            DaxFormatterTelemetry telemetry);

        private bool ShouldUseShortFormat(bool? shortFormat)
        {
            // Because == binds tighter than ??, a null flag becomes whether the preferred default
            // is Short; for example, null with a Short default gives true, while an explicit false
            // stays false.
            return shortFormat ?? this.daxPreferences.DaxFormatterDefault == DaxFormattingType.Short;
        }
    }
}
