/*
 * Describes one M function parameter; the name "_" marks it as a discard.
 */
namespace M.Analyzer;

public class MFunctionParameter
{
    public string? Name { get; set; }
    public bool Optional { get; set; }
    public MType? Type { get; set; }
    public bool IsDiscard => Name == "_";
}
