using Newtonsoft.Json;

namespace Dax.Optimizer.Contracts.Syntax
{
    /// <summary>
    /// Represents a reference to a table defined in the model or a variable.
    /// </summary>
    public class SyntaxTableRefNode : SyntaxNode
    {
        /// <summary>
        /// Called when serializing an instance of type <see cref="SyntaxTableRefNode" />.
        /// </summary>
        [JsonConstructor]
        public SyntaxTableRefNode()
        {
        }

        /// <summary>The name of the referenced table or variable.</summary>
        [JsonProperty("name", Order = 10)]
        public string? Name { get; set; }

        /// <summary>
        /// Applies only to a single-token leaf whose name is in the dictionary. IsSingle guarantees
        /// that Tokens.Single() finds exactly one token.
        /// </summary>
        internal override void Deobfuscate(DeobfuscationContext context)
        {
            if (Name is not null && context.Dictionary.TryGetValue(Name, out string? value)
                && IsLeaf && IsSingle)
            {
                var token = Tokens.Single();

                // Ignore otherwise internal variable names
                if (token.Type == SyntaxTokenType.TABLE || token.Type == SyntaxTokenType.TABLE_OR_VARIABLE)
                {
                    // Tokens of any other type keep their text, and Name stays masked.
                    context.UpdateTable(token, Name, value);
                    Name = value;
                }
            }
        }
    }
}
