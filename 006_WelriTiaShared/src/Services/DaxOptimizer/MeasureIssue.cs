namespace WelriTia.Shared.Services.DaxOptimizer;

using WelriTia.Shared.ViewModels.DaxOptimizer;

/// <summary>
/// Specifies the optimization type of the measure issue.
/// </summary>
/// <param name="Rule">The ID for the problem or optimization that the recommendation represents.</param>
/// <param name="Impact">The impact in ms that the fix will have - can be a base type for problems that has not a direct solution.</param>
/// <param name="Fixed">Whether the issue has been fixed during this session.</param>
/// <param name="Ignored">Whether the issue is ignored by the user.</param>
/// <param name="Index">The index of the issue in the object level analysis.</param>
/// <param name="From">The starting character of the recommendation.</param>
/// <param name="To">The ending char position of the recommendation.</param>
/// <param name="Recommendation">The identifier of the recommendation.</param>
internal record MeasureIssue(
    Rule Rule,
    double Impact,
    bool Fixed,
    bool Ignored,
    int Index,
    int From,
    int To,
    RecommendationIdentifier Recommendation)
{
    /// <summary>
    /// Gets the name of the class of the recommendation.
    /// </summary>
    public string Name => Rule?.Title ?? "(Unknown)";

    /// <summary>
    /// Gets or sets whether the issue has been fixed during this session.
    /// </summary>
    public bool Fixed { get; set; } = Fixed;

    /// <summary>
    /// Gets or sets whether the issue is ignored by the user.
    /// </summary>
    public bool Ignored { get; set; } = Ignored;
}
