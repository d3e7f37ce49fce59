namespace WelriTia.Shared.Services.DaxOptimizer;

/// <summary>
/// Specifies a range of characters from the measure expression.
/// </summary>
internal struct CharRange
{
    /// <summary>
    /// Initializes a new instance of the <see cref="CharRange" /> struct.
    /// </summary>
    /// <param name="from">The starting char position.</param>
    /// <param name="to">The ending char position.</param>
    public CharRange(int from, int to)
    {
        // Both positions are stored as given. Nothing checks that from does not exceed to, or that
        // either lies inside the expression.
        From = from;
        To = to;
    }

    /// <summary>
    /// Gets the starting char position.
    /// </summary>
    public int From { get; }

    /// <summary>
    /// Gets the ending char position.
    /// </summary>
    public int To { get; }
}
