// Stands in for DevExpress: option enums the program sets on bars, tabs, tree lists, vertical grids and check editors.
namespace DevExpress.XtraBars { public enum BarCheckStyles { Standard, Radio } }
namespace DevExpress.XtraTab { public enum TabOrientation { Default, Horizontal, Vertical } }
namespace DevExpress.XtraTreeList { public enum TreeListAnimationType { Default, AnimateAllContent, AnimateFocusedItem, UseMinimalOptions, NeverAnimate } }
namespace DevExpress.XtraVerticalGrid { public enum FindPanelVisibility { Default, Always, Never } }
namespace DevExpress.XtraEditors.Controls { public enum StyleIndeterminate { Unchecked, Checked, Grayed, Inactive } }
namespace DevExpress.XtraEditors { public enum SplitCollapsePanel { None, Panel1, Panel2 } }
