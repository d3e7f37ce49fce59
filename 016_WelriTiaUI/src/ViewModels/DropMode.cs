/*
 * Kinds of drag-and-drop outcome, with None meaning that no drop applies.
 */
namespace WelriTia.UI.ViewModels
{
  enum DropMode
  {
    Folder,
    ReorderLevels,
    ReorderCalcItems,
    MoveLevels,
    MoveCalcItems,
    AddColumns,
    MoveObject,
    None,
    TableGroup
  }
}
