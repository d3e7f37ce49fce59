/*
 * Adjusts Newtonsoft.Json contracts so that three array properties are written only when they have
 * items: SyntaxNode "children", ExpressionNode "recommendations" and Recommendation
 * "relatedNodes". An empty array drops its key from the output, and every other property keeps the
 * default behavior.
 */
using Dax.Optimizer.Contracts.Syntax;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Dax.Optimizer.Contracts.Serialization;

internal sealed class ModelAnalysisContractResolver : DefaultContractResolver
{
    protected override JsonProperty CreateProperty(System.Reflection.MemberInfo member, MemberSerialization memberSerialization)
    {
        var property = base.CreateProperty(member, memberSerialization);

        // Matching requires both the declaring type and the JSON name, so a property named
        // "children" on some other type is left alone.
        if (property.DeclaringType == typeof(SyntaxNode) && property.PropertyName == SyntaxNode.ChildrenPropertyName)
        {
            property.ShouldSerialize = ShouldSerializeSyntaxNodeChildren;
        }
        else if (property.DeclaringType == typeof(ExpressionNode) && property.PropertyName == "recommendations")
        {
            property.ShouldSerialize = ShouldSerializeExpressionNodeRecommendations;
        }
        else if (property.DeclaringType == typeof(Recommendation) && property.PropertyName == "relatedNodes")
        {
            property.ShouldSerialize = ShouldSerializeRecommendationRelatedNodes;
        }

        return property;
    }

    private static bool ShouldSerializeSyntaxNodeChildren(object instance)
    {
        // Children defaults to an empty array, so a leaf node is written with no "children" key at
        // all.
        return ((SyntaxNode)instance).Children.Length > 0;
    }

    private static bool ShouldSerializeExpressionNodeRecommendations(object instance)
    {
        return ((ExpressionNode)instance).Recommendations.Length > 0;
    }

    private static bool ShouldSerializeRecommendationRelatedNodes(object instance)
    {
        return ((Recommendation)instance).RelatedNodes.Length > 0;
    }
}
