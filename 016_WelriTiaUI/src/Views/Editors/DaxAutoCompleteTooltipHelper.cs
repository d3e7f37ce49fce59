/*
 * Builds the markup strings that the autocomplete list shows as tooltips, using tags for bold,
 * italics, line breaks and a gray color. Most tooltips start with a header holding the bold object
 * name, an optional italic data type and a gray category label. AppendDetails adds a description
 * after a line break only when one exists. The measure and M parameter helpers wrap names in
 * brackets first. The function helper picks its header depending on whether a calltip exists and
 * whether the function returns a value.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using SydeLor.Features.Calltips;
using Microsoft.AnalysisServices.Tabular;
using Dax.Analyzer.Ast;
using WelriTia.UI.Resources;
using WelriTia.Utils;
using Dax.Analyzer.Util;

namespace WelriTia.UI.Views.Editors
{
    /// <summary>
    /// Contains helper methods that create tooltips that appear when hovering over items in the Dax auto-complete list.
    /// </summary>
    public static class DaxAutoCompleteTooltipHelper
    {
        private const string Break = "<br>";
        private const string FunctionFormat = "{0}()";

        private const string ColorGrayTag = "<color=#B0B0B0>";
        private const string ColorClose = "</color>";

        [Localizable(false)]
        private static string Colorize(string value)
        {
            return ColorGrayTag  + value + ColorClose;
        }

        /// <summary>
        /// Inverse of Colorize: it closes the gray color, writes the value, then reopens gray, so
        /// text inside an already gray string shows in the default color.
        /// </summary>
        [Localizable(false)]
        public static string NoColor(string value)
        {
            return ColorClose + value + ColorGrayTag;
        }

        [Localizable(false)]
        public static string Italics(string value)
        {
            return $"<i>{value}</i>";
        }

        [Localizable(false)]
        private static string Bold(string value)
        {
            return $"<b>{value}</b>";
        }

        [Localizable(false)]
        public static string WithDaxIdentifierFormat(string name, DaxIdentifierFormat format)
        {
            // Any other format leaves the name bare.
            return format switch
            {
                DaxIdentifierFormat.Brackets => $"[{name}]",
                DaxIdentifierFormat.SingleQuotes => $"'{name}'",
                DaxIdentifierFormat.DoubleQuotes => $"\"{name}\"",
                _ => name,
            };
        }

        [Localizable(false)]
        public static string GetFormattedTooltip(string objectName, AutoCompleteItemDisplayType itemType, string dataType = null)
        {
            if (dataType != null)
            {
                // For ("Sales", Measure, "Decimal") this gives a bold Sales, an italic Decimal and
                // the gray description of the Measure display type.
                return $"{Bold(objectName)} {Italics(dataType)} {Colorize(itemType.GetDescription())}";
            }
            else
            {
                return $"{Bold(objectName)} {Colorize(itemType.GetDescription())}";
            }
        }


        public static string GetTooltipWithDetails(string objectName, string dataType, AutoCompleteItemDisplayType itemType, string details)
        {
            return AppendDetails(GetFormattedTooltip(objectName, itemType, dataType), details);
        }

        [Localizable(false)]
        public static string GetUdfTooltip(string title, string description)
        {
            // A title such as "Name (a, b)" becomes "Name</b> <i>a, b</i>", and the opening bold
            // tag is prefixed below.
            var formattedTitle = title.Replace(" (", "</b> <i>").Replace(")", "</i>");
            var baseText = "<b>" + formattedTitle;
            var details = Colorize(description);
            return AppendDetails(baseText, details);
        }

        public static string GetInsertAllColumnsTooltip()
        {
            return Strings.InsertAllColumnsTooltip;
        }

        public static string GetFallbackTooltip(string title, string replaceText, string description)
        {
            // The paired arrays turn each '<' in the title into the gray opening tag and each '>'
            // into the closing tag, then each occurrence of replaceText is bolded.
            return AppendDetails(StringHelper.Replace(title, new[] { '<', '>' }, new[] { ColorGrayTag, ColorClose }).Replace(replaceText, Bold(replaceText)), description);
        }

        public static string GetFunctionMetadataTooltip(FunctionMetadata fm, CalltipInfo calltip)
        {
            string baseText;
            // Without a calltip only a bold "Name()" is shown, and a void function shows the raw
            // syntax. Otherwise the name is bolded inside the syntax, and the returns-format text
            // is gray except the syntax and return type, which NoColor switches back to the
            // default color.
            if (calltip == null)
            {
                baseText = Bold(string.Format(FunctionFormat, fm.Name));
            }
            else if (fm.Returns == ReturnValue.Void)
            {
                baseText = calltip.Syntax;
            }
            else
            {
                var currentText = calltip.Syntax.Replace(fm.Name, Bold(fm.Name));
                baseText = Colorize(string.Format(Strings.FunctionReturnsFormat, NoColor(currentText), NoColor(Italics(fm.Returns.ToString()))));
            }
            return AppendDetails(baseText, fm.Description);
        }

        public static string GetColumnCountLabel(int columnCount)
        {
            return Smart.Format(Strings.ColumnCountLabelPluralized, columnCount);
        }

        public static string GetMParameterTooltip(MParameterDeclarationNode mParameter)
        {
            var formattedValue = GetFormattedTooltip(WithDaxIdentifierFormat(mParameter.MParameterName, DaxIdentifierFormat.Brackets), AutoCompleteItemDisplayType.MParameter);

            string details = null;
            // The description is preferred, then the expression text; without a named expression
            // no details line is added.
            if (mParameter.NamedExpression != null)
            {
                if (!string.IsNullOrEmpty(mParameter.NamedExpression.Description))
                {
                    details = mParameter.NamedExpression.Description;
                }
                else if(!string.IsNullOrEmpty(mParameter.NamedExpression.Expression))
                {
                    details = mParameter.NamedExpression.Expression;
                }
            }

            return AppendDetails(formattedValue, details);
        }

        public static string GetMeasureDeclarationTooltip(MeasureDeclarationNode mdn)
        {
            return GetTooltipWithDetails(WithDaxIdentifierFormat(mdn.MeasureName, DaxIdentifierFormat.Brackets), mdn.Result.DataType.ToString(), AutoCompleteItemDisplayType.Measure, null);
        }

        public static string GetTomMeasureTooltip(string name, DataType dataType, string details)
        {
            return GetTooltipWithDetails(WithDaxIdentifierFormat(name, DaxIdentifierFormat.Brackets), dataType.ToString(), AutoCompleteItemDisplayType.Measure, details);
        }

        [Localizable(false)]
        private static string AppendDetails(string baseText, string details)
        {
            // Null or empty details add no trailing break.
            return string.IsNullOrEmpty(details) ? baseText : $"{baseText}{Break}{details}";
        }
    }
}
