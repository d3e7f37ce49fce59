/*
 * Ranks a named object by its type, so sorting by the rank lists the collection kinds first, then
 * folders, measures, columns and hierarchies.
 */
namespace WelriTia.TOMWrapper
{
    internal static class ObjectOrderHelper
    {
        public static int GetDisplayOrder(this ITabularNamedObject item)
        {
            switch (item.ObjectType)
            {
                case ObjectType.Measure: return 2;
                case ObjectType.Column: return 3;
                case ObjectType.Hierarchy: return 4;
                // These four collection-like kinds share rank 0, which puts them ahead of folders
                // at 1.
                case ObjectType.Namespace:
                case ObjectType.CalculationItemCollection:
                case ObjectType.PartitionCollection:
                case ObjectType.CalendarCollection:
                    return 0;
                case ObjectType.Folder:
                    return 1;
                // Any type not listed here ranks 5, which puts it after hierarchies.
                default:
                    return 5;
            }
        }
    }
}
