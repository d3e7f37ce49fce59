/*
 * Declares an asynchronous upgrade check that takes a discrete flag and an UpgradeMode, Default
 * unless one is given.
 */
#region --- Imports ---

using System.Threading.Tasks;

#endregion

namespace WelriTia.UI.Services
{
  enum UpgradeMode
  {
    Default,
    All,
    MajorOnly
  }

  interface IUpgradeService
  {
    Task UpgradeCheckAsync(bool discrete, UpgradeMode mode = UpgradeMode.Default);
  }
}
