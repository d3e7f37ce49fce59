using Newtonsoft.Json;

namespace Dax.Optimizer.Contracts.Syntax
{
    /// <summary>
    /// Represents a reference to a variable.
    /// </summary>
    public class SyntaxVariableRefNode : SyntaxNode
    {
        /// <summary>
        /// Called when serializing an instance of type <see cref="SyntaxVariableRefNode" />.
        /// </summary>
        [JsonConstructor]
        public SyntaxVariableRefNode()
        {
        }

        /// <summary>The name of the variable.</summary>
        [JsonProperty("name", Order = 10)]
        public string? Name { get; set; }

        /// <summary>
        /// Same preconditions as a table reference, but only a TABLE_OR_VARIABLE token is accepted.
        /// A plain TABLE token keeps its text and Name stays masked.
        /// </summary>
        internal override void Deobfuscate(DeobfuscationContext context)
        {
            if (Name is not null && context.Dictionary.TryGetValue(Name, out string? value)
                && IsLeaf && IsSingle)
            {
                var token = Tokens.Single();

                // Ignore otherwise internal variable names
                if (token.Type == SyntaxTokenType.TABLE_OR_VARIABLE)
                {
                    context.Update(token, Name, value);
                    Name = value;
                }
            }
        }
    }
}
