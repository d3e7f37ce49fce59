using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace WelriTia.TOMWrapper
{
    internal static class ExpressionPropertyExtension
    {
        /// <summary>
        /// This throws InvalidEnumArgumentException when the object's type does not expose the
        /// given expression property.
        /// </summary>
        public static void Validate(this ExpressionProperty expressionProperty, IExpressionObject obj)
        {
            if (!obj.HasProperty(expressionProperty))
                throw new InvalidEnumArgumentException(nameof(expressionProperty), (int)expressionProperty, typeof(ExpressionProperty));
        }

        /// <summary>
        /// Determines whether the specified ExpressionProperty is of type "Dax" (<see cref="ExpressionPropertyType.Dax" />),
        /// "Sql" (<see cref="ExpressionPropertyType.SqlExpression" />) or "M" (<see cref="ExpressionPropertyType.MExpression" />).
        /// </summary>
        /// <param name="expressionProperty">The expression property value to examine.</param>
        /// <returns>An ExpressionPropertyType enum value indicting the expression type, or "Dax"</returns>
        public static ExpressionPropertyType GetExpressionType(this ExpressionProperty expressionProperty)
        {
            // This relies on the enum layout: every DAX expression property has a numeric value
            // below 100. A new DAX member must stay below 100, and a new SQL or M member must be
            // 100 or above.
            if ((int)expressionProperty < 100) return ExpressionPropertyType.Dax;
            // Of the values at 100 or above, only SqlExpression is SQL. Everything else falls
            // through to M.
            if (expressionProperty == ExpressionProperty.SqlExpression) return ExpressionPropertyType.SqlExpression;
            return ExpressionPropertyType.MExpression;
        }
        public static string GetDescription(this ExpressionProperty expressionProperty, ObjectType objectType)
        {
            switch (expressionProperty)
            {
                case ExpressionProperty.DetailRowsExpression:
                    // On tables, the detail rows expression is the default detail rows expression,
                    // so it gets a different label.
                    return objectType.IsTable() ? LocalizableStrings.ExpressionProperty_DefaultDetailRowsExpression : LocalizableStrings.ExpressionProperty_DetailRowsExpression;
                case ExpressionProperty.TargetExpression:
                    return LocalizableStrings.ExpressionProperty_TargetExpression;
                case ExpressionProperty.StatusExpression:
                    return LocalizableStrings.ExpressionProperty_StatusExpression;
                case ExpressionProperty.TrendExpression:
                    return LocalizableStrings.ExpressionProperty_TrendExpression;
                case ExpressionProperty.FormatStringExpression:
                    return LocalizableStrings.ExpressionProperty_FormatStringExpression;
                case ExpressionProperty.MultipleOrEmptySelectionExpression:
                    return LocalizableStrings.ExpressionProperty_MultipleOrEmptySelectionExpression;
                case ExpressionProperty.MultipleOrEmptySelectionFormatStringExpression:
                    return LocalizableStrings.ExpressionProperty_MultipleOrEmptySelectionFormatStringExpression;
                case ExpressionProperty.NoSelectionExpression:
                    return LocalizableStrings.ExpressionProperty_NoSelectionExpression;
                case ExpressionProperty.NoSelectionFormatStringExpression:
                    return LocalizableStrings.ExpressionProperty_NoSelectionFormatStringExpression;
                case ExpressionProperty.DataCoverageDefinitionExpression:
                    return LocalizableStrings.ExpressionProperty_DataCoverageDefinitionExpression;
                case ExpressionProperty.SqlExpression:
                    return LocalizableStrings.ExpressionProperty_SqlExpression;
                case ExpressionProperty.MExpression:
                    return LocalizableStrings.ExpressionProperty_MExpression;
                case ExpressionProperty.MSourceExpression:
                    return LocalizableStrings.ExpressionProperty_MSourceExpression;
                case ExpressionProperty.MPollingExpression:
                    return LocalizableStrings.ExpressionProperty_MPollingExpression;
                default:
                    // Expression and any unlisted value end here. On a table permission, the main
                    // expression is labelled as a filter expression.
                    return objectType == ObjectType.TablePermission ? LocalizableStrings.ExpressionProperty_FilterExpression : LocalizableStrings.ExpressionProperty_Expression;
            }
        }
        public static string GetName(this ExpressionProperty expressionProperty, ObjectType objectType)
        {
            switch (expressionProperty)
            {
                case ExpressionProperty.DetailRowsExpression:
                    // These names follow the same object-type rules as GetDescription, so the two
                    // switches must be kept in step.
                    return objectType.IsTable() ? "DefaultDetailRowsExpression" : "DetailRowsExpression";
                case ExpressionProperty.TargetExpression:
                    return "TargetExpression";
                case ExpressionProperty.StatusExpression:
                    return "StatusExpression";
                case ExpressionProperty.TrendExpression:
                    return "TrendExpression";
                case ExpressionProperty.FormatStringExpression:
                    return "FormatStringExpression";
                case ExpressionProperty.MultipleOrEmptySelectionExpression:
                    return "MultipleOrEmptySelectionExpression";
                case ExpressionProperty.MultipleOrEmptySelectionFormatStringExpression:
                    return "MultipleOrEmptySelectionFormatStringExpression";
                case ExpressionProperty.NoSelectionExpression:
                    return "NoSelectionExpression";
                case ExpressionProperty.NoSelectionFormatStringExpression:
                    return "NoSelectionFormatStringExpression";
                case ExpressionProperty.DataCoverageDefinitionExpression:
                    return "DataCoverageDefinitionExpression";
                case ExpressionProperty.SqlExpression:
                    // SQL and M expressions both map to the name "Expression", so the name alone
                    // does not tell them apart.
                    return "Expression";
                case ExpressionProperty.MExpression:
                    return "Expression";
                case ExpressionProperty.MSourceExpression:
                    return "SourceExpression";
                case ExpressionProperty.MPollingExpression:
                    return "PollingExpression";
                default:
                    return objectType == ObjectType.TablePermission ? "FilterExpression" : "Expression";
            }
        }

        /// <summary>
        /// Returns the properties of an expression object whose expression type is <see cref="ExpressionPropertyType.Dax" />
        /// (due to their order, these properties are also returned in the start of the expression property enumeration)
        /// </summary>
        /// <param name="obj">The expression object in question</param>
        /// <returns>IEnumerable of Dax properties</returns>
        public static IEnumerable<ExpressionProperty> GetDaxProperties(this IExpressionObject obj)
        {
            // This uses the same below-100 rule as GetExpressionType. Because of that ordering,
            // the DAX properties lead the sequence.
            return obj.GetExpressionProperties().Where(p => (int)p < 100);
        }

        /// <summary>
        /// Converts the specified ExpressionProperty to the corresponding DaxProperty.
        /// </summary>
        /// <param name="value">The ExpressionProperty to convert.</param>
        /// <param name="obj">The object which we will need to determine the correct DaxProperty. For instance, the correct DaxProperty value depends on object type.</param>
        /// <returns>DaxProperty version of the specified ExpressionProperty.</returns>
        public static Dax.Analyzer.DaxProperty ToDaxProperty(this ExpressionProperty value, IDaxDependantObject obj)
        {
            // For the main expression, the analyzer kind depends on the object type. Any other
            // type, including a plain Table, gets None rather than an exception.
            if(value == ExpressionProperty.Expression)
            {
                if (obj is Measure) return Dax.Analyzer.DaxProperty.Expression;
                if (obj is CalculatedColumn) return Dax.Analyzer.DaxProperty.CalculatedColumnExpression;
                if (obj is CalculatedTable) return Dax.Analyzer.DaxProperty.CalculatedTableExpression;
                if (obj is CalculationItem) return Dax.Analyzer.DaxProperty.CalculationItemExpression;
                if (obj is TablePermission) return Dax.Analyzer.DaxProperty.TablePermissionExpression;
                if (obj is Function) return Dax.Analyzer.DaxProperty.FunctionExpression;
                return Dax.Analyzer.DaxProperty.None;
            }
            else if(value == ExpressionProperty.DetailRowsExpression)
            {
                if (obj is Measure) return Dax.Analyzer.DaxProperty.DetailRowsExpression;
                // Any Table, calculated or not, maps to the default detail rows kind.
                if (obj is Table) return Dax.Analyzer.DaxProperty.DefaultDetailRowsExpression;
                return Dax.Analyzer.DaxProperty.None;
            }
            else if(value == ExpressionProperty.FormatStringExpression)
            {
                if (obj is CalculationItem) return Dax.Analyzer.DaxProperty.CalculationItemFormatStringExpression;
                if (obj is Measure) return Dax.Analyzer.DaxProperty.MeasureFormatStringExpression;
                return Dax.Analyzer.DaxProperty.None;
            }
            else if(value == ExpressionProperty.StatusExpression)
            {
                // The KPI and calculation group kinds are returned without checking the object
                // type.
                return Dax.Analyzer.DaxProperty.KpiStatusExpression;
            }
            else if (value == ExpressionProperty.TrendExpression)
            {
                return Dax.Analyzer.DaxProperty.KpiTrendExpression;
            }
            else if(value == ExpressionProperty.TargetExpression)
            {
                return Dax.Analyzer.DaxProperty.KpiTargetExpression;
            }
            else if(value == ExpressionProperty.MultipleOrEmptySelectionExpression)
            {
                return Dax.Analyzer.DaxProperty.CalculationGroupMultipleOrEmptySelectionExpression;
            }
            else if(value == ExpressionProperty.MultipleOrEmptySelectionFormatStringExpression)
            {
                return Dax.Analyzer.DaxProperty.CalculationGroupMultipleOrEmptySelectionFormatStringExpression;
            }
            else if(value == ExpressionProperty.NoSelectionExpression)
            {
                return Dax.Analyzer.DaxProperty.CalculationGroupNoSelectionExpression;
            }
            else if(value == ExpressionProperty.NoSelectionFormatStringExpression)
            {
                return Dax.Analyzer.DaxProperty.CalculationGroupNoSelectionFormatStringExpression;
            }
            else if(value == ExpressionProperty.DataCoverageDefinitionExpression)
            {
                return Dax.Analyzer.DaxProperty.DataCoverageDefinitionExpression;
            }
            else
            {
                // Not supported:
                // - SqlExpression
                // - MExpression
                // - MPollingExpression
                // - MSourceExpression
            }

            // Only the SQL and M properties reach this point. Unsupported object types return None
            // above instead of throwing.
            throw new ArgumentException();
        }

        /// <summary>
        /// Gets the default Expression property for the specified object.
        /// This method throws an exception if there is no default Expression property.
        /// </summary>
        /// <param name="obj">The object in question.</param>
        /// <returns>The value of the default Expression property for the specified object, or throws an exception if the object does not have a default expression property.</returns>
        public static string GetDefaultExpression(this IExpressionObject obj)
        {
            var prop = obj.DefaultExpressionProperty;
            // A null DefaultExpressionProperty means the type has no default. Use
            // GetDefaultExpressionOrNull when that case is expected.
            if (!prop.HasValue) throw new InvalidOperationException($"Object of type {obj.ObjectType} does not have a default Expression property.");
            return obj.GetExpression(prop.Value);
        }

        /// <summary>
        /// Gets the default Expression property for the specified object. Returns null if the object
        /// does not have a default expression property.
        /// </summary>
        /// <param name="obj">The object in question.</param>
        /// <returns>The value of the default Expression property for the specified object, or NULL if the object does not have a default expression property.</returns>
        public static string GetDefaultExpressionOrNull(this IExpressionObject obj)
        {
            var prop = obj.DefaultExpressionProperty;
            if (!prop.HasValue) return null;
            return obj.GetExpression(prop.Value);
        }

        /// <summary>
        /// Sets the default Expression property for the specified object.
        /// This method throws an exception if there is no default Expression property.
        /// </summary>
        /// <param name="obj">The object in question.</param>
        /// <param name="value">The value to set.</param>
        public static void SetDefaultExpression(this IExpressionObject obj, string value)
        {
            var prop = obj.DefaultExpressionProperty;
            // Same precondition as GetDefaultExpression. Nothing is written when the type has no
            // default.
            if (!prop.HasValue) throw new InvalidOperationException($"Object of type {obj.ObjectType} does not have a default Expression property.");
            obj.SetExpression(prop.Value, value);
        }

        /// <summary>
        /// Returns whether the object type supports the specified <see cref="ExpressionProperty"/>.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="expressionProperty"></param>
        /// <returns></returns>
        public static bool HasProperty(this IExpressionObject obj, ExpressionProperty expressionProperty)
        {
            // Each call enumerates the object's expression properties again and scans them in
            // order.
            return obj.GetExpressionProperties().Any(p => p == expressionProperty);
        }

        /// <summary>
        /// Returns the default <see cref="ExpressionProperty" /> for the object, or -- if no default exists -- the first <see cref="ExpressionProperty" /> .<br/>
        /// <br/>
        /// For calculation group tables, this method returns the first expression property that has a non-empty expression,
        /// or the first expression property if none of them has an expression.
        /// </summary>
        /// <returns></returns>
        public static ExpressionProperty? GetDefaultOrFirstExpressionProperty(this IExpressionObject obj)
        {
            var availableProperties = obj.GetExpressionProperties().ToList();
            // An object with no expression properties yields null rather than throwing.
            if(availableProperties.Count == 0) return null;
            if(obj is CalculationGroupTable cgt)
            {
                // OrderBy sorts false before true and is stable. Properties with a non-empty
                // expression therefore come first in their original order, and with all empty the
                // first property is returned.
                return availableProperties.OrderBy(p => String.IsNullOrEmpty(cgt.GetExpression(p))).First();
            }
            // The default is used only when the object actually exposes it. Otherwise the first
            // available property is returned.
            return obj.DefaultExpressionProperty is ExpressionProperty p && availableProperties.Contains(p)
                ? p : availableProperties[0];
        }

        /// <summary>
        /// Converts an expression property to a KPI Property enum in Dax.Analyzers to facilitate HasKPIHandler interface
        /// </summary>
        /// <param name="property"></param>
        /// <returns></returns>
        /// <exception cref="NotSupportedException"></exception>
        public static Dax.Analyzer.KpiProperty ToKpiProperty(this ExpressionProperty property)
        {
            // Only the three KPI properties have a KPI counterpart. Every other value throws
            // NotSupportedException.
            return property switch
            {
                ExpressionProperty.StatusExpression => Dax.Analyzer.KpiProperty.KpiStatusExpression,
                ExpressionProperty.TargetExpression => Dax.Analyzer.KpiProperty.KpiTargetExpression,
                ExpressionProperty.TrendExpression => Dax.Analyzer.KpiProperty.KpiTrendExpression,
                _ => throw new NotSupportedException()
            };
        }
    }
}
