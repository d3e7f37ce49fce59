/*
 * Line or block comment styles; the longer names alias the same two values.
 */
namespace SydeLor.Features.Formatting;

public enum CommentStyle
{
    Line,
    Block,
    LineComment = Line,
    BlockComment = Block,
}
