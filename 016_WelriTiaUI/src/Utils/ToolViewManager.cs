/*
 * Declares the shared types for dockable tool views: dock modes, bar layout settings, link
 * invalidation, link option flags and the IToolViewManager contract. The manager is indexed by
 * ToolViewType and hands out typed tool views through Get. It also adds view buttons to the View
 * and debug menus, moves to a tool view, and reports whether a view is enabled.
 */
#region --- Imports ---

using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraBars.Ribbon;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WelriTia.Shared.Interaction;
using WelriTia.TOMWrapper;
using WelriTia.UI.Services;
using WelriTia.UI.Services.Actions;
using WelriTia.UI.Views;

#endregion

#pragma warning disable IDE0056 // Use index operator

namespace WelriTia.UI.Utils
{
  public enum DockMode
  {
    Vertical,
    Horizontal,
    Tabbed
  }
  interface IBarSettings
  {
    string Caption { get; }
    int Col { get; }
    int Row { get; }
    BarDockStyle Style { get; }
    SerializableFloatPosition FloatPosition { get; }
  }
  interface ILinkInvalidator
  {
    /// <summary>
    /// Decides, from the current Selection, a bool result for the given bar item.
    /// </summary>
    bool Invalidate(BarItem item, Selection selection);
  }

  public enum InvalidateCategory
  {
    Edit,
    Other
  }

  [Flags]
  public enum LinkOptions
  {
    /// <summary>
    /// The flags combine, so Customizable | HideWhenDisabled equals 3.
    /// </summary>
    Customizable = 1 << 0,
    HideWhenDisabled = 1 << 1
  }

  public interface IToolView
  {
    ToolViewType Type { get; }
  }

  interface IToolViewManager
  {
    ToolViewInfo this[ToolViewType index] { get; }
    IEnumerable<ToolViewInfo> ToolViews { get; }

    /// <summary>
    /// T must be a reference type that implements IToolView, and it is resolved with the
    /// IViewService passed in.
    /// </summary>
    T Get<T>(IViewService viewService) where T: class, IToolView;

    void AddToViewMenu(BarSubItem viewMenu, BarSubItem viewDebugMenu);
    void GotoView(ToolViewType type);
    bool IsToolViewEnabled(ToolViewType type);
    BarButtonItem GetViewButton(ToolViewType type);
  }
}
