/*
 * Binds a name to an M result and answers lookups after stripping #"..." quoting from both names.
 */
namespace M.Analyzer;

public class MVariable
{
    public MVariable(string name, MResult result)
    {
        Name = name;
        Result = result;
    }

    public string Name { get; init; }
    public MResult Result { get; init; }

    /// <summary>
    /// For example #"My Var" matches a variable named My Var; the comparison is ordinal and
    /// case-sensitive, and a mismatch returns null.
    /// </summary>
    public MResult? GetResult(string name)
    {
        string left = StripHashQuote(name);
        string right = StripHashQuote(Name);
        if (left != right)
        {
            return null;
        }

        return Result;
    }

    private static string StripHashQuote(string name)
    {
        // Removes only the outer #" and ", leaving any doubled quotes inside as they are.
        if (name.StartsWith("#\"") && name.EndsWith('"'))
        {
            return name[2..^1];
        }

        return name;
    }
}
