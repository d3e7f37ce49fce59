/*
 * Turns a JSON object into the ExpressionNode subclass picked by its integer "type" property, and
 * supports only reading. ReadJson first buffers the whole object as a JObject. CreateNode then
 * inspects "type" to choose the concrete instance. Finally the serializer fills that instance
 * through a second reader over the same JObject, which CreateReader configures. If "type" is
 * missing, is not an integer, or has no matching arm, the result is a plain ExpressionNode.
 */
using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


using Dax.Optimizer.Contracts.Syntax;

namespace Dax.Optimizer.Contracts
{
    internal class ExpressionNodeJsonConverter : JsonConverter<ExpressionNode>
    {
        public override bool CanRead { get { return true; } }
        /// <summary>
        /// With CanWrite false the serializer does not call WriteJson and writes ExpressionNode
        /// values with its default behaviour.
        /// </summary>
        public override bool CanWrite { get { return false; } }

        public override ExpressionNode? ReadJson(JsonReader reader, Type objectType, ExpressionNode? existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Buffering the object lets "type" be read wherever it sits among the properties,
            // before any instance exists.
            JObject jObject = JObject.Load(reader);
            // The original reader has already moved past this object, so the buffered JObject is
            // read again through a reader carrying the same settings.
            using (JsonReader jsonReader = CreateReader(jObject, reader))
            {
                ExpressionNode expressionNode = CreateNode(jObject);
                // Populate fills the already chosen instance in place, so the converter is not
                // asked again to create the root object.
                serializer.Populate(jsonReader, expressionNode);
                return expressionNode;
            }
        }

        public override void WriteJson(JsonWriter writer, ExpressionNode? value, JsonSerializer serializer)
        {
            // Not reached through the serializer, because CanWrite is false.
            throw new NotSupportedException();
        }

        ///////////////////////////////////////////////////////////////////////

        private static ExpressionNode CreateNode(JObject jObject)
        {
            ExpressionNodeType expressionNodeType = ExpressionNodeType.Unknown;
            // A string such as {"type": "3"} or a float such as 3.0 fails the Integer check, so
            // the type stays Unknown.
            if (jObject.TryGetValue("type", out JToken jToken)
                && jToken.Type == JTokenType.Integer)
            {
                int? temp = jToken.Value<int?>();
                if (temp.HasValue)
                {
                    // The cast accepts any integer, including one with no named enum member; such
                    // values fall to the default arm below.
                    expressionNodeType = (ExpressionNodeType)temp.Value;
                }
            }

            return expressionNodeType switch
            {
                ExpressionNodeType.BinaryNode => new ExpressionBinaryNode(),
                ExpressionNodeType.ColumnRefNode => new ExpressionColumnRefNode(),
                ExpressionNodeType.FunctionNode => new ExpressionFunctionNode(),
                ExpressionNodeType.MeasureRefNode => new ExpressionMeasureRefNode(),
                ExpressionNodeType.TableRefNode => new ExpressionTableRefNode(),
                ExpressionNodeType.VariableDeclarationNode => new ExpressionVariableDeclarationNode(),
                ExpressionNodeType.VariableRefNode => new ExpressionVariableRefNode(),
                _ => new ExpressionNode(),
            };
        }

        /// <summary>
        /// A reader made from a token does not inherit the caller's settings, so culture, date and
        /// float parsing, and MaxDepth are copied to keep values parsed as the caller configured.
        /// </summary>
        private static JsonReader CreateReader(JToken jToken, JsonReader reader)
        {
            JsonReader jsonReader = jToken.CreateReader();
            jsonReader.Culture = reader.Culture;
            jsonReader.CloseInput = reader.CloseInput;
            jsonReader.SupportMultipleContent = reader.SupportMultipleContent;
            jsonReader.DateTimeZoneHandling = reader.DateTimeZoneHandling;
            jsonReader.FloatParseHandling = reader.FloatParseHandling;
            jsonReader.DateFormatString = reader.DateFormatString;
            jsonReader.DateParseHandling = reader.DateParseHandling;
            jsonReader.MaxDepth = reader.MaxDepth;
            return jsonReader;
        }
    }
}
