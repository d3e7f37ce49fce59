/*
 * Carries an identifier to resolve and the result a handler sets.
 */
namespace M.Analyzer;

public class ResolveIdentifierEventArgs
{
    public string Identifier { get; }
    public MResult? Result { get; set; }

    public ResolveIdentifierEventArgs(string identifier) => Identifier = identifier;
}
