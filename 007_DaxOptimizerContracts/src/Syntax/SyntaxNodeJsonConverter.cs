/*
 * Turns a JSON object into the SyntaxNode subclass picked by its integer "type" property, and
 * supports only reading. The object is buffered as a JObject, and CreateNode picks the instance
 * from "type". The serializer then populates that instance from a fresh reader over the JObject,
 * which CreateReader configures. A missing, non-integer or unmatched type yields a plain
 * SyntaxNode.
 */
using System;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dax.Optimizer.Contracts.Syntax
{
    internal class SyntaxNodeJsonConverter : JsonConverter<SyntaxNode>
    {

        public override bool CanRead { get { return true; } }
        public override bool CanWrite { get { return false; } }

        public override SyntaxNode? ReadJson(JsonReader reader, Type objectType, SyntaxNode? existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Reading the whole object first makes "type" available regardless of property order.
            JObject jObject = JObject.Load(reader);
            // The incoming reader is past this object, so a new reader over the buffered JObject
            // is used, with the caller's settings copied.
            using (JsonReader jsonReader = CreateReader(jObject, reader))
            {
                SyntaxNode syntaxNode = CreateNode(jObject);
                // Filling the pre-built instance with Populate avoids routing the root object back
                // through this converter.
                serializer.Populate(jsonReader, syntaxNode);
                return syntaxNode;
            }
        }

        public override void WriteJson(JsonWriter writer, SyntaxNode? value, JsonSerializer serializer)
        {
            // CanWrite is false, so the serializer uses default writing and does not call this.
            throw new NotSupportedException();
        }

        ///////////////////////////////////////////////////////////////////////

        private static SyntaxNode CreateNode(JObject jObject)
        {
            SyntaxNodeType syntaxNodeType = SyntaxNodeType.Unknown;
            // Only an Integer token counts: "type": "5" or "type": null leaves the type as
            // Unknown.
            if (jObject.TryGetValue("type", out JToken jToken)
                && jToken.Type == JTokenType.Integer)
            {
                int? temp = jToken.Value<int?>();
                if (temp.HasValue)
                {
                    syntaxNodeType = (SyntaxNodeType)temp.Value;
                }
            }

            // Unknown, and any SyntaxNodeType value without its own arm here, produce the base
            // SyntaxNode.
            return syntaxNodeType switch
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

        private static JsonReader CreateReader(JToken jToken, JsonReader reader)
        {
            // Without copying these settings, the token reader would use its own defaults for
            // dates, floats, culture and nesting depth.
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
