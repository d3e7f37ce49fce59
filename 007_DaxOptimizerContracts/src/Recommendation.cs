using Newtonsoft.Json;
using System;
using System.Diagnostics;

namespace Dax.Optimizer.Contracts
{
    [DebuggerDisplay("{RuleDocId,nq}")]
    public sealed class Recommendation
    {
        internal const string RelatedNodesPropertyName = "relatedNodes";

        [JsonConstructor]
        public Recommendation(string ruleDocId, double weight, double? cpuWeight, double? materializationWeight, string fingerprint, ExpressionNode[] relatedNodes)
        {
            // Rule id and fingerprint are required; the CPU and materialization weights may be
            // null, and a null related-node array becomes empty so loops need no null check.
            RuleDocId = ruleDocId ?? throw new ArgumentNullException(nameof(ruleDocId));
            Weight = weight;
            CpuWeight = cpuWeight;
            MaterializationWeight = materializationWeight;
            Fingerprint = fingerprint ?? throw new ArgumentNullException(nameof(fingerprint));
            RelatedNodes = relatedNodes ?? Array.Empty<ExpressionNode>();
        }

        [JsonProperty("ruleDocId")]
        public string RuleDocId { get; }

        [JsonProperty("weight")]
        public double Weight { get; }

        [JsonProperty("cpuWeight")]
        public double? CpuWeight { get; }

        [JsonProperty("materializationWeight")]
        public double? MaterializationWeight { get; }

        [JsonProperty("fingerprint")]
        public string Fingerprint { get; }

        [JsonProperty("relatedNodes")]
        public ExpressionNode[] RelatedNodes { get; }

        internal void Deobfuscate(DeobfuscationContext context)
        {
            foreach (ExpressionNode node in RelatedNodes)
            {
                node.Deobfuscate(context);
            }
        }
    }
}
