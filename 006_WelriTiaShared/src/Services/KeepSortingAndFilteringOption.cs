/*
 * Keeps sorting and filtering never, when the query is unchanged, or always.
 */
namespace WelriTia.Shared.Services
{
    public enum KeepSortingAndFilteringOption
    {
        Never,
        WhenQueryUnchanged,
        Always
    }
}
