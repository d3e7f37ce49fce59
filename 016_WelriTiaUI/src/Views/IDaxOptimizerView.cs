/*
 * Lets callers switch a DAX optimizer view to a given page.
 */
using WelriTia.Shared.Services.Documents;

namespace WelriTia.UI.Views
{
  public interface IDaxOptimizerView
  {
    void GotoPage(DaxOptimizerView.Page page);
  }
}
