/*
 * Optional paging request: a row limit and a continuation token from a previous page.
 */
namespace Dax.Optimizer.Client.Core;


public class PageFilter
{
    public PageFilter(int? maxRows = null, string? continuationToken = null)
    {
        MaxRows = maxRows;
        ContinuationToken = continuationToken;
    }

    public int? MaxRows { get; set; }

    public string? ContinuationToken { get; set; }

    /// <summary>
    /// A null filter yields (null, null), the same as a filter with neither value set.
    /// </summary>
    internal static (int? MaxRows, string? ContinuationToken) GetFilterOrDefault(PageFilter? pageFilter)
        => (pageFilter?.MaxRows, pageFilter?.ContinuationToken);
}
