using Newtonsoft.Json;
using System;
using System.Diagnostics;

namespace Dax.Optimizer.Contracts
{
    [DebuggerDisplay("{Type,nq} [{Name,nq}]")]
    public class ExpressionTableRefNode : ExpressionNode
    {
        public ExpressionTableRefNode() { }

        public ExpressionTableRefNode(ExpressionNodeType type, int from, int to, Recommendation[] recommendations, string name)
            : base(type, from, to, recommendations)
        {
            Name = name;
        }

        [JsonProperty("name", Order = 10)]
        public string Name { get; set; }

        /// <summary>
        /// Touches only Name; null or unknown names stay, and the DAX text and offsets are left to
        /// the syntax nodes.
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
