/*
 * Lists the kinds of Git file change: modified, added, deleted or renamed.
 */
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services
{
    internal enum GitStatus
    {
        Modified,
        Added,
        Deleted,
        Renamed
    }
}
