/*
 * One row of a two-sided comparison tree: a name and value for each side, diff information and
 * nested child rows.
 */
using System.Collections.Generic;
using DevExpress.XtraTreeList;

namespace WelriTia.UI.Controls.ModelDiff;

internal class DiffNode
{
    public List<DiffNode> Children { get; } = new List<DiffNode>();
    public string LeftName { get; set; }
    public string LeftValue { get; set; }
    public string RightName { get; set; }
    public string RightValue { get; set; }
    public NodeDiffInfo DiffInfo { get; set; }
}
