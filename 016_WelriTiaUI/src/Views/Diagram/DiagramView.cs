/*
 * Defines settings for how a diagram is displayed. ConnectorStyle draws connectors either as a
 * single line or as line segments. ColumnDisplayMode sets whether no columns, only key columns, or
 * all columns are shown.
 */
using DevExpress.Utils;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraDiagram;
using DevExpress.XtraEditors;
using DevExpress.XtraPivotGrid;
using System.Collections.Concurrent;
using System.Data.SqlTypes;
using System.Diagnostics.Metrics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using WelriTia.Shared.Interaction;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.Documents;
using WelriTia.TOMWrapper;
using WelriTia.UI.Controls;
using WelriTia.UI.Forms;
using WelriTia.UI.Services;
using WelriTia.UI.ViewModels;
using WelriTia.UI.Utils;

namespace WelriTia.UI.Views.Diagram
{
  public enum ConnectorStyle
  {
    Line,
    LineSegments
  }

  public enum ColumnDisplayMode
  {
    None,
    KeysOnly,
    AllColumns
  }
}
