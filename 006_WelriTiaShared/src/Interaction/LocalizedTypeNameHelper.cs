/*
 * Resolves localized type-name format strings for tabular objects and object kinds. The object
 * overload first checks three specific object classes. Other objects fall through to the
 * ObjectType overload, which converts the kind to a Context with ToContext and reuses
 * ContextExtensions.GetTypeNameFormat. Kinds with no context use their own small resource table,
 * and the rest use an unlocalized name. Overloads without a culture use CurrentUICulture.
 */
using System.Text;
using WelriTia.Shared.Localization;
using WelriTia.TOMWrapper;
using System.Globalization;

namespace WelriTia.Shared.Interaction;

internal static class LocalizedTypeNameHelper
{
    internal static string GetLocalizedTypeNameFormat(this ITabularObject obj)
    {
        return GetLocalizedTypeNameFormat(obj, CultureInfo.CurrentUICulture);
    }

    internal static string GetLocalizedTypeNameFormat(this ITabularObject obj, CultureInfo culture)
    {
        // The arms are tested in order on the runtime type, and the first match sets the key.
        string resourceKey = obj switch
        {
            CalculatedTableColumn => nameof(Strings.ObjectTypeName_CalculatedTableColumn),
            CalculatedColumn => nameof(Strings.ObjectTypeName_CalculatedColumn),
            CalculatedTable => nameof(Strings.ObjectTypeName_CalculatedTable),
            _ => null
        };

        // For example, a CalculatedColumn reads ObjectTypeName_CalculatedColumn. A plain Column
        // goes through ObjectType.Column to Context.Column and reads ObjectTypeName_Column.
        return resourceKey is not null
            ? Strings.ResourceManager.GetString(resourceKey, culture)
            : obj.ObjectType.GetLocalizedTypeNameFormat(culture);
    }

    internal static string GetLocalizedTypeNameFormat(this ObjectType objType)
    {
        return GetLocalizedTypeNameFormat(objType, CultureInfo.CurrentUICulture);
    }

    internal static string GetLocalizedTypeNameFormat(this ObjectType objType, CultureInfo culture)
    {
        var context = objType.ToContext();
        // Every Context that ToContext returns, apart from None, has a key in GetTypeNameFormat,
        // so this branch always looks up a resource.
        if (context is not Context.None) return context.GetTypeNameFormat(culture);

        // Kinds that have no context mapping, such as groups and folders.
        var resourceKey = objType switch
        {
            ObjectType.Model => nameof(Strings.ObjectTypeName_Model),
            ObjectType.Group => nameof(Strings.ObjectTypeName_Group),
            ObjectType.Folder => nameof(Strings.ObjectTypeName_Folder),
            _ => null
        };

        // Kinds outside both tables fall back to GetTypeName, which takes no culture argument.
        if (resourceKey is null) return objType.GetTypeName();

        return Strings.ResourceManager.GetString(resourceKey, culture);
    }
    /// <summary>
    /// Maps an object kind to the matching tree context. ObjectType.Culture becomes
    /// Context.Translation, and both calculation-group kinds become Context.CalculationGroupTable.
    /// Unlisted kinds give Context.None, which callers treat as no mapping.
    /// </summary>
    internal static Context ToContext(this ObjectType objType)
    {
        return objType switch
        {
            ObjectType.Model => Context.Model,
            ObjectType.Table => Context.Table,
            ObjectType.Measure => Context.Measure,
            ObjectType.Column => Context.Column,
            ObjectType.Hierarchy => Context.Hierarchy,
            ObjectType.Level => Context.Level,
            ObjectType.KPI => Context.KPI,
            ObjectType.Partition => Context.Partition,
            ObjectType.DataSource => Context.DataSource,
            ObjectType.Relationship => Context.Relationship,
            ObjectType.Role => Context.Role,
            ObjectType.Perspective => Context.Perspective,
            ObjectType.Culture => Context.Translation,
            ObjectType.Expression => Context.Expression,
            ObjectType.CalculationGroupTable or ObjectType.CalculationGroup => Context.CalculationGroupTable,
            ObjectType.Function => Context.Function,
            ObjectType.TablePermission => Context.TablePermission,
            ObjectType.PartitionCollection => Context.PartitionCollection,
            ObjectType.CalculationItemCollection => Context.CalculationItemCollection,
            ObjectType.CalculationItem => Context.CalculationItem,
            ObjectType.CalendarCollection => Context.CalendarCollection,
            ObjectType.Calendar => Context.Calendar,
            _ => Context.None
        };
    }
}
