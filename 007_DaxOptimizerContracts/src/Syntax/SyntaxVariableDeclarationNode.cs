using Newtonsoft.Json;

namespace Dax.Optimizer.Contracts.Syntax
{
    /// <summary>
    /// Represents the declaration of a variable.
    /// </summary>
    public class SyntaxVariableDeclarationNode : SyntaxNode
    {
        /// <summary>
        /// Called when serializing an instance of type <see cref="SyntaxVariableDeclarationNode" />.
        /// </summary>
        [JsonConstructor]
        public SyntaxVariableDeclarationNode()
        {
        }

        /// <summary>The name of the variable.</summary>
        [JsonProperty("name", Order = 10)]
        public string? Name { get; set; }

        /// <summary>
        /// Needs a declaration with children. The first TABLE_OR_VARIABLE token in its range is
        /// taken as the variable name. If no such token exists, neither the token nor Name changes.
        /// </summary>
        internal override void Deobfuscate(DeobfuscationContext context)
        {
            if (Name is not null && context.Dictionary.TryGetValue(Name, out string? value)
                && !IsLeaf)
            {
                var token = Tokens.FirstOrDefault(t => t.Type == SyntaxTokenType.TABLE_OR_VARIABLE);
                if (token is not null)
                {
                    context.Update(token, Name, value);
                    Name = value;
                }
            }
        }
    }
}
