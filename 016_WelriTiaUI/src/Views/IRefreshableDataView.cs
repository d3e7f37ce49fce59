/*
 * Data views that refresh either synchronously or asynchronously with cancellation. They can
 * reconnect and may allow impersonation settings.
 */
using System.Threading;
using System.Threading.Tasks;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Views
{
  public interface IRefreshableDataView
  {
    bool AutoRefresh { get; set; }
    void RefreshData();
    Task RefreshDataAsync(CancellationToken cancellationToken);
    void CancelRefresh();
    ImpersonationSettings ImpersonationSettings { get; set; }
    void Reconnect();
    bool AllowImpersonation { get; }
  }
}
