/*
 * Reads polymorphic ExpressionNode JSON with Newtonsoft.Json. The whole object is first buffered
 * into a JObject so its integer "type" property can pick the concrete subclass. The serializer
 * then fills that instance from a second reader over the buffered object. WriteJson throws and
 * CanWrite is false, so this converter only reads.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dax.Optimizer.Contracts.Serialization;

internal sealed class ExpressionNodeJsonConverter : JsonConverter<ExpressionNode>
{
    public override bool CanRead => true;

    public override bool CanWrite => false;

    public override ExpressionNode ReadJson(JsonReader reader, Type objectType, ExpressionNode? existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        // Buffering the object is what lets CreateNode look at "type" before any instance exists;
        // after this, the incoming reader has moved past the object.
        var jObject = JObject.Load(reader);

        using var jTokenReader = CreateReader(jObject, reader);
        var node = CreateNode(jObject);

        // Populate has to read from the buffered copy because the original reader is already past
        // this object. Populate assigns members onto the existing subclass instance, including
        // "type" itself.
        serializer.Populate(jTokenReader, node);

        return node;
    }

    public override void WriteJson(JsonWriter writer, ExpressionNode? value, JsonSerializer serializer)
    {
        throw new NotSupportedException();
    }

    private static ExpressionNode CreateNode(JObject jObject)
    {
        // A missing, null or non-integer "type" leaves Unknown and yields a plain ExpressionNode.
        // For example, "type": "BinaryNode" written as a string falls through to the default arm,
        // and so does an integer such as 99 that matches no listed member.
        var nodeType = ExpressionNodeType.Unknown;

        if (jObject.TryGetValue(ExpressionNode.TypePropertyName, out var jToken) &&
            jToken.Type == JTokenType.Integer)
        {
            var nodeTypeValue = jToken.Value<int?>();
            if (nodeTypeValue is not null)
            {
                nodeType = (ExpressionNodeType)nodeTypeValue.Value;
            }
        }

        return nodeType switch
        {
            ExpressionNodeType.BinaryNode => (ExpressionNode)new ExpressionBinaryNode(),
            ExpressionNodeType.ColumnRefNode => (ExpressionNode)new ExpressionColumnRefNode(),
            ExpressionNodeType.FunctionNode => (ExpressionNode)new ExpressionFunctionNode(),
            ExpressionNodeType.MeasureRefNode => (ExpressionNode)new ExpressionMeasureRefNode(),
            ExpressionNodeType.TableRefNode => (ExpressionNode)new ExpressionTableRefNode(),
            ExpressionNodeType.VariableDeclarationNode => (ExpressionNode)new ExpressionVariableDeclarationNode(),
            ExpressionNodeType.VariableRefNode => (ExpressionNode)new ExpressionVariableRefNode(),
            _ => (ExpressionNode)new ExpressionNode(),
        };
    }

    /// <summary>
    /// Copies the outer reader's settings onto the nested reader so the buffered object is parsed
    /// the same way, for example with the same MaxDepth, culture and date and float handling.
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
