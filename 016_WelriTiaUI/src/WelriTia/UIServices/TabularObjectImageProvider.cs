/*
 * Maps a tabular object to an image index and, through UI.SharedResources.ImageKeys, to an image
 * key string. GetImageIndex first handles the object types whose image depends on subtype, table
 * data, level ordinal or expanded state. Any other type falls back to the fixed GlyphMap lookup,
 * and -1 is returned when neither applies. GetImageKey relies on that -1 to return an empty key.
 */
using System.Collections.Generic;
using System.Linq;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Services
{
    public static class TabularObjectImageProvider
    {
        /// <summary>
        /// Fixed image indexes per object type, consulted only after the switch in GetImageIndex
        /// has not returned.
        /// </summary>
        private static readonly Dictionary<ObjectType, int> GlyphMap = new Dictionary<ObjectType, int>
        {
            { ObjectType.Table, 34 },
            { ObjectType.Hierarchy, 14 },
            { ObjectType.Column, 6 },
            { ObjectType.Measure, 28 },
            { ObjectType.KPI, 101 },
            { ObjectType.Model, 33 },
            { ObjectType.Culture, 35 },
            { ObjectType.Relationship, 31 },
            { ObjectType.Perspective, 30 },
            { ObjectType.Role, 32 },
            { ObjectType.DataSource, 7 },
            { ObjectType.Partition, 29 },
            { ObjectType.Expression, 9 },
            { ObjectType.PartitionCollection, 29 },
            { ObjectType.CalculationGroupTable, 3 },
            { ObjectType.CalculationItem, 115 },
            { ObjectType.TablePermission, 9 }
        };


        public static string GetImageKey(ITabularObject obj, bool isExpanded = false)
        {
            var index = GetImageIndex(obj, isExpanded);
            // -1 is not a valid position in ImageKeys, so it becomes an empty key instead of being
            // used as an index.
            if (index == -1) return "";
            return UI.SharedResources.ImageKeys[index];
        }
        public static int GetImageIndex(ITabularObject obj, bool isExpanded = false)
        {
            switch (obj.ObjectType)
            {
                case ObjectType.Table:
                    {
                        var table = obj as Table;
                        // A Time table only gets its own index when at least one column is a key;
                        // otherwise it falls through to the ordinary table indexes below.
                        if (table.DataCategory == "Time")
                        {
                            if (table.Columns.Any(c => c.IsKey))
                            {
                                return (obj is CalculatedTable ? 2 : 8);
                            }
                        }
                        if (obj is CalculatedTable) return 4;
                        return 34;
                    }
                case ObjectType.Column:
                    {
                        if (obj is CalculatedColumn) return 1;
                        return 6;
                    }
                case ObjectType.Level:
                    {
                        var levelIdx = (obj as Level).Ordinal;
                        // The ordinal is clamped to 0..11, giving indexes 16..27: ordinal 3 gives
                        // 19, ordinal 15 gives 27, ordinal -1 gives 16.
                        if (levelIdx < 0) levelIdx = 0;
                        if (levelIdx > 11) levelIdx = 11;
                        return 16 + levelIdx;
                    }
                case ObjectType.Group:
                case ObjectType.Folder:
                    {
                        // Group and Folder share the same pair of indexes, and isExpanded chooses
                        // between them.
                        if (isExpanded) return 12;
                        return 10;
                    }
                case ObjectType.TableGroup:
                    {
                        if (isExpanded) return 13;
                        return 11;
                    }
            }

            // For example, a Measure reaches this lookup and gets 28.
            if (GlyphMap.TryGetValue(obj.ObjectType, out var normalIdx))
                return normalIdx;

            return -1;
        }
    }
}
