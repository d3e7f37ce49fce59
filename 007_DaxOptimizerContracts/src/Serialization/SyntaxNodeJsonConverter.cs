/*
 * Turns JSON into the right SyntaxNode subclass. It loads the object, reads its integer "type",
 * creates the matching node and populates it from a reader over the loaded object. Only six node
 * types have their own subclass. Binary, unary, literal, keyword and the other remaining types are
 * all read as a plain SyntaxNode with only the base properties.
 */
using Dax.Optimizer.Contracts.Syntax;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dax.Optimizer.Contracts.Serialization;

internal sealed class SyntaxNodeJsonConverter : JsonConverter<SyntaxNode>
{
    public override bool CanRead => true;

    public override bool CanWrite => false;

    public override SyntaxNode ReadJson(JsonReader reader, Type objectType, SyntaxNode? existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        var jObject = JObject.Load(reader);

        using var jTokenReader = CreateReader(jObject, reader);
        var node = CreateNode(jObject);

        // Populate fills the node that already exists rather than resolving its type again, so
        // this converter is not re-entered for the node itself. Each element of "children" is
        // still a SyntaxNode, so it goes through ReadJson in turn.
        serializer.Populate(jTokenReader, node);

        return node;
    }

    public override void WriteJson(JsonWriter writer, SyntaxNode? value, JsonSerializer serializer)
    {
        throw new NotSupportedException();
    }

    private static SyntaxNode CreateNode(JObject jObject)
    {
        // Stays Unknown when "type" is absent, null or not an integer. A value that matches no
        // case, such as LiteralNode or an undefined number, produces the base SyntaxNode.
        var nodeType = SyntaxNodeType.Unknown;

        if (jObject.TryGetValue(SyntaxNode.TypePropertyName, out var jToken) &&
            jToken.Type == JTokenType.Integer)
        {
            var nodeTypeValue = jToken.Value<int?>();
            if (nodeTypeValue is not null)
            {
                nodeType = (SyntaxNodeType)nodeTypeValue.Value;
            }
        }

        return nodeType switch
        {
            SyntaxNodeType.VariableDeclarationNode => new SyntaxVariableDeclarationNode(),
            SyntaxNodeType.VariableRefNode => new SyntaxVariableRefNode(),
            SyntaxNodeType.FunctionNode => new SyntaxFunctionNode(),
            SyntaxNodeType.MeasureRefNode => new SyntaxMeasureRefNode(),
            SyntaxNodeType.ColumnRefNode => new SyntaxColumnRefNode(),
            SyntaxNodeType.TableRefNode => new SyntaxTableRefNode(),
            _ => new SyntaxNode(),
        };
    }

    /// <summary>
    /// Carries the outer reader's parsing settings over to the nested reader, so limits such as
    /// MaxDepth still hold while the buffered object is read.
    /// </summary>
    private static JsonReader CreateReader(JToken jToken, JsonReader reader)
    {
        // Copied from GetTokenReader for 'SupportMultipleContent' - otherwise it's not possible to create nested reader
        var jTokenReader = jToken.CreateReader();
        jTokenReader.Culture = reader.Culture;
        jTokenReader.CloseInput = reader.CloseInput;
        jTokenReader.SupportMultipleContent = reader.SupportMultipleContent;
        jTokenReader.DateTimeZoneHandling = reader.DateTimeZoneHandling;
        jTokenReader.FloatParseHandling = reader.FloatParseHandling;
        jTokenReader.DateFormatString = reader.DateFormatString;
        jTokenReader.DateParseHandling = reader.DateParseHandling;
        jTokenReader.MaxDepth = reader.MaxDepth;
        return jTokenReader;
    }
}
