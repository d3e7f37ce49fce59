/*
 * Simple models for a dataflow. A dataflow holds entities, each entity holds attributes, and an
 * attribute can turn itself into a SourceColumnInfo so it can be listed like any other source
 * column.
 */
using System.Collections.Generic;

namespace WelriTia.Shared.Services.Connectivity.Models
{
    internal class Dataflow
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public IList<Entity> Entities { get; set; }
    }

    internal class Entity
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public IList<EntityAttribute> Attributes { get; set; }
    }

    internal class EntityAttribute
    {
        public string Name { get; set; }
        public string DataType { get; set; }

        public SourceColumnInfo ToSourceColumn()
        {
            // Only the exact, case-sensitive type name "decimal" gets a scale of 4. Any other
            // value, including "Decimal" or null, gets 0.
            return new SourceColumnInfo { Name = Name, DataType = DataType, NumericScale = DataType == "decimal" ? 4 : 0 };
        }
    }
}
