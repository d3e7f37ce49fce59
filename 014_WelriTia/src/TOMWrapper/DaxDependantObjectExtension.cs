using Dax.Analyzer.Ast;
using System;
using System.Collections.Generic;
using System.Linq;
using WelriTia.TOMWrapper.Utils;

namespace WelriTia.TOMWrapper
{
    static class DaxDependantObjectExtension
    {
        public static IEnumerable<DocumentMessage> GetMessages(this IDaxDependantObject obj)
        {
            // A null or removed object has no messages, so callers never need their own null or
            // removal check.
            if (obj is null || obj.IsRemoved) return Enumerable.Empty<DocumentMessage>();

            // The first matching case wins. Calculated tables and calculation group tables reach
            // the Table overload, which checks the subtype itself.
            switch (obj)
            {
                case Measure m: return m.GetMessages();
                case KPI kpi: return kpi.GetMessages();
                case TablePermission tap: return tap.GetMessages();
                case CalculatedColumn cc: return cc.GetMessages();
                case Table tab: return tab.GetMessages();
                case CalculationItem ci: return ci.GetMessages();
                case Function f: return f.GetMessages();
            }
            return Enumerable.Empty<DocumentMessage>();
        }

        /// <summary>
        /// Each overload gathers messages from the cached semantics of every expression property
        /// the object carries, in a fixed order. A property with nothing cached adds no messages.
        /// </summary>
        static IEnumerable<DocumentMessage> GetMessages(this Function obj)
        {
            var msgs = DaxDependencyHelper.GetCachedSemantics(obj, ExpressionProperty.Expression)?.Messages;
            if (msgs != null) foreach (var m in msgs)
                    yield return m;
        }
        static IEnumerable<DocumentMessage> GetMessages(this Measure obj)
        {
            var msgs = DaxDependencyHelper.GetCachedSemantics(obj, ExpressionProperty.Expression)?.Messages;
            if (msgs != null) foreach (var m in msgs)
                    yield return m;

            // Detail rows messages are read only from compatibility level 1400. Format string
            // expression messages also need level 1601 or higher, so a measure below 1400
            // contributes only its main expression.
            if (obj.Handler.CompatibilityLevel >= 1400)
            {
                msgs = DaxDependencyHelper.GetCachedSemantics(obj, ExpressionProperty.DetailRowsExpression)?.Messages;
                if (msgs != null) foreach (var m in msgs)
                        yield return m;

                if (obj.Handler.CompatibilityLevel >= 1601)
                {
                    msgs = DaxDependencyHelper.GetCachedSemantics(obj, ExpressionProperty.FormatStringExpression)?.Messages;
                    if (msgs != null) foreach (var m in msgs)
                            yield return m;
                }
            }
        }
        static IEnumerable<DocumentMessage> GetMessages(this KPI obj)
        {
            var msgs = DaxDependencyHelper.GetCachedSemantics(obj, ExpressionProperty.StatusExpression)?.Messages;
            if (msgs != null) foreach (var m in msgs)
                    yield return m;

            msgs = DaxDependencyHelper.GetCachedSemantics(obj, ExpressionProperty.TargetExpression)?.Messages;
            if (msgs != null) foreach (var m in msgs)
                    yield return m;

            msgs = DaxDependencyHelper.GetCachedSemantics(obj, ExpressionProperty.TrendExpression)?.Messages;
            if (msgs != null) foreach (var m in msgs)
                    yield return m;
        }
        /// <summary>
        /// When nothing is cached, this returns an empty sequence rather than null, matching the
        /// iterator overloads.
        /// </summary>
        static IEnumerable<DocumentMessage> GetMessages(this TablePermission obj) => DaxDependencyHelper.GetCachedSemantics(obj, ExpressionProperty.Expression)?.Messages ?? Enumerable.Empty<DocumentMessage>();
        static IEnumerable<DocumentMessage> GetMessages(this CalculatedColumn obj) => DaxDependencyHelper.GetCachedSemantics(obj, ExpressionProperty.Expression)?.Messages ?? Enumerable.Empty<DocumentMessage>();

        static IEnumerable<DocumentMessage> GetMessages(this Table obj)
        {
            // Only a calculated table has a main expression to read. Other tables skip straight to
            // their subtype and detail rows checks.
            if (obj is CalculatedTable)
            {
                var msgs = DaxDependencyHelper.GetCachedSemantics(obj, ExpressionProperty.Expression)?.Messages;
                if (msgs != null) foreach (var m in msgs)
                        yield return m;
            }

            if(obj is CalculationGroupTable cgt)
            {
                // The four selection expressions of a calculation group are read only from
                // compatibility level 1605.
                if(obj.Handler.CompatibilityLevel >= 1605)
                {
                    var msgs = DaxDependencyHelper.GetCachedSemantics(cgt, ExpressionProperty.MultipleOrEmptySelectionExpression)?.Messages;
                    if (msgs != null) foreach (var m in msgs)
                            yield return m;

                    msgs = DaxDependencyHelper.GetCachedSemantics(cgt, ExpressionProperty.MultipleOrEmptySelectionFormatStringExpression)?.Messages;
                    if (msgs != null) foreach (var m in msgs)
                            yield return m;

                    msgs = DaxDependencyHelper.GetCachedSemantics(cgt, ExpressionProperty.NoSelectionExpression)?.Messages;
                    if (msgs != null) foreach (var m in msgs)
                            yield return m;

                    msgs = DaxDependencyHelper.GetCachedSemantics(cgt, ExpressionProperty.NoSelectionFormatStringExpression)?.Messages;
                    if (msgs != null) foreach (var m in msgs)
                            yield return m;
                }
            }

            // Default detail rows messages are read for every table with no compatibility level
            // check, unlike the measure overload.
            var dax = DaxDependencyHelper.GetCachedSemantics(obj, ExpressionProperty.DetailRowsExpression)?.Messages;
            if (dax != null) foreach (var m in dax)
                    yield return m;
        }
        
