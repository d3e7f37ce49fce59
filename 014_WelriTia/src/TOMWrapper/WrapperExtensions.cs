/*
 * Turns tabular model objects into property-grid text and decides which DAX engine features to
 * assume for a model. Both converters show a DAX object by its full DAX name and any other tabular
 * object by its name. The expandable converter also hides properties marked NoMultiselect when
 * several objects are selected. Engine features either come straight from guesses about the model
 * (GetEngineFeatures) or merge user overrides with those guesses (AssignFromModel through the
 * GetActual methods). Every guess checks a connected server's version first, then falls back to
 * the database compatibility mode and level.
 */
using Dax.Analyzer.Ast;
using Dax.Analyzer.Util;
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Linq;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper
{
    /// <summary>
    /// Used as the type converter for tabular object values in a property grid. Inheriting from
    /// ExpandableObjectConverter lets the value be expanded to show its child properties.
    /// </summary>
    internal class DynamicPropertyObjectConverter : System.ComponentModel.ExpandableObjectConverter
    {
        /// <summary>
        /// The test order matters. A KPI that is a DAX object skips the first branch and takes the
        /// name helper instead. Null matches neither pattern, so null comes back as null through
        /// the null-conditional ToString.
        /// </summary>
        public static object ConvertTabularObjectToString(object value)
        {
            if (value is IDaxObject o && !(value is KPI)) return o.DaxObjectFullName;
            if (value is ITabularObject o2) return TabularObjectHelper.GetName(o2);
            return value?.ToString();
        }

        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // Only string conversion is customised; every other target type is left to the base
            // converter.
            if (destinationType == typeof(string)) return ConvertTabularObjectToString(value);
            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// Called by the grid to list child properties of the expanded value.
        /// </summary>
        public override System.ComponentModel.PropertyDescriptorCollection GetProperties(System.ComponentModel.ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            var baseResult = base.GetProperties(context, value, attributes);

            // Filter out properties with attribute NoMultiselect when type is array, typically in multi-select context
            if (context.Instance.GetType().IsArray)
            {
                // A new collection is built only when at least one property carries the attribute;
                // otherwise the base result is returned untouched.
                if (baseResult.OfType<System.ComponentModel.PropertyDescriptor>().Any(pd => pd.Attributes.OfType<WelriTia.PropertyGridUI.NoMultiselectAttribute>().Any()))
                    return new System.ComponentModel.PropertyDescriptorCollection(
                        baseResult.OfType<System.ComponentModel.PropertyDescriptor>().Where(pd => !pd.Attributes.OfType<WelriTia.PropertyGridUI.NoMultiselectAttribute>().Any()).ToArray()
                        );
            }

            return baseResult;
        }
    }

    /// <summary>
    /// Gives the same string display but derives from plain TypeConverter, so the default
    /// GetPropertiesSupported is false and the value cannot be expanded in the grid.
    /// </summary>
    internal class ReadOnlyDynamicPropertyObjectConverter : System.ComponentModel.TypeConverter
    {
        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string)) return DynamicPropertyObjectConverter.ConvertTabularObjectToString(value);
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Holds user choices that AssignFromModel reads. For each feature, Default defers to the
    /// model-based guess, Always forces it on, and any other value forces it off. AsEngineVersion
    /// either picks a fixed release year or asks for the model-based guess.
    /// </summary>
    public class SemanticEngineFeatureOverrides
    {
        /// <summary>
        /// Gets or sets a value indicating whether the current instance allows multi-column predicates.
        /// </summary>
        public SemanticEngineFeatureOverride AllowMultiColumnPredicates { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the current instance allows directional cross filters.
        /// </summary>
        public SemanticEngineFeatureOverride AllowDirectionalCrossFilter { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the instance allows date literals.
        /// </summary>
        public SemanticEngineFeatureOverride AllowDateLiterals { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether aggregate functions and calculate shortcut measures will be analyzed in the current context.
        /// </summary>
        public SemanticEngineFeatureOverride AllowCalculateShortcutMeasuresAndAggFunctions { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the instance allows table named variables.
        /// </summary>
        public SemanticEngineFeatureOverride AllowTableNamedVariables { get; set; }
        /// <summary>
        /// Gets or sets the version of the Analysis Services engine used for analysis.
        /// </summary>
        public AsEngineVersionOverride AsEngineVersion { get; set; }
    }

    public static class SemanticEngineFeaturesExtension
    {
        /// <summary>
        /// Fills an existing features instance in place. Calendar references and UDFs have no
        /// override and depend only on compatibility level. The model may be null: the version then
        /// becomes 9999, and each Default feature resolves as its GetActual method decides.
        /// </summary>
        public static void AssignFromModel(this SemanticEngineFeatures engineFeatures, SemanticEngineFeatureOverrides overrides, TOM.Model model)
        {
            engineFeatures.AsVersion = model.GetActualVersion(overrides.AsEngineVersion);
            engineFeatures.AllowCalendarRefs = model.GetActualCalendarRefSupport();
            engineFeatures.AllowUDFs = model.GetActualUDFSupport();

            engineFeatures.AllowMultipleColumnPredicates = model.GetActualMultiColumnPredicateSupport(overrides.AllowMultiColumnPredicates);
            engineFeatures.AllowDirectionalCrossFilter = model.GetActualDirectionalCrossFilterSupport(overrides.AllowDirectionalCrossFilter);
            engineFeatures.AllowDateLiterals = model.GetActualDateLiteralSupport(overrides.AllowDateLiterals);
            engineFeatures.AllowCalculateShortcutMeasuresAndAggFunctions = model.GetActualCalculateShortcutMeasuresAndAggFunctionsSupport(overrides.AllowCalculateShortcutMeasuresAndAggFunctions);
            engineFeatures.AllowTableNamedVariables = model.GetActualTableNamedVariablesSupport(overrides.AllowTableNamedVariables);
        }

        /// <summary>
        /// Builds features from guesses alone, the same result AssignFromModel gives with every
        /// override at Default for a non-null model. The model itself must not be null because
        /// GuessAsVersion and the other guesses dereference it.
        /// </summary>
        public static SemanticEngineFeatures GetEngineFeatures(this TOM.Model model)
        {
            var result = new SemanticEngineFeatures()
            {
                AsVersion = model.GuessAsVersion(),
                AllowCalendarRefs = model.Database is not null && !(model.Database.CompatibilityLevel < 1701),
                AllowUDFs = model.Database is not null && !(model.Database.CompatibilityLevel < Function.RequiredCompatibilityLevel),
                AllowMultipleColumnPredicates = model.GuessSupportsMultiColumnPredicate(),
                AllowDirectionalCrossFilter = model.GuessSupportsDirectionalCrossfilter(),
                AllowDateLiterals = model.GuessSupportsDateLiterals(),
                AllowCalculateShortcutMeasuresAndAggFunctions = model.GuessSupportsCalculateShortcutMeasuresAndAggFunctions(),
                AllowTableNamedVariables = model.GuessSupportsTableNamedVariables(),
            };

            return result;
        }

        /// <summary>
        /// Compares the engine's year-style version with the minimum listed for the function in
        /// DaxMetadata. For example, a function listed at 2019 is rejected when the engine is 2017
        /// and accepted when it is 2022 or 9999.
        /// </summary>
        public static bool SupportsFunction(this SemanticEngineFeatures engineFeatures, Dax.Analyzer.DaxFunction functionToken)
        {
            return engineFeatures.AsVersion >= DaxMetadata.Functions[functionToken].AsVersion;
        }
    }

    public static class SemanticEngineFeatureOverridesExtension
    {
        /// <summary>
        /// Maps the override to the year-style number that SupportsFunction compares against.
        /// Unlisted enum values map to 9999, which the code's own comments treat as the first
        /// version supporting all features.
        /// </summary>
        public static int GetActualVersion(this TOM.Model model, AsEngineVersionOverride asEngineVersion)
        {
            return asEngineVersion switch
            {
                AsEngineVersionOverride.Default => model?.GuessAsVersion() ?? 9999,
                AsEngineVersionOverride.SSAS2016 => 2016,
                AsEngineVersionOverride.SSAS2017 => 2017,
                AsEngineVersionOverride.SSAS2019 => 2019,
                AsEngineVersionOverride.SSAS2022 => 2022,
                _ => 9999
            };
        }

        /// <summary>
        /// Null-tolerant twin of the AllowCalendarRefs rule in GetEngineFeatures. A null model or
        /// database gives false.
        /// </summary>
        public static bool GetActualCalendarRefSupport(this TOM.Model model)
        {
            return model?.Database is not null && !(model.Database.CompatibilityLevel < 1701);
        }

        public static bool GetActualUDFSupport(this TOM.Model model)
        {
            return model?.Database is not null && !(model.Database.CompatibilityLevel < Function.RequiredCompatibilityLevel);
        }

        /// <summary>
        /// Under Default a null model means the feature is assumed present (true). A non-null model
        /// defers to the server-or-database guess.
        /// </summary>
        public static bool GetActualMultiColumnPredicateSupport(this TOM.Model model, SemanticEngineFeatureOverride supportsMultiColumnPredicate)
        {
            return supportsMultiColumnPredicate switch
            {
                SemanticEngineFeatureOverride.Default => model is null || model.GuessSupportsMultiColumnPredicate(),
                SemanticEngineFeatureOverride.Always => true,
                _ => false
            };
        }
        public static bool GetActualDirectionalCrossFilterSupport(this TOM.Model model, SemanticEngineFeatureOverride supportsDirectionalCrossFilter)
        {
            return supportsDirectionalCrossFilter switch
            {
                SemanticEngineFeatureOverride.Default => model is null || model.GuessSupportsDirectionalCrossfilter(),
                SemanticEngineFeatureOverride.Always => true,
                _ => false
            };
        }
        public static bool GetActualDateLiteralSupport(this TOM.Model model, SemanticEngineFeatureOverride supportsDateLiterals)
        {
            return supportsDateLiterals switch
            {
                SemanticEngineFeatureOverride.Default => model is null || model.GuessSupportsDateLiterals(),
                SemanticEngineFeatureOverride.Always => true,
                _ => false
            };
        }
        public static bool GetActualCalculateShortcutMeasuresAndAggFunctionsSupport(this TOM.Model model, SemanticEngineFeatureOverride supportsCalculateShortcutMeasuresAndAggFunctions)
        {
            return supportsCalculateShortcutMeasuresAndAggFunctions switch
            {
                SemanticEngineFeatureOverride.Default => model is null || model.GuessSupportsCalculateShortcutMeasuresAndAggFunctions(),
                SemanticEngineFeatureOverride.Always => true,
                _ => false
            };
        }
        /// <summary>
        /// Differs from the other feature resolvers: under Default a null model gives false rather
        /// than true.
        /// </summary>
        public static bool GetActualTableNamedVariablesSupport(this TOM.Model model, SemanticEngineFeatureOverride supportsTableNamedVariables)
        {
            return supportsTableNamedVariables switch
            {
                SemanticEngineFeatureOverride.Default => model is not null && model.GuessSupportsTableNamedVariables(),
                SemanticEngineFeatureOverride.Always => true,
                _ => false
            };
        }
        /// <summary>
        /// These minimums are compared against the connected server's four-part version string.
        /// They are public static and not readonly, so assigning one changes every later guess in
        /// the process.
        /// </summary>
        public static Version MinimumASVersionMultiColumnPredicate = new Version(15, 1, 79, 24);
        public static Version MinimumASVersionDirectionalCrossfilter = new Version(15, 1, 79, 24);
        public static Version MinimumASVersionDateLiterals = new Version(15, 1, 92, 23);
        public static Version MinimumASVersionCalculateShortcutMeasuresAndAggFunctions = new Version(15, 1, 92, 23);
        /// <summary>
        /// Table-named variables need a major-16 server, so every 15.x server version fails this
        /// check.
        /// </summary>
        public static Version MinimumASVersionTableNamedVariables = new Version(16, 0, 153, 24);

        public static int GuessAsVersion(this TOM.Model model)
        {
            // If connected to a server, return version based on server version
            if(model.Server!=null)
            {
                if (model.Server.IsAzure() || model.Server.CompatibilityMode == Microsoft.AnalysisServices.CompatibilityMode.PowerBI)
                    // First version to support all features
                    return 9999;
                else
                {
                    // Parsing a non-version string here throws, as System.Version's string
                    // constructor does on bad input.
                    var ver = new Version(model.Server.Version);
                    if (ver.Major == 13) return 2016;
                    if (ver.Major == 14) return 2017;
                    if (ver.Major == 15) return 2019;
                    if (ver.Major == 16) return 2022;
                    // First version to support all features
                    return 9999;
                }
            }
            else
            {
                // Assume all features are supported in serverless mode for Power BI models
                if (model.Database.CompatibilityMode == Microsoft.AnalysisServices.CompatibilityMode.PowerBI)
                    // First version to support all features
                    return 9999;
                else
                {
                    // Without a server, any compatibility level above 1600 is treated as the
                    // newest engine.
                    if (model.Database.CompatibilityLevel > 1600)
                        // First version to support all features
                        return 9999;
                    if (model.Database.CompatibilityLevel == 1600)
                        return 2022;
                    if (model.Database.CompatibilityLevel == 1500)
                        return 2019;
                    if (model.Database.CompatibilityLevel == 1400)
                        return 2017;
                    // Only exact levels match a year. A level such as 1100, or one between the
                    // listed values, falls through to 9999.
                    if (model.Database.CompatibilityLevel == 1200)
                        return 2016;
                    // First version to support all features
                    return 9999;
                }
            }
        }

        public static bool GuessSupportsMultiColumnPredicate(this TOM.Model model)
        {
            if (model.Server is not null)
            {
                if (new Version(model.Server.Version) >= MinimumASVersionMultiColumnPredicate)
                    return true;
                else
                    return false;
            }
            else
            {
                // Without a server, a Power BI compatibility-mode database always supports the
                // feature.
                if (model.Database.CompatibilityMode == Microsoft.AnalysisServices.CompatibilityMode.PowerBI)
                    return true;
                else
                {
                    // Strictly above 1500, so level 1500 gives false and 1600 gives true.
                    if (model.Database.CompatibilityLevel > 1500)
                        return true;
                    else
                        return false;
                }
            }
        }

        /// <summary>
        /// Same shape and same minimum build as the multi-column predicate guess, so the two always
        /// agree for a given model.
        /// </summary>
        public static bool GuessSupportsDirectionalCrossfilter(this TOM.Model model)
        {
            if (model.Server is not null)
            {
                if (new Version(model.Server.Version) >= MinimumASVersionDirectionalCrossfilter)
                    return true;
                else
                    return false;
            }
            else
            {
                if (model.Database.CompatibilityMode == Microsoft.AnalysisServices.CompatibilityMode.PowerBI)
                    return true;
                else
                {
                    if (model.Database.CompatibilityLevel > 1500)
                        return true;
                    else
                        return false;
                }
            }
        }

        public static bool GuessSupportsDateLiterals(this TOM.Model model)
        {
            if (model.Server is not null)
            {
                if (new Version(model.Server.Version) >= MinimumASVersionDateLiterals)
                    return true;
                else
                    return false;
            }
            else
            {
                if (model.Database.CompatibilityMode == Microsoft.AnalysisServices.CompatibilityMode.PowerBI)
                    return true;
                else
                {
                    if (model.Database.CompatibilityLevel > 1500)
                        return true;
                    else
                        return false;
                }
            }
        }

        /// <summary>
        /// Shares the date-literal minimum build and offline rule, so both features switch on
        /// together.
        /// </summary>
        public static bool GuessSupportsCalculateShortcutMeasuresAndAggFunctions(this TOM.Model model)
        {
            if (model.Server is not null)
            {
                if (new Version(model.Server.Version) >= MinimumASVersionCalculateShortcutMeasuresAndAggFunctions)
                    return true;
                else
                    return false;
            }
            else
            {
                if (model.Database.CompatibilityMode == Microsoft.AnalysisServices.CompatibilityMode.PowerBI)
                    return true;
                else
                {
                    if (model.Database.CompatibilityLevel > 1500)
                        return true;
                    else
                        return false;
                }
            }
        }

        /// <summary>
        /// Stricter than the others. Offline it requires a level above 1600, so a 1600 database
        /// returns false while other features of that database return true.
        /// </summary>
        public static bool GuessSupportsTableNamedVariables(this TOM.Model model)
        {
            if (model.Server is not null)
            {
                if (new Version(model.Server.Version) >= MinimumASVersionTableNamedVariables)
                    return true;
                else
                    return false;
            }
            else
            {
                if (model.Database.CompatibilityMode == Microsoft.AnalysisServices.CompatibilityMode.PowerBI)
                    return true;
                else
                {
                    if (model.Database.CompatibilityLevel > 1600)
                        return true;
                    else
                        return false;
                }
            }
        }
    }
}
