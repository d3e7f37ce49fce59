using Dax.Vpax.Obfuscator.Common;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace Dax.Optimizer.Contracts
{
    [DebuggerDisplay("{Category,nq}.{Level,nq}")]
    public sealed class Message
    {
        [JsonConstructor]
        public Message(MessageCategory category, MessageLevel level, string text, ObjectType? objectType = null, string objectName = null, string tableName = null)
        {
            Category = category;
            Level = level;
            // Text is required; the optional values may stay null and are then skipped by the
            // lookups.
            Text = text ?? throw new ArgumentNullException(nameof(text));
            ObjectType = objectType;
            ObjectName = objectName;
            TableName = tableName;
        }

        [JsonProperty("category")]
        public MessageCategory Category { get; }

        [JsonProperty("level")]
        public MessageLevel Level { get; }

        [JsonProperty("text")]
        public string Text { get; private set; }

        [JsonProperty("objectType")]
        public ObjectType? ObjectType { get; }

        [JsonProperty("objectName")]
        public string ObjectName { get; private set; }

        [JsonProperty("tableName")]
        public string TableName { get; private set; }

        /// <summary>
        /// ObjectName and TableName are looked up whole, while the text is scanned with a regular
        /// expression.
        /// </summary>
        internal void Deobfuscate(ObfuscationDictionary dictionary)
        {
            if (ObjectName != null && dictionary.TryGetValue(ObjectName, out string deobfuscated))
            {
                ObjectName = deobfuscated;
            }

            if (TableName != null && dictionary.TryGetValue(TableName, out deobfuscated))
            {
                TableName = deobfuscated;
            }

            // Matches [name] or 'name' with at least one character and no inner closing delimiter,
            // and looks up only the part inside. For "Column [AB] in 'CD'" with AB mapped to
            // Amount and no entry for CD, the result is "Column [Amount] in 'CD'".
            Text = Regex.Replace(
                Text,
                @"\[([^\]]+)\]|'([^']+)'",
                match =>
                {
                    // Group 1 succeeds for the bracket form; otherwise group 2 holds the quoted
                    // name.
                    string txt = match.Groups[1].Success ? match.Groups[1].Value : match.Groups[2].Value;
                    if (dictionary.TryGetValue(txt, out string deobfuscated))
                    {
                        return match.Value.Replace(txt, deobfuscated);
                    }

                    return match.Value;
                }
            );
        }
    }
}
