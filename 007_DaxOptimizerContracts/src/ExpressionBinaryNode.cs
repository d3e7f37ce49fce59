using Newtonsoft.Json;
using System;
using System.Diagnostics;

namespace Dax.Optimizer.Contracts
{
    [DebuggerDisplay("{Type,nq} [{Operator,nq}]")]
    public class ExpressionBinaryNode : ExpressionNode
    {
        public ExpressionBinaryNode() { }

        public ExpressionBinaryNode(ExpressionNodeType type, int from, int to, Recommendation[] recommendations, BinaryOperator @operator)
            : base(type, from, to, recommendations)
        {
            Operator = @operator;
        }

        /// <summary>
        /// Order 10 writes the operator after type, from and to (orders 0 to 2) and before
        /// recommendations (100).
        /// </summary>
        [JsonProperty("operator", Order = 10)]
        public BinaryOperator Operator { get; set; }
    }
}
