using Dax.Optimizer.Contracts.Syntax;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Linq;

namespace Dax.Optimizer.Contracts
{
    [DebuggerDisplay("{ObjectType,nq} [{ObjectName,nq}]")]
    public sealed class ObjectAnalysis
    {
        /// <summary>
        /// All reference-type parameters except tableName are required and throw
        /// ArgumentNullException on null; TableName may stay null.
        /// </summary>
        [JsonConstructor]
        public ObjectAnalysis(
            string tableName, string objectName, ObjectType objectType, string dax, string daxFingerprint,
            double weight, double cpuScore, double cpuOptimizability, double materializationScore, double materializationOptimizability,
            int directReferenceCount, int indirectReferenceCount, double totalExecutionCount, double maximumExecutionCount,
            int recommendationCount, ExpressionNode[] recommendationNodes, ExpressionMeasureRefNode[] referencedMeasures,
            SyntaxToken[] syntaxTokens, SyntaxNode syntaxTree)
        {
            TableName = tableName;
            ObjectName = objectName ?? throw new ArgumentNullException(nameof(objectName));
            ObjectType = objectType;
            Dax = dax ?? throw new ArgumentNullException(nameof(dax));
            DaxFingerprint = daxFingerprint ?? throw new ArgumentNullException(nameof(daxFingerprint));
            Weight = weight;
            CpuScore = cpuScore;
            CpuOptimizability = cpuOptimizability;
            MaterializationScore = materializationScore;
            MaterializationOptimizability = materializationOptimizability;
            DirectReferenceCount = directReferenceCount;
            IndirectReferenceCount = indirectReferenceCount;
            TotalExecutionCount = totalExecutionCount;
            MaximumExecutionCount = maximumExecutionCount;
            RecommendationCount = recommendationCount;
            RecommendationNodes = recommendationNodes ?? throw new ArgumentNullException(nameof(recommendationNodes));
            ReferencedMeasures = referencedMeasures ?? throw new ArgumentNullException(nameof(referencedMeasures));
            SyntaxTokens = syntaxTokens ?? throw new ArgumentNullException(nameof(syntaxTokens));
            SyntaxTree = syntaxTree ?? throw new ArgumentNullException(nameof(syntaxTree));

            // Links recommendation nodes and the related nodes one level below them, so
            // ExpressionNode.Text and offset shifting work on this Dax.
            foreach (ExpressionNode node in RecommendationNodes)
            {
                node._analysis = this;
                foreach (var recommendation in node.Recommendations)
                {
                    foreach (var otherNode in recommendation.RelatedNodes)
                    {
                        otherNode._analysis = this;
                    }
                }
            }

            // Tokens and syntax nodes get the same link, so each can reach this analysis's Dax.
            foreach (var token in SyntaxTokens)
            {
                token._analysis = this;
            }

            // includeSelf makes the root node linked as well.
            foreach (var node in SyntaxTree.Descendants(includeSelf: true))
            {
                node._analysis = this;
            }
        }

        [JsonProperty("tableName")]
        public string TableName { get; private set; }

        [JsonProperty("objectName")]
        public string ObjectName { get; private set; }

        [JsonProperty("objectType")]
        public ObjectType ObjectType { get; }

        [JsonProperty("dax")]
        public string Dax { get; internal set; }

        [JsonProperty("daxFingerprint")]
        public string DaxFingerprint { get; }

        [JsonProperty(PropertyName = "weight")]
        public double Weight { get; }

        [JsonProperty(PropertyName = "cpuScore")]
        public double CpuScore { get; }

        [JsonProperty(PropertyName = "cpuOptimizability")]
        public double CpuOptimizability { get; }

        [JsonProperty(PropertyName = "materializationScore")]
        public double MaterializationScore { get; }

        [JsonProperty(PropertyName = "materializationOptimizability")]
        public double MaterializationOptimizability { get; }

        [JsonProperty(PropertyName = "directReferenceCount")]
        public int DirectReferenceCount { get; }

        [JsonProperty(PropertyName = "indirectReferenceCount")]
        public int IndirectReferenceCount { get; }

        [JsonProperty(PropertyName = "totalExecutionCount")]
        public double TotalExecutionCount { get; }

        [JsonProperty(PropertyName = "maximumExecutionCount")]
        public double MaximumExecutionCount { get; }

        [JsonProperty(PropertyName = "recommendationCount")]
        public int RecommendationCount { get; }

        [JsonProperty(PropertyName = "recommendationNodes")]
        public ExpressionNode[] RecommendationNodes { get; }

        [JsonProperty(PropertyName = "referencedMeasures")]
        public ExpressionMeasureRefNode[] ReferencedMeasures { get; }

        [JsonProperty(PropertyName = "syntaxTokens")]
        public SyntaxToken[] SyntaxTokens { get; }

        [JsonProperty(PropertyName = "syntaxTree")]
        public SyntaxNode SyntaxTree { get; }

        /// <summary>
        /// Order matters: plain name properties first, then syntax nodes, which splice restored
        /// names into Dax and shift token and node offsets, then comment tokens, whose offsets
        /// those edits have already moved. DaxFingerprint and the scores are not touched.
        /// </summary>
        internal void Deobfuscate(Vpax.Obfuscator.Common.ObfuscationDictionary dictionary)
        {
            var context = new DeobfuscationContext(this, dictionary);

            if (TableName != null && context.Dictionary.TryGetValue(TableName, out string deobfuscatedTableName))
            {
                TableName = deobfuscatedTableName;
            }

            // The constructor guarantees ObjectName is not null, so no null test is needed here.
            if (context.Dictionary.TryGetValue(ObjectName, out string deobfuscatedName))
            {
                ObjectName = deobfuscatedName;
            }

            // Measure references and recommendation nodes only change their name properties; none
            // of these calls edits Dax.
            foreach (ExpressionMeasureRefNode measureRef in ReferencedMeasures)
            {
                measureRef.Deobfuscate(context);
            }

            foreach (ExpressionNode node in RecommendationNodes)
            {
                node.Deobfuscate(context);
            }

            // Each syntax node decides whether it rewrites text; column references do so in
            // SyntaxColumnRefNode.
            foreach (SyntaxNode node in SyntaxTree.Descendants(includeSelf: true))
            {
                node.Deobfuscate(context);
            }

            // A comment is restored only when its whole token text is a dictionary key; Update is
            // called without delimiters because the key is the entire token text.
            foreach (SyntaxToken token in SyntaxTokens.Where(t => t.Type.IsComment()))
            {
                string obfuscatedValue = token.Text;
                if (context.Dictionary.TryGetValue(obfuscatedValue, out string deobfuscatedValue))
                {
                    context.Update(token, obfuscatedValue, deobfuscatedValue);
                }
            }
        }
    }
}
