/*
 * Describes a half-open character range, Start inclusive and End exclusive; the constructor
 * rejects negative start or length, so End and Contains work on non-negative values.
 */
namespace WelriTia.SemanticBridge.Platforms.Databricks.MetricView.Extensions;

internal readonly record struct ColumnReferenceSpan
{
    public int Start { get; }

    public int Length { get; }

    public int End => Start + Length;

    public bool Contains(int position)
    {
        // A span with Start 3 and Length 2 contains 3 and 4 but not 5; a zero-length span contains
        // no position.
        return position >= Start && position < End;
    }

    public ColumnReferenceSpan(int start, int length)
    {
        if (start < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(start), start, Strings.ColumnReferenceSpan_ColumnReferenceSpan_Start_position_must_be_non_negative);
        }

        if (length < 0)
        {
            throw new ArgumentOutOfRangeException(nameof(length), length, Strings.ColumnReferenceSpan_ColumnReferenceSpan_Length_must_be_non_negative);
        }

        this.Start = start;
        this.Length = length;
    }
}
