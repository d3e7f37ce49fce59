/*
 * Enumerations for the basic properties view. BasicSection groups properties into sections, with
 * None as the ungrouped value, and BasicEditor lists the kinds of editor control available.
 */
using WelriTia.TOMWrapper;
using WelriTia.UI.Views;

namespace WelriTia.UI.ViewModels
{
  enum BasicSection
  {
    General,
    Formatting,
    Data,
    Connection,
    Levels,
    CalculationItems,
    ColumnMappings,
    CalculationGroupPrecedence,
    KpiStatus,
    KpiTarget,
    KpiTrend,
    Expressions,
    RowLevelSecurity,
    None
  }

  enum BasicEditor
  {
    Text,
    Memo,
    Check,
    Combo,
    EditableCombo,
    RelationshipEnd,
    FilterList,
    ExpressionList,
    Format,
    LevelList,
    PrecedenceList,
    ItemList,
    CalendarBox,
    Label,
    Button
  }
}
