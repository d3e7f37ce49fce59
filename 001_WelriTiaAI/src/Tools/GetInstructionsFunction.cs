/*
 * Exposes the bundle's conditional skills to the model as a tool that returns one skill's text by
 * id. The constructor fixes a JSON schema whose id enum lists each conditional skill id, and the
 * schema is not rebuilt if the bundle changes later. Invocation looks the id up in the bundle and
 * returns its content as a success, or an error result naming the valid ids.
 */
using System.ComponentModel;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.AI;
using WelriTia.AI.Skills;

namespace WelriTia.AI.Tools
{
    /// <summary>Loads the body of a Custom Instruction, by id from the system prompt's index.</summary>
    [Localizable(false)]
    sealed class GetInstructionsFunction : TabularToolFunction
    {
        public const string ToolName = "get_instructions";
        readonly SkillsBundle _skills;
        readonly JsonElement _schema;

        public GetInstructionsFunction(SkillsBundle skills)
        {
            _skills = skills;
            // Each id is JSON-serialized so quotes and escapes stay valid inside the array, e.g.
            // ids a and b give "a", "b".
            var idEnum = string.Join(", ", skills.ConditionalSkills.Select(s => JsonSerializer.Serialize(s.Id)));
            _schema = JsonDocument.Parse(@"{
  ""type"": ""object"",
  ""properties"": {
    ""id"": { ""type"": ""string"", ""enum"": [" + idEnum + @"], ""description"": ""Instruction id from the index in the system prompt"" }
  },
  ""required"": [""id""]
}").RootElement;
        }

        public override string Name => ToolName;
        public override string Description =>
            "Loads the full text of a Custom Instruction listed in the system prompt. Call it before working in an instruction's area; the content stays available for the rest of the conversation.";
        public override JsonElement JsonSchema => _schema;
        public override JsonElement? ReturnJsonSchema => null;

        protected override ValueTask<object> InvokeCoreAsync(AIFunctionArguments arguments, CancellationToken cancellationToken)
        {
            // A missing argument or null value leaves id null, so the lookup is skipped.
            string id = arguments.TryGetValue("id", out object v) ? v?.ToString() : null;
            var skill = string.IsNullOrWhiteSpace(id) ? null : _skills.GetById(id);
            // A skill flagged AlwaysInject is reported as unknown, the same as a failed lookup.
            if (skill == null || skill.AlwaysInject)
            {
                var valid = string.Join(", ", _skills.ConditionalSkills.Select(s => s.Id));
                return ValueTask.FromResult((object)ToolResult.Error($"Unknown instruction id '{id}'. Valid ids: {valid}"));
            }
            return ValueTask.FromResult((object)ToolResult.Success(skill.Content));
        }
    }
}
