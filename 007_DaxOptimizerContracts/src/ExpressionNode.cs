using Dax.Optimizer.Contracts.Serialization;
using Newtonsoft.Json;
using System;
using System.Diagnostics;

namespace Dax.Optimizer.Contracts
{
    [DebuggerDisplay("{Type,nq}")]
    [JsonConverter(typeof(ExpressionNodeJsonConverter))]
    public class ExpressionNode
    {
        internal const string TypePropertyName = "type";
        internal const string RecommendationsPropertyName = "recommendations";

        /// <summary>
        /// Back-reference set by the ObjectAnalysis constructor; Text reads through it and fails
        /// while it is unset.
        /// </summary>
        internal ObjectAnalysis _analysis;

        public ExpressionNode()
        {
            Recommendations = Array.Empty<Recommendation>();
        }

        public ExpressionNode(ExpressionNodeType type, int from, int to, Recommendation[] recommendations)
        {
            Type = type;
            From = from;
            To = to;
            Recommendations = recommendations ?? Array.Empty<Recommendation>();
        }

        [JsonProperty("type", Order = 0)]
        public ExpressionNodeType Type { get; set; }

        [JsonProperty("from", Order = 1)]
        public int From { get; set; }

        [JsonProperty("to", Order = 2)]
        public int To { get; set; }

        [JsonProperty("recommendations", Order = 100)]
        public Recommendation[] Recommendations { get; set; }

        /// <summary>
        /// From and To are both inclusive: a node at 4..9 has length 6. unchecked lets extreme
        /// values wrap instead of throwing.
        /// </summary>
        [JsonIgnore]
        public int Length => unchecked(To - From + 1);

        [JsonIgnore]
        public string Text => _analysis.Dax.Substring(From, Length);

        /// <summary>
        /// Visits each recommendation, which in turn visits its related nodes; name-carrying
        /// subclasses override this.
        /// </summary>
        internal virtual void Deobfuscate(DeobfuscationContext context)
        {
            foreach (Recommendation recommendation in Recommendations)
            {
                recommendation.Deobfuscate(context);
            }
        }
    }
}
