/*
 * Documents that report whether they currently hold a pivot layout.
 */
namespace WelriTia.UI.Views
{
  public interface IPivotLayoutDocument
  {
    bool HasPivotLayout { get; }
  }
}
