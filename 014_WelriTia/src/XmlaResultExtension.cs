/*
 * Turns the result collection of an Analysis Services XMLA operation into text. One method joins
 * every message description into a single newline-separated string, while the other collects only
 * the warning descriptions into an immutable list; both flatten the messages of each result in
 * collection order.
 */
using Microsoft.AnalysisServices;
using System;
using System.Collections.Immutable;
using System.Linq;

namespace WelriTia
{
    public static class XmlaResultExtension
    {
        /// <summary>
        /// Gets all XmlaMessage descriptions in XmlaResultCollection.
        /// </summary>
        public static string GetMessages(this XmlaResultCollection xmlaResults)
        {
            // XmlaWarning derives from XmlaMessage, so warnings appear here too; an empty
            // collection yields an empty string.
            return String.Join(Environment.NewLine, xmlaResults.OfType<XmlaResult>()
                                                                .SelectMany(xmlaResult => xmlaResult.Messages.OfType<XmlaMessage>())
                                                                .Select(msg => msg.Description)
                                                                .ToArray());
        }

        /// <summary>
        /// Gets all XmlaWarning descriptions in XmlaResultCollection.
        /// </summary>
        public static IImmutableList<string> GetWarnings(this XmlaResultCollection xmlaResults)
        {
            // OfType keeps only warnings, so errors are left out, and an empty collection yields
            // an empty list.
            return xmlaResults.OfType<XmlaResult>()
                .SelectMany(xmlaResult => xmlaResult.Messages.OfType<XmlaWarning>())
                .Select(msg => msg.Description).ToImmutableList();
        }
    }
}
