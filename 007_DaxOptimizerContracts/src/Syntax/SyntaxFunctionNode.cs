using Newtonsoft.Json;

namespace Dax.Optimizer.Contracts.Syntax
{
    /// <summary>
    /// Represents a function call, such as SUM, FILTER, or MERGECOLUMNS.
    /// </summary>
    public class SyntaxFunctionNode : SyntaxNode
    {
        /// <summary>
        /// Called when serializing an instance of type <see cref="SyntaxFunctionNode" />.
        /// </summary>
        [JsonConstructor]
        public SyntaxFunctionNode()
        {
        }

        /// <summary>The name of the function.</summary>
        [JsonProperty("name", Order = 10)]
        public string? Name { get; set; }
    }
}