        static IEnumerable<DocumentMessage> GetMessages(this CalculationItem obj)
        {
            var msgs = DaxDependencyHelper.GetCachedSemantics(obj, ExpressionProperty.Expression)?.Messages;
            if (msgs != null) foreach (var m in msgs)
                    yield return m;

            msgs = DaxDependencyHelper.GetCachedSemantics(obj, ExpressionProperty.FormatStringExpression)?.Messages;
            if (msgs != null) foreach (var m in msgs)
                    yield return m;
        }

        /// <summary>
        /// Returns a boolean indicating whether there are any Errors in the Semantic cache for this object.
        /// </summary>
        /// <param name="obj">The object with the Semantic cache</param>
        /// <returns>True if any Errors exist in the Semantic cache, otherwise False.</returns>
        public static bool HasErrors(this IDaxDependantObject obj)
        {
            // This counts only messages of type Error. Warnings alone leave it false.
            if (obj.SemanticAnalysisEnabled()) return obj.GetMessages().Any(m => m.Type == MessageType.Error);

            // If semantic analysis is disabled, return any error from the TOM.ErrorMessage property,
            // if this is supported by the object type:
            return obj is ITomErrorMessageObject tomObj && !string.IsNullOrEmpty(tomObj.ErrorMessage);
        }

        /// <summary>
        /// Returns a boolean indicating whether there are any Warnings in the Semantic cache for this object.
        /// </summary>
        /// <param name="obj">The object with the Semantic cache</param>
        /// <returns>True if any Warnings exist in the Semantic cache, otherwise False.</returns>
        public static bool HasWarnings(this IDaxDependantObject obj)
        {
            // There is no ErrorMessage fallback for warnings, so this is always false while
            // semantic analysis is disabled.
            return obj.SemanticAnalysisEnabled() && obj.GetMessages().Any(m => m.Type == MessageType.Warning);
        }

        /// <summary>
        /// Returns a boolean indicating whether there are any Errors or Warnings in the Semantic cache for this object.
        /// </summary>
        /// <param name="obj">The object with the Semantic cache</param>
        /// <returns>True if any Errors or Warnings exist in the Semantic cache, otherwise False.</returns>
        public static bool HasErrorsOrWarnings(this IDaxDependantObject obj)
        {
            // Any cached message counts here, whatever its type.
            if (obj.SemanticAnalysisEnabled()) return obj.GetMessages().Any();

            // If semantic analysis is disabled, return any error from the TOM.ErrorMessage property,
            // if this is supported by the object type:
            return obj is ITomErrorMessageObject tomObj && !string.IsNullOrEmpty(tomObj.ErrorMessage);
        }

        /// <summary>
        /// Retrieves all warnings from the Semantic cache.
        /// </summary>
        /// <param name="obj">The object with the Semantic cache</param>
        /// <returns>An enumeration of the warnings</returns>
        public static IEnumerable<string> GetWarnings(this IDaxDependantObject obj)
        {
            // This reads the cache whether or not semantic analysis is enabled. Each message is
            // prefixed with the referencing object's DaxProperty and a colon when a referencing
            // object is set.
            return obj.GetMessages().Where(m => m.Type == MessageType.Warning)
                .Select(m => m.ReferencingObject != null ? $"{m.ReferencingObject.DaxProperty}: {m.Message}" : m.Message);
        }

        /// <summary>
        /// Retrieves all errors from the Semantic cache.
        /// </summary>
        /// <param name="obj">The object with the Semantic cache</param>
        /// <returns>An enumeration of the errors</returns>
        public static IEnumerable<string> GetErrors(this IDaxDependantObject obj)
        {
            return obj.GetMessages().Where(m => m.Type == MessageType.Error)
                .Select(m => m.ReferencingObject != null ? $"{m.ReferencingObject.DaxProperty}: {m.Message}" : m.Message);
        }

        /// <summary>
        /// Returns a boolean indicating whether semantic analysis is enabled for this object.
        /// </summary>
        /// <param name="obj">The object to evaluate</param>
        /// <returns>True if semantic analysis is enabled for this object, otherwise False.</returns>
        public static bool SemanticAnalysisEnabled(this IDaxDependantObject obj)
        {
            // The setting belongs to the handler, so it applies alike to every object sharing that
            // handler.
            return obj.Handler.Settings.SemanticAnalysisEnabled;
        }
    }
}
