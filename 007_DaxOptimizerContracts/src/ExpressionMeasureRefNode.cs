using Dax.Optimizer.Contracts.Serialization;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Dax.Optimizer.Contracts
{
    [DebuggerDisplay("{Type,nq} '{TableName,nq}'[{Name,nq}]")]
    public class ExpressionMeasureRefNode : ExpressionNode
    {
        public ExpressionMeasureRefNode() { }

        public ExpressionMeasureRefNode(ExpressionNodeType type, int from, int to, Recommendation[] recommendations, string name, string tableName)
            : base(type, from, to, recommendations)
        {
            Name = name;
            TableName = tableName;
        }

        [JsonProperty("name", Order = 10)]
        public string Name { get; set; }

        [JsonProperty("tableName", Order = 11)]
        public string TableName { get; set; }

        /// <summary>
        /// Updates only the two name properties; the DAX text is rewritten separately through
        /// syntax nodes. Null names and names missing from the dictionary stay, so a known measure
        /// with an unknown table restores just the measure.
        /// </summary>
        internal override void Deobfuscate(DeobfuscationContext context)
        {
            if (Name != null && context.Dictionary.TryGetValue(Name, out string deobfuscated))
            {
                Name = deobfuscated;
            }

            if (TableName != null && context.Dictionary.TryGetValue(TableName, out deobfuscated))
            {
                TableName = deobfuscated;
            }
        }
    }
}
