/*
 * Builds strings for best-practice rule scripts without keeping any state. One method fills
 * placeholders in a rule description from an analyzer result. The other turns a fix expression
 * into a statement rooted at a tabular object's LINQ path. Both throw ArgumentNullException on
 * null arguments.
 */
using System;
using System.ComponentModel;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.BPA
{
    /// <summary>
    /// Implements helper methods for BPA Rule scripts.
    /// </summary>
    [Localizable(false)]
    class BestPracticeAnalyzerScriptHelper
    {
        public static string ReplaceRuleDescriptionPlaceholders(string description, AnalyzerResult result)
        {
            if (description == null)
            {
                throw new ArgumentNullException(nameof(description));
            }
            if (result == null)
            {
                throw new ArgumentNullException(nameof(result));
            }

            // When the result has no object, %objectname% and %objecttype% become empty strings.
            return description
                .Replace("%object%", result.ObjectName)
                .Replace("%objectname%", ((INamedObject)result.Object)?.Name ?? string.Empty)
                .Replace("%objecttype%", (result.Object == null ? null : TabularObjectHelper.GetTypeName(result.Object, false, true)) ?? string.Empty);
        }

        public static string ApplyFixExpression(TabularObject tabularObject, string fixExpression)
        {
            if (tabularObject == null)
            {
                throw new ArgumentNullException(nameof(tabularObject));
            }
            if (fixExpression == null)
            {
                throw new ArgumentNullException(nameof(fixExpression));
            }

            var linqPath = TabularObjectHelper.GetLinqPath(tabularObject, true);

            // Only "it." after "=" or a space is rewritten, so for path P the fix
            // "Name=it.Caption" gives "P.Name=P.Caption;".
            var finalExpression = linqPath + "." +
                fixExpression
                    .Replace("=it.", "=" + linqPath + ".")
                    .Replace(" it.", " " + linqPath + ".")
                    + ";";

            return finalExpression;
        }
    }
}
