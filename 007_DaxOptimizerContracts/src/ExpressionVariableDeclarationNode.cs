using Newtonsoft.Json;
using System;
using System.Diagnostics;

namespace Dax.Optimizer.Contracts
{
    [DebuggerDisplay("{Type,nq} [{Name,nq}]")]
    public class ExpressionVariableDeclarationNode : ExpressionNode
    {
        public ExpressionVariableDeclarationNode() { }

        public ExpressionVariableDeclarationNode(ExpressionNodeType type, int from, int to, Recommendation[] recommendations, string name)
        : base(type, from, to, recommendations)
        {
            Name = name;
        }

        [JsonProperty("name", Order = 10)]
        public string Name { get; set; }

        /// <summary>
        /// Only the Name property changes, and only on an exact dictionary hit; a null name is
        /// skipped before the lookup.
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
