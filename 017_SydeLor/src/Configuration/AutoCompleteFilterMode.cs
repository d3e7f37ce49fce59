/*
 * Autocomplete filter modes; ExactMatch is an alias with ExactOnly's value.
 */
namespace SydeLor.Configuration;

public enum AutoCompleteFilterMode
{
    ExactOnly,
    ExactAndFirstLetter,
    ExactAndIncrementalLetter,
    ExactMatch = ExactOnly,
}
