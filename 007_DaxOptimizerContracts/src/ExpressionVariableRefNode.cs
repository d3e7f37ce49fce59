using Newtonsoft.Json;
using System;
using System.Diagnostics;

namespace Dax.Optimizer.Contracts
{
    [DebuggerDisplay("{Type,nq} [{Name,nq}]")]
    public class ExpressionVariableRefNode : ExpressionNode
    {
        public ExpressionVariableRefNode() { }

        public ExpressionVariableRefNode(ExpressionNodeType type, int from, int to, Recommendation[] recommendations, string name)
        : base(type, from, to, recommendations)
        {
            Name = name;
        }

        [JsonProperty("name", Order = 10)]
        public string Name { get; set; }

        /// <summary>
        /// Same rule as for declarations: a null name or a dictionary miss leaves Name as it was.
        /// </summary>
        internal override void Deobfuscate(DeobfuscationContext context)
        {
            if (Name != null && context.Dictionary.TryGetValue(Name, out string deobfuscated))
            {
                Name = deobfuscated;
            }
        }
    }
}
