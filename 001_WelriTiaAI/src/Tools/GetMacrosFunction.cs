/*
 * Exposes a parameterless tool that renders the whole macro library as markdown. InvokeCoreAsync
 * first checks that a macro provider exists, then asks the consent service for macro-read consent,
 * then fetches the macros, sorts them by name and appends one FormatMacro section per macro.
 * Output is capped at AIFunctionArgumentExtensions.MaxResultChars. The macro that crosses the cap
 * is rolled back, and the remaining macros are listed only by name and ID.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.AI;
using WelriTia.AI.Mcp;
using WelriTia.Shared.Contracts.AI;

namespace WelriTia.AI.Tools
{
    /// <summary>
    /// Retrieves all macros from the user's macro library. Delegates to the <see cref="IMacroProvider"/>
    /// abstraction, so it works identically for the in-app agent and the MCP server. Gated by macros consent.
    /// </summary>
    [Localizable(false)]
    internal sealed class GetMacrosFunction : TabularToolFunction
    {
        private readonly IMacroProvider _macroProvider;
        private readonly IAIConsentService _consentService;

        public override string Name => "get_macros";
        public override bool ExposeOverMcp => true;
        public override IReadOnlyList<McpToolRequirement> Requirements => new[]
        {
            McpToolRequirement.MacrosRead,
        };

        public override string Description =>
            "Retrieves all macros from the user's macro library: names, ids, descriptions, valid contexts " +
            "and C# code.";

        /// <summary>
        /// Empty object schema: the tool takes no arguments, and JsonSchema returns this one parsed
        /// element on every call.
        /// </summary>
        private static readonly JsonElement _schema = JsonDocument.Parse(@"{
  ""type"": ""object"",
  ""properties"": {},
  ""required"": []
}").RootElement;

        public override JsonElement JsonSchema => _schema;
        public override JsonElement? ReturnJsonSchema => null;

        public GetMacrosFunction(IMacroProvider macroProvider, IAIConsentService consentService)
        {
            _macroProvider = macroProvider;
            _consentService = consentService;
        }

        protected override async ValueTask<object> InvokeCoreAsync(AIFunctionArguments arguments, CancellationToken cancellationToken)
        {
            if (_macroProvider == null)
                return ToolResult.Error("Error: Macro service is not available.");

            if (_consentService != null)
            {
                // Asks for MacroRead consent; on denial the tool returns the denial result, naming
                // the action, instead of any macro data.
                var consent = await _consentService.CheckOrRequestConsentAsync(Shared.Services.AI.ConsentType.MacroRead, null, cancellationToken);
                if (!consent.Granted)
                    return ConsentDenialResult.For(consent, "Reading the macro library", "Macro access was denied because consent was not granted.");
            }

            var macros = _macroProvider.GetMacros();
            if (macros.Count == 0)
                return ToolResult.Success("No macros found in the user's macro library.");

            var sb = new StringBuilder();
            sb.AppendLine($"# Macros ({macros.Count})");

            // Sorting fixes the output order, and the omitted list below relies on that same
            // order.
            var sortedMacros = macros.OrderBy(m => m.Name).ToList();

            // Counts macros fully written; it is also the index of the first macro to list as
            // omitted once the cap is hit.
            int emitted = 0;
            foreach (var macro in sortedMacros)
            {
                int beforeMacro = sb.Length;
                sb.AppendLine();
                FormatMacro(sb, macro);

                // The emitted > 0 test lets the first macro through even when it alone exceeds the
                // cap, so some macro text is always returned. Example: with 10 macros where the
                // 4th pushes the length over the cap, emitted is 3, the 4th is cut back off and 7
                // are reported as omitted.
                if (sb.Length > AIFunctionArgumentExtensions.MaxResultChars && emitted > 0)
                {
                    // Resetting to the recorded length removes both the blank separator line and
                    // the section of the macro that overflowed.
                    sb.Length = beforeMacro;
                    var remaining = string.Join(", ", sortedMacros.Skip(emitted).Select(m => $"'{m.Name}' (ID: {m.Id})"));
                    sb.AppendLine();
                    sb.AppendLine($"\n=== OUTPUT TRUNCATED ({sortedMacros.Count - emitted} macros omitted) ===");
                    sb.AppendLine($"Remaining macros: {remaining}");
                    break;
                }
                emitted++;
            }

            return ToolResult.Success(sb.ToString());
        }

        private static void FormatMacro(System.Text.StringBuilder sb, Shared.Scripting.MacroJson macro)
        {
            sb.AppendLine($"## {macro.Name} (ID: {macro.Id})");

            if (!string.IsNullOrWhiteSpace(macro.Tooltip))
            {
                sb.AppendLine($"**Description**: {macro.Tooltip}");
            }

            sb.AppendLine($"**Valid Contexts**: {macro.ValidContexts}");

            // The enabled condition is shown only when it is non-blank and not exactly the
            // lowercase string true, so a value such as TRUE is still printed.
            if (!string.IsNullOrWhiteSpace(macro.Enabled) && macro.Enabled != "true")
            {
                sb.AppendLine($"**Enabled Condition**: `{macro.Enabled}`");
            }

            sb.AppendLine();
            sb.AppendLine("```csharp");
            sb.AppendLine(macro.Execute);
            sb.AppendLine("```");
        }
    }
}
