/*
 * Keeps an ordered stack of evaluation contexts for a debugged DAX expression, with index 0 the
 * innermost entry, and a selected position that raises CurrentIndexChanged when it changes.
 * AssignFromNode rebuilds the stack for a chosen call-tree node: it drops non-persisted entries
 * that do not match that node's path, adds contexts from the node up through its parents, then
 * marks outer filters that inner entries override. Push and Reset change the stack directly, and
 * GetCurrentRowContext merges row contexts from the selected entry outward.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Syntax;
using Dax.Analyzer.Parser;
using WelriTia.Utils;

namespace Dax.Debugger
{
  internal class EvaluationContextStack : IReadOnlyCollection<CallStackItem>
  {
    public BindingList<CallStackItem> Items { get; } = new BindingList<CallStackItem>();

    private readonly IDebugSession session;

    public EvaluationContextStack(IDebugSession session)
    {
      this.session = session;
      Reset();
    }

    public RowContext GetCurrentRowContext()
    {
      RowContext res = null;
      // Starts at the selected entry and stops at the first context transition. The row contexts
      // are reversed so the outermost comes first: it seeds a new iteration, and each inner
      // iterator is appended to it.
      foreach (var rc in Items.SkipWhile((c, i) => i < CurrentIndex).Select(c => c.Context).TakeWhile(c => !(c is ContextTransition)).OfType<RowContext>().Reverse().ToList())
      {
        if (res == null)
          res = RowContext.CreateFor.Iteration(DaxResult.TableFactory.Table(rc.Iterator), rc.TableExpression);
        else
          res.Iterator = res.Iterator.Append(rc.Iterator);
      }
      return res;
    }

    public int Count => Items.Count;

    public CallStackItem this[int index] => Items[index];

    public int GetIndexFromNode(CallTreeNode node) => GetIndexFromNode(node.DaxNode);

    public int GetIndexFromNode(DaxBaseNode node)
    {
      var item = GetFromNode(node);
      return Items.IndexOf(item);
    }

    public CallStackItem GetFromNode(CallTreeNode node) => GetFromNode(node.DaxNode);

    /// <summary>
    /// Walks up from the node through its ancestors to the nearest entry one of them generated. If
    /// none matches, it falls back to the entry with no generating node, or else the last entry.
    /// </summary>
    public CallStackItem GetFromNode(DaxBaseNode node)
    {
      while (node != null)
      {
        var item = Items.FirstOrDefault(i => i.GeneratingNode == node);
        if (item != null) return item;
        node = node.Parent;
      }
      return Items.FirstOrDefault(i => i.GeneratingNode == null) ?? Items.Last();
    }

    private void AssignFromNodeInternal(CallTreeNode node, DaxInfo infoCache)
    {
      var currentItem = CurrentItem;
      var path = node.DaxNode.GetPath();
      // Runs backwards so that RemoveAt does not shift entries that are still to be visited.
      // Persisted entries are never removed.
      for (int i = Items.Count - 1; i >= 0; i--)
      {
        var item = Items[i];
        if (!item.Persisted)
        {
          if (!item.GeneratingNode.GetPath().SequenceEqualUntil(path))
          {
            Items.RemoveAt(i);
          }
          else if (node.DaxNode is MeasureRefNode && node.DaxNode.EvaluationContext.LocalContexts.Any(lc => lc == item.Context))
          {
            Items.RemoveAt(i);
          }
        }
      }

      // Each insert goes after the previous one, so the selected node's contexts stay nearest
      // index 0 and its ancestors' contexts follow.
      int insertPoint = 0;
      for (var daxNode = node.DaxNode; daxNode != null; daxNode = daxNode.Parent)
      {
        if (daxNode.IsScalarPredicate)
        {
          // A scalar predicate gets a synthesized row context over the columns that its evaluation
          // rule uses.
          Items.Insert(insertPoint, new CallStackItem(session, new FilterRowContext(daxNode.EvaluationRule.ScalarPredicateColumns.GetTomColumns().ToImmutableList(), false), false, infoCache, daxNode));
          insertPoint++;
        }
        else if (daxNode is ColumnRefNode crNode && daxNode.EvaluationRule.Type == Dax.Analyzer.EvaluationRuleType.RequireSingleColumnValue && crNode.Column.TomColumn != null)
        {
          Items.Insert(insertPoint, new CallStackItem(session, new AggregateRowContext(crNode.Column.TomColumn.Table), false, infoCache, daxNode));
          insertPoint++;
        }
        if (daxNode.EvaluationContext != null)
        {
          // Local contexts are reversed before inserting at increasing positions. With [A, B], B
          // is inserted first, so B ends up nearer the top.
          foreach (var context in daxNode.EvaluationContext.LocalContexts.Reverse())
          {
            if (context != null && !Items.Any(i => i.SourceTag == context))
            {
              // Filter contexts that make no modifications or that come from a transitioned row
              // context are not shown.
              if (context is FilterContext fc && (fc.NoModifications || fc.TransitionedRowContext))
              {
                continue;
              }
              else if (context is ContextTransition ct && (!ct.Active || node.DaxNode.IsImplicitContextTransition()))
              {
                continue;
              }
              Items.Insert(insertPoint, new CallStackItem(session, context, false, infoCache, daxNode));
              insertPoint++;
            }
          }
        }
      }

      DetectOverriddenFilters();

      // The index is reset when the stack is empty or a different entry is now on top, unless both
      // share a non-null SourceTag. Setting -1 first makes the setter raise its event even when
      // the index was already 0.
      if (Items.Count <= 0 || (Items[0] != currentItem && (Items[0].SourceTag != currentItem?.SourceTag || Items[0].SourceTag == null)))
      {
        _currentIndex = -1;
        CurrentIndex = 0;
      }

    }

    // Marks any filter items as overridden, if they appear in a previous filter item in the stack
    private void DetectOverriddenFilters()
    {
      // Maps each column to the innermost entry that filters it, because items are visited from
      // index 0 outward.
      var filteredColumns = new Dictionary<Microsoft.AnalysisServices.Tabular.Column, CallStackItem>();
      var removeFiltersLevel = false;
      var removeFiltersShadowLevel = false;
      foreach (var item in Items)
      {
        if (item.GeneratingNode is object)
        {
          // A remove-all flag is set before this entry's own filters are checked, so those filters
          // are marked overridden too, along with every outer one.
          var fc = item.GeneratingNode.EvaluationContext.GetFilterContext();
          if (fc.RemoveAllFilters)
            removeFiltersLevel = true;
          if (fc.RemoveAllFiltersToLastShadowFilterContext)
            removeFiltersShadowLevel = true;
        }
        if (!item.HasFilters) continue;
        foreach (var filter in item.Filters)
        {
          if (filter is ColumnValueFilter cvf)
          {
            if (removeFiltersLevel || removeFiltersShadowLevel)
              cvf.Status = FilterStatus.Overridden;
            else
            {
              // The override is decided before this entry is recorded. Only enabled filters
              // without KeepFilters claim the column, so a KEEPFILTERS filter never overrides
              // outer ones.
              var overridden = filteredColumns.TryGetValue(cvf.Column, out var existingItem) && existingItem != item;
              if (filter.Enabled && !cvf.KeepFilters) filteredColumns[cvf.Column] = item;
              cvf.Status = overridden ? FilterStatus.Overridden : FilterStatus.Active;
            }
          }
          else if (filter is TableValueFilter tvf)
          {
            // Table filters react only to the full remove-all flag, not to the shadow variant.
            if (removeFiltersLevel)
            {
              tvf.Status = FilterStatus.Overridden;
            }
            else
            {
              var overriddenCols = 0;
              foreach (var col in tvf.DaxResult.Columns.Where(c => c.HasLineage))
              {
                if (filteredColumns.TryGetValue(col.TomColumn, out var existingItem) && existingItem != item) overriddenCols++;
              }
              if (filter.Enabled)
              {
                foreach (var col in tvf.DaxResult.Columns.Where(c => c.HasLineage))
                {
                  filteredColumns[col.TomColumn] = item;
                }
              }
              // For example, with three lineage columns of which one is already claimed, the
              // result is PartiallyOverridden. If all three are claimed, it is Overridden.
              tvf.Status = overriddenCols > 0 ? (overriddenCols == tvf.DaxResult.Columns.Count(c => c.HasLineage) ? FilterStatus.Overridden : FilterStatus.PartiallyOverridden) : FilterStatus.Active;
            }
          }
        }
      }
    }

    public void AssignFromNode(CallTreeNode node, DaxInfo infoCache)
    {
      // A snapshot taken before the rebuild lets the method skip ResetBindings when the items come
      // out unchanged.
      var oldState = Items.ToList();
      Items.RaiseListChangedEvents = false;
      AssignFromNodeInternal(node, infoCache);
      // This sets the index directly, without raising CurrentIndexChanged.
      _currentIndex = 0;
      Items.RaiseListChangedEvents = true;
      if (oldState.SequenceEqual(Items)) return; // No change to items, no need to reset bindings.

      // IsUpdating is true only while the bindings reset, so handlers can tell this bulk refresh
      // apart from user edits.
      IsUpdating = true; Items.ResetBindings(); IsUpdating = false;
      AfterItemsChanged?.Invoke(this, new EventArgs());
    }

    public bool IsUpdating { get; private set; } = false;

    public event EventHandler AfterItemsChanged;

    public void Reset()
    {
      Items.Clear();
      // A single persisted empty context forms the base of the stack.
      Items.Add(new CallStackItem(session, new EmptyContext(), true, null, null));
      _currentIndex = 0;
      CurrentIndexChanged?.Invoke(this, new EventArgs());
    }

    public void Push(CallStackItem callStackItem, bool jumpToContext = false)
    {
      // When the stack holds only the placeholder and an empty debug context arrives, the
      // placeholder is replaced and the selection moves to the new entry.
      if (Items.Count == 1 && Items[0].Context is EmptyContext && (callStackItem.Context as DebugContext)?.IsEmpty == true)
      {
        Items.Clear();
        jumpToContext = true;
      }
      Items.Insert(0, callStackItem);
      // The increment keeps the selection on the same entry after the insert. For example, an
      // entry at 0 moves to 1, and the index becomes 1.
      _currentIndex++;
      if (jumpToContext) 
      {
        _currentIndex = 0;
        CurrentIndexChanged?.Invoke(this, new EventArgs());
      }
    }

    public CallStackItem CurrentItem
    {
      get
      {
        // Returns null when the index lies past the end. The setter gives -1 for an entry that is
        // not in the stack.
        if (_currentIndex < Items.Count) return Items[CurrentIndex];
        return null;
      }
      set
      {
        CurrentIndex = Items.IndexOf(value);
      }
    }
    private int _currentIndex = 0;
    public int CurrentIndex
    {
      get => _currentIndex; 
      set
      {
        if (_currentIndex == value) return;
        _currentIndex = value;
        CurrentIndexChanged?.Invoke(this, new EventArgs()); 
      }
    }
    public event EventHandler<EventArgs> CurrentIndexChanged;

    public IEnumerator<CallStackItem> GetEnumerator() => Items.GetEnumerator();

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => Items.GetEnumerator();
  }

  internal abstract class CustomRowContext : RowContext
  {
    public abstract DaxExpression GetIterator();
  }

  internal class FilterRowContext : CustomRowContext
  {
    /// <summary>
    /// The columns of a scalar predicate, which also serve as this context's iterator.
    /// </summary>
    public System.Collections.Immutable.IImmutableList<Microsoft.AnalysisServices.Tabular.Column> Columns { get; }
    public bool KeepFilters { get; }
    public FilterRowContext(System.Collections.Immutable.IImmutableList<Microsoft.AnalysisServices.Tabular.Column> columns, bool keepFilters)
    {
      Columns = columns;
      KeepFilters = keepFilters;
      Iterator = DaxResult.TableFactory.Columns(columns);
    }

    /// <summary>
    /// Builds a KEEPFILTERS or CALCULATETABLE call over references to the columns.
    /// </summary>
    public override DaxExpression GetIterator() => DebugSyntax.Call(KeepFilters ? DaxFunction.KEEPFILTERS : DaxFunction.CALCULATETABLE, Columns.Select<Microsoft.AnalysisServices.Tabular.Column, DaxColumnRef>(DebugSyntax.Ref));
  }

  internal class AggregateRowContext : CustomRowContext
  {
    public Microsoft.AnalysisServices.Tabular.Table Table { get; }
    public AggregateRowContext(Microsoft.AnalysisServices.Tabular.Table table)
    {
      Table = table;
      // Iterates the whole table for a column reference that needs a single value.
      Iterator = DaxResult.TableFactory.Table(table);
    }

    public override DaxExpression GetIterator() => DaxSyntaxFactory.Table(Table);
  }
}
