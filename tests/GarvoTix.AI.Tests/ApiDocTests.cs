using Microsoft.Extensions.AI;
using WelriTia.AI.Tools;
using Xunit;

namespace GarvoTix.AI.Tests;

public class ApiDocTests
{
    /// <summary>
    /// lookup_api_documentation over the scripting API as the tool loads it: a type with its own,
    /// inherited and extension members, a member found on a base type, one found as an extension
    /// method, and a near miss answered with suggestions.
    /// </summary>
    [Fact]
    public async Task Lookup_answers_types_members_and_near_misses()
    {
        var lookup = new LookupApiDocumentationFunction();
        async Task<ToolOutcome> Ask(string type, string member = null) => (ToolOutcome)await lookup.InvokeAsync(
            new AIFunctionArguments { ["type_name"] = type, ["member_name"] = member });

        var table = await Ask("table");
        Assert.False(table.IsError);
        Assert.Contains("## Table", table.Message);
        Assert.Contains("- `Measures`:", table.Message);
        Assert.Contains("- `Name`: (no description) *(from TabularNamedObject)*", table.Message);
        Assert.Contains("- `GetChildrenRecursive(bool includeSelf)`", table.Message);

        Assert.Contains("Type: Property (inherited from TabularNamedObject)", (await Ask("Table", "name")).Message);
        Assert.Contains("Type: Extension method (from TabularObjectRecursionExtension)", (await Ask("Table", "GetChildrenRecursive")).Message);
        var miss = await Ask("Tabl");
        Assert.True(miss.IsError);
        Assert.Contains("Did you mean: Table,", miss.Message);
    }
}
