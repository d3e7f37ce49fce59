/*
 * Rewrites a model analysis in place, replacing each entry's table and object names with the
 * values the dictionary maps them to, while every score, count, DAX text and syntax tree is
 * carried over unchanged.
 */
using System.Collections.Generic;
using Dax.Optimizer.Contracts;
using Dax.Vpax.Obfuscator;
using Dax.Vpax.Obfuscator.Common;

namespace WelriTia.Shared.Services.DaxOptimizer;

internal static class VpaxObfuscatorExtensions
{
    public static void Deobfuscate(this VpaxObfuscator obfuscator, ModelAnalysis modelAnalysis, ObfuscationDictionary obfuscationDictionary)
    {
        // The text map is fetched once and reused for every entry.
        Dictionary<string, ObfuscationText> textDictionary = obfuscationDictionary.GetTextDictionary();

        for (var i = 0; i < modelAnalysis.ObjectAnalyses.Length; i++)
        {
            ObjectAnalysis objectAnalysis = modelAnalysis.ObjectAnalyses[i];
            // A new ObjectAnalysis is built and stored at the same index; a name with no entry in
            // the map stays as it is, and a null table name is never looked up, since a Dictionary
            // lookup throws on a null key.
            modelAnalysis.ObjectAnalyses[i] = new ObjectAnalysis(
                objectAnalysis.TableName != null && textDictionary.TryGetValue(objectAnalysis.TableName, out var obfTextTable) ? obfTextTable.Value : objectAnalysis.TableName,
                textDictionary.TryGetValue(objectAnalysis.ObjectName, out var obfText) ? obfText.Value : objectAnalysis.ObjectName,
                objectAnalysis.ObjectType,
                objectAnalysis.Dax,
                objectAnalysis.DaxFingerprint,
                objectAnalysis.Weight,
                objectAnalysis.CpuScore,
                objectAnalysis.CpuOptimizability,
                objectAnalysis.MaterializationScore,
                objectAnalysis.MaterializationOptimizability,
                objectAnalysis.DirectReferenceCount,
                objectAnalysis.IndirectReferenceCount,
                objectAnalysis.TotalExecutionCount,
                objectAnalysis.MaximumExecutionCount,
                objectAnalysis.RecommendationCount,
                objectAnalysis.RecommendationNodes,
                objectAnalysis.ReferencedMeasures,
                objectAnalysis.SyntaxTokens,
                objectAnalysis.SyntaxTree);
        }
    }
}
