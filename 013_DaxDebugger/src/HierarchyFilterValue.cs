/*
 * A value in a hierarchy filter tree together with its child values; a leaf has an empty children
 * array.
 */
using System.Collections.Immutable;

namespace Dax.Debugger;

internal record HierarchyFilterValue(object Value, ImmutableArray<HierarchyFilterValue> Children)
{
    public HierarchyFilterValue(object value) : this(value, ImmutableArray<HierarchyFilterValue>.Empty)
    {
    }
}
