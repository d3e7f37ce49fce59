using System.Net.Http;
using WelriTia.Shared.Snapshot;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Service interface for accessing the current SnapshotModel for the current model.
    /// If the model is unsaved (and thus has no path), the EmptySnapshotModel should be returned.
    /// If the inventory/snapshot has not yet been created (or an error prevented to do so), this should also return a default SnapshotModel, which is not associated with a path.
    /// </summary>
    internal interface ISnapshotModelProvider
    {
        SnapshotModel SnapshotModel { get; }
    }
}
