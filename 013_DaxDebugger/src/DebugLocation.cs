/*
 * A range From to To within one DebugDocument, compared by value.
 */
namespace Dax.Debugger
{
    readonly record struct DebugLocation(DebugDocument Document, int From, int To);
}
