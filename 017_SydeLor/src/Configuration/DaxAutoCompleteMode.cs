/*
 * Autocomplete trigger modes; DaxCodeAssistSettings defaults to AfterWhitespaceOnly, not
 * Immediate.
 */
namespace SydeLor.Configuration;

public enum DaxAutoCompleteMode
{
    Immediate,
    AfterWhitespaceOnly,
    AfterLetterOnly,
}
