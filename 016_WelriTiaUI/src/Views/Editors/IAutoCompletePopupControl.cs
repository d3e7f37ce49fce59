/*
 * Exposes an autocomplete popup's BarManager and the standalone dock control that holds its bars.
 */
using DevExpress.XtraBars;
using DevExpress.XtraGrid.Views.Card.Drawing;
using DevExpress.XtraGrid.Views.Layout.ViewInfo;
using System.Windows.Forms;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Views.Editors
{
  internal interface IAutoCompletePopupControl
  {
    BarManager BarManager { get; }
    StandaloneBarDockControl BarDockControl { get; }
  }
}
