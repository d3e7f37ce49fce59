/*
 * Turns a Context value into a display description by way of localized resource format strings.
 * GetTypeNameFormat maps the context to a resource key and reads that string in the given culture,
 * or in CurrentUICulture when no culture is passed. A collection context and its single-object
 * context share one key. GetDescription formats the string with a count of 1 or 2 so it can take a
 * singular or plural form. When no key matches, it falls back to the enum name split on camel
 * case.
 */
using WelriTia.TOMWrapper;
using WelriTia.TOMWrapper.Utils;
using WelriTia.Utils;
using WelriTia.Shared.Localization;
using System.Globalization;

namespace WelriTia.Shared.Interaction;

public static class ContextExtensions
{
    public static string GetDescription(this Context context)
    {
        // If the context has a matching object type name, that becomes the description:
        var typeNameFormat = context.GetTypeNameFormat();
        if (typeNameFormat is not null)
        {
            // Plural applies when HasX reports Context.Groups, or when the context is one of three
            // collection members. For example, Context.PartitionCollection resolves the Partition
            // format and is formatted with 2.
            var pluralForm = context.HasX(Context.Groups) || context is Context.PartitionCollection or Context.CalculationItemCollection or Context.CalendarCollection;
            // The count is the only format argument, so the resource string picks its wording from
            // this number.
            return Smart.Format(typeNameFormat, pluralForm ? 2 : 1);
        };
        
        // Otherwise, it's the context name split by camel case
        return StringHelper.SplitCamelCase(context.ToString());
    }

    internal static string GetTypeNameFormat(this Context context)
    {
        // Uses the UI culture of the current thread, so the same context can give different text
        // on different threads.
        return GetTypeNameFormat(context, CultureInfo.CurrentUICulture);
    }

    internal static string GetTypeNameFormat(this Context context, CultureInfo culture)
    {
        // The first matching arm wins. For example, both Context.Tables and Context.Table give
        // ObjectTypeName_Table, and any unlisted context gives null.
        string resourceKey = context switch
        {
            Context.Model => nameof(Strings.ObjectTypeName_Model),
            Context.TablePermission => nameof(Strings.ObjectTypeName_TablePermission),
            Context.Column => nameof(Strings.ObjectTypeName_Column),
            Context.Measure => nameof(Strings.ObjectTypeName_Measure),
            Context.Hierarchy => nameof(Strings.ObjectTypeName_Hierarchy),
            Context.Level => nameof(Strings.ObjectTypeName_Level),
            Context.Tables or Context.Table => nameof(Strings.ObjectTypeName_Table),
            Context.CalculationGroupTable => nameof(Strings.ObjectTypeName_CalculationGroupTable),
            Context.Translations or Context.Translation => nameof(Strings.ObjectTypeName_Translation),
            Context.Perspectives or Context.Perspective => nameof(Strings.ObjectTypeName_Perspective),
            Context.Expressions or Context.Expression => nameof(Strings.ObjectTypeName_SharedExpression),
            Context.KPI => nameof(Strings.ObjectTypeName_KPI),
            Context.Relationships or Context.Relationship => nameof(Strings.ObjectTypeName_Relationship),
            Context.Partition or Context.PartitionCollection => nameof(Strings.ObjectTypeName_Partition),
            Context.DataSources or Context.DataSource => nameof(Strings.ObjectTypeName_DataSource),
            Context.Roles or Context.Role => nameof(Strings.ObjectTypeName_Role),
            Context.CalculationItem or Context.CalculationItemCollection => nameof(Strings.ObjectTypeName_CalculationItem),
            Context.Functions or Context.Function => nameof(Strings.ObjectTypeName_Function),
            Context.Calendar or Context.CalendarCollection => nameof(Strings.ObjectTypeName_Calendar),
            _ => null
        };

        // A null key returns null without touching the resource manager, and GetDescription then
        // takes its camel-case fallback.
        return resourceKey is null ? null : Strings.ResourceManager.GetString(resourceKey, culture);
    }
}
