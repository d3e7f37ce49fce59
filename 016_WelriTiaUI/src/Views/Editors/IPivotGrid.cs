/*
 * Holds two editor enumerations: how DAX identifiers are quoted (none, brackets, single or double
 * quotes) and which kinds of item autocomplete shows.
 */
using DevExpress.XtraPivotGrid;

namespace WelriTia.UI.Views.Editors
{
  public enum DaxIdentifierFormat
  {
    None,
    Brackets,
    SingleQuotes,
    DoubleQuotes
  }

  public enum AutoCompleteItemDisplayType
  {
    MParameter,
    Measure,
    Column,
    CalculatedColumn,
    CalculatedTable,
    CalculationGroup,
    Variable,
    ExtensionColumn,
    Table,
    Calendar
  }
}
