/*
 * Connects model wrapper objects that hold DAX expressions with the analyzer's ReferencingObject
 * and DaxProperty model. The Tokenize overloads read an expression from a wrapper and tokenize it.
 * GetCachedSemantics turns a wrapper and property into a ReferencingObject and asks the handler's
 * semantic analyzer for its analysis. SetDax goes the other way: it resolves a ReferencingObject
 * back to a wrapper, translates the DaxProperty with ToExpressionProperty, and writes the
 * expression there.
 */
using System;
using System.Collections.Generic;
using Dax.Analyzer;
using Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper.Utils
{
    public static class DaxDependencyHelper
    {
        /// <summary>
        /// The shorter overloads fill in ExpressionProperty.Expression and includeHidden true when
        /// either is not given.
        /// </summary>
        public static IReadOnlyList<DaxToken> Tokenize(this IDaxDependantObject obj) => obj.Tokenize(ExpressionProperty.Expression, includeHidden: true);
        public static IReadOnlyList<DaxToken> Tokenize(this IDaxDependantObject obj, bool includeHidden) => obj.Tokenize(ExpressionProperty.Expression, includeHidden: includeHidden);
        public static IReadOnlyList<DaxToken> Tokenize(this IDaxDependantObject obj, ExpressionProperty property) => obj.Tokenize(property, includeHidden: true);
        /// <summary>
        /// Checks that the property is a DAX property before reading it, so an ArgumentException is
        /// thrown without the expression ever being read.
        /// </summary>
        public static IReadOnlyList<DaxToken> Tokenize(this IDaxDependantObject obj, ExpressionProperty property, bool includeHidden)
        {
            if (property.GetExpressionType() != ExpressionPropertyType.Dax)
            {
                throw new ArgumentException($"{property} is not a DAX property", nameof(property));
            }
            return DaxTokenizer.Tokenize(obj.GetExpression(property), includeHidden: includeHidden);
        }

        /// <summary>
        /// Returns the contents of the Dax property of the given referencing object.
        /// </summary>
        public static string GetDax(this ReferencingObject refObject) => refObject.Dax;

        /// <summary>
        /// KPI properties resolve to the KPI of the owning measure, so its expressions
        /// are written on the KPI, not on the measure.
        /// </summary>
        internal static void SetDax(this ReferencingObject refObject, TabularModelHandler handler, string expression) =>
            GetWrapperObjectInternal(refObject, handler).SetExpression(refObject.DaxProperty.ToExpressionProperty(), expression);

        /// <summary>
        /// Returns null when the object is null or removed, when no DAX property can be chosen, or
        /// when the handler or its semantic analyzer is null.
        /// </summary>
        public static SemanticAnalysis GetCachedSemantics(this IDaxDependantObject obj, ExpressionProperty? daxProperty = null)
        {
            if (obj is null || obj.IsRemoved)
                return null;

            // The DAX-type check runs only when a default property has to be picked; a property
            // passed in by the caller goes to the analyzer unchecked.
            if (!daxProperty.HasValue)
            {
                daxProperty = obj.GetDefaultOrFirstExpressionProperty();
                if (!daxProperty.HasValue || daxProperty.Value.GetExpressionType() != ExpressionPropertyType.Dax)
                {
                    return null;
                }
            }

            // The analysis is looked up by ReferencingObject, so a KPI is looked up through its
            // owning measure's metadata.
            return obj?.Handler?.SemanticAnalyzer?.GetSemanticAnalysis(obj.GetReferencingObject(daxProperty.Value));
        }

        /// <summary>
        /// Builds the key the analyzer uses: the owner's metadata object plus the DAX property
        /// kind. For calculated columns, table permissions and functions, the key is built from the
        /// metadata object alone.
        /// </summary>
        internal static ReferencingObject GetReferencingObject(this IDaxDependantObject obj, ExpressionProperty prop)
        {
            // The property is translated before the switch, even for the arms that never use it.
            var refProp = prop.ToDaxProperty(obj);
            // Switch arms are tested in order, so the first matching type wins. Any other type
            // throws NotSupportedException.
            return obj switch
            {
                CalculationGroupTable x => new ReferencingObject(x.CalculationGroup.MetadataObject, refProp),
                CalculatedTable x => new ReferencingObject(x.MetadataObject, refProp),
                Measure x => new ReferencingObject(x.MetadataObject, refProp),
                CalculatedColumn x => new ReferencingObject(x.MetadataObject),
                TablePermission x => new ReferencingObject(x.MetadataObject),
                CalculationItem x => new ReferencingObject(x.MetadataObject, refProp),
                Table x => new ReferencingObject(x.MetadataObject, refProp),
                KPI x => new ReferencingObject(x.Measure.MetadataObject, refProp),
                Partition x => new ReferencingObject(x.MetadataObject, refProp),
                Function x => new ReferencingObject(x.MetadataObject),
                _ => throw new NotSupportedException(),
            };
        }

        internal static IDaxDependantObject GetWrapperObject(this ReferencingObject refObject, ITabularModelHandler handler) => GetWrapperObjectInternal(refObject, handler);

        /// <summary>
        /// For KPI status, target and trend properties, the owner is a measure and its KPI is
        /// returned. The result is null if the owner is not a Measure, and in the other case if the
        /// wrapper is not an IDaxDependantObject.
        /// </summary>
        private static IDaxDependantObject GetWrapperObjectInternal(ReferencingObject refObject, ITabularModelHandler handler) => refObject.DaxProperty switch
        {
            DaxProperty.KPIStatusExpression or DaxProperty.KPITargetExpression or DaxProperty.KPITrendExpression => (handler.GetWrapperObject(refObject.Owner) as Measure)?.KPI,
            _ => handler.GetWrapperObject(refObject.Owner) as IDaxDependantObject
        };

        /// <summary>
        /// Several DaxProperty values collapse into one ExpressionProperty. For example,
        /// ColumnExpression, FunctionBody and FilterExpression all become Expression, so the
        /// mapping cannot be reversed. Values not listed throw NotSupportedException.
        /// </summary>
        internal static ExpressionProperty ToExpressionProperty(this DaxProperty external)
        {
            return external switch
            {
                DaxProperty.Expression or
                DaxProperty.ColumnExpression or
                DaxProperty.TableExpression or
                DaxProperty.FilterExpression or
                DaxProperty.CalculationItemExpression or
                DaxProperty.FunctionBody => ExpressionProperty.Expression,
                DaxProperty.DetailRowsExpression or
                DaxProperty.DefaultDetailRowsExpression => ExpressionProperty.DetailRowsExpression,
                DaxProperty.FormatStringExpression or
                DaxProperty.CalculationItemFormatStringExpression => ExpressionProperty.FormatStringExpression,
                DaxProperty.KPIStatusExpression => ExpressionProperty.StatusExpression,
                DaxProperty.KPITargetExpression => ExpressionProperty.TargetExpression,
                DaxProperty.KPITrendExpression => ExpressionProperty.TrendExpression,
                DaxProperty.MultipleOrEmptySelectionExpression => ExpressionProperty.MultipleOrEmptySelectionExpression,
                DaxProperty.MultipleOrEmptySelectionFormatStringExpression => ExpressionProperty.MultipleOrEmptySelectionFormatStringExpression,
                DaxProperty.NoSelectionExpression => ExpressionProperty.NoSelectionExpression,
                DaxProperty.NoSelectionFormatStringExpression => ExpressionProperty.NoSelectionFormatStringExpression,
                DaxProperty.DataCoverageDefinitionExpression => ExpressionProperty.DataCoverageDefinitionExpression,
                _ => throw new NotSupportedException(),
            };
        }
    }
}
