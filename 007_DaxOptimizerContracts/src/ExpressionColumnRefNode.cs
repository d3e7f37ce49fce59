using Newtonsoft.Json;
using System;
using System.Diagnostics;

namespace Dax.Optimizer.Contracts
{
    [DebuggerDisplay("{Type,nq} '{TableName,nq}'[{Name,nq}]")]
    public class ExpressionColumnRefNode : ExpressionNode
    {
        public ExpressionColumnRefNode() { }

        public ExpressionColumnRefNode(ExpressionNodeType type, int from, int to, Recommendation[] recommendations, string name, string tableName)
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
        /// Changes only the Name and TableName properties, not the DAX text or offsets. Each name
        /// is looked up on its own, and a null or unknown name is left as it is.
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
