/*
 * Holds the per-node comparison data and the overall result of a model diff, built on the
 * combinable Diff flags.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using WelriTia.TabularModel;

namespace WelriTia.UI.Controls.ModelDiff;
using static BimTokenType;

struct NodeDiffInfo
{
    public JToken LeftJToken { get; set; }
    public JToken RightJToken { get; set; }
    public object LeftPrimitive { get; set; }
    public object RightPrimitive { get; set; }
    public Diff Diff { get; set; }
    public Diff ChildDiff
    {
        // Reading merges the node's own Diff into the stored child flags, so childDiff Added with
        // Diff Modified reads as 5.
        get => childDiff | Diff;
        set => childDiff = value;
    }
    public BimTokenType? Type { get; set; }

    private Diff childDiff;

    public int OrdinalLeft { get; set; }
    public int OrdinalRight { get; set; }
}

class ModelDiffResult 
{
    public Diff OverallDiff { get; set; }
    /// <summary>
    /// Any set flag counts as a change.
    /// </summary>
    public bool HasChanges => OverallDiff != Diff.None;
    public List<DiffNode> RootNodes { get; } = [];
}

[Flags]
enum Diff
{
    None = 0,
    Added = 1,
    Deleted = 2,
    Modified = 4,
}
