using Newtonsoft.Json;
using System;
using System.Diagnostics;

namespace Dax.Optimizer.Contracts
{
    [DebuggerDisplay("{Type,nq} [{Name,nq}]")]
    public class ExpressionFunctionNode : ExpressionNode
    {
        public ExpressionFunctionNode() { }

        public ExpressionFunctionNode(ExpressionNodeType type, int from, int to, Recommendation[] recommendations, string name)
            : base(type, from, to, recommendations)
        {
            Name = name;
        }

        [JsonProperty("name", Order = 10)]
        public string Name { get; set; }
    }
}
