/*
 * Reads and writes an "AutoComplete" annotation on tabular model objects to decide whether they
 * appear in autocompletion. An object is hidden only when the lowercased annotation value is one
 * of the hide values, and a missing annotation means visible. A KPI without its own annotation
 * follows its measure.
 */
using Microsoft.AnalysisServices.Tabular;
using System;
using System.ComponentModel;
using System.Linq;

namespace SydeLor.Features.AutoComplete
{
    [Localizable(false)]
    public static class AutoCompleteExtensions
    {
        public static string ANNOTATION_AUTOCOMPLETE = "AutoComplete";
        public static string ANNOTATION_AUTOCOMPLETE_HIDE_VALUE = "hidden";
        /// <summary>
        /// Compared with the annotation value after ToLower, so the entries must be lowercase; any
        /// other value, such as "1", counts as visible.
        /// </summary>
        private static string[] ANNOTATION_AUTOCOMPLETE_HIDE_VALUES = [ANNOTATION_AUTOCOMPLETE_HIDE_VALUE, "0", "hide", "false", "no", "disable"];

        /// <summary>
        /// Showing removes the annotation rather than writing a visible value, and hiding
        /// overwrites or adds it with "hidden". The same measure is returned, so calls can chain.
        /// </summary>
        public static Measure VisibleInAutoComplete(this Measure measure, bool visible)
        {
            var autocompleteAnnotation = measure.Annotations.Find(ANNOTATION_AUTOCOMPLETE);

            if (autocompleteAnnotation is not null)
            {
                if (visible)
                {
                    measure.Annotations.Remove(autocompleteAnnotation);
                }
                else
                {
                    autocompleteAnnotation.Value = ANNOTATION_AUTOCOMPLETE_HIDE_VALUE;
                }
            }
            else if (!visible)
            {
                measure.Annotations.Add(new Annotation()
                {
                    Name = ANNOTATION_AUTOCOMPLETE,
                    Value = ANNOTATION_AUTOCOMPLETE_HIDE_VALUE
                });
            }
            return measure;
        }

        public static bool IsVisibleInAutoComplete(this Function function)
        {
            var autocompleteAnnotation = function.Annotations.Find(ANNOTATION_AUTOCOMPLETE);
            return autocompleteAnnotation is null || !ANNOTATION_AUTOCOMPLETE_HIDE_VALUES.Contains(autocompleteAnnotation.Value.ToLower());
        }

        public static bool IsVisibleInAutoComplete(this Measure measure)
        {
            var autocompleteAnnotation = measure.Annotations.Find(ANNOTATION_AUTOCOMPLETE);
            return autocompleteAnnotation is null || !ANNOTATION_AUTOCOMPLETE_HIDE_VALUES.Contains(autocompleteAnnotation.Value.ToLower());
        }

        public static bool IsVisibleInAutoComplete(this Column column)
        {
            var autocompleteAnnotation = column.Annotations.Find(ANNOTATION_AUTOCOMPLETE);
            return autocompleteAnnotation is null || !ANNOTATION_AUTOCOMPLETE_HIDE_VALUES.Contains(autocompleteAnnotation.Value.ToLower());
        }

        public static bool IsVisibleInAutoComplete(this Table table)
        {
            var autocompleteAnnotation = table.Annotations.Find(ANNOTATION_AUTOCOMPLETE);
            return autocompleteAnnotation is null || !ANNOTATION_AUTOCOMPLETE_HIDE_VALUES.Contains(autocompleteAnnotation.Value.ToLower());
        }

        public static bool IsVisibleInAutoComplete(this KPI kpi)
        {
            var autocompleteAnnotation = kpi.Annotations.Find(ANNOTATION_AUTOCOMPLETE);

            if (autocompleteAnnotation is not null)
            {
                return !ANNOTATION_AUTOCOMPLETE_HIDE_VALUES.Contains(autocompleteAnnotation.Value.ToLower());
            }

            // Without its own annotation, a KPI is as visible as its measure.
            return IsVisibleInAutoComplete(kpi.Measure);
        }
    }
}
