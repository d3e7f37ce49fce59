/*
 * Distinguishes whether an item refers to a table or a column.
 */
namespace WelriTia.UI.Services
{
  public enum ItemType
  {
    Table,
    Column
  }
}
