/*
 * A counting lock whose tokens can nest: each Lock call raises the count, and disposing the
 * returned token lowers it. LockedChanged fires only when the count crosses between zero and one,
 * so nested locks raise it once on the first lock and once on the last release.
 */
namespace WelriTia.Utils;

public class ReLock
{
    public event EventHandler? LockedChanged;

    private int lockCount;

    public bool IsLocked => lockCount > 0;

    public ReLockToken Lock() => new(this);

    public class ReLockToken : IDisposable
    {
        private readonly ReLock reLock;
        private bool disposedValue;

        public ReLockToken(ReLock reLock)
        {
            this.reLock = reLock;
            var wasLocked = reLock.IsLocked;
            this.reLock.lockCount++;

            if (wasLocked != reLock.IsLocked)
            {
                reLock.LockedChanged?.Invoke(reLock, EventArgs.Empty);
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            // A repeated Dispose of the same token does nothing, so the count drops once per
            // token.
            if (!disposedValue)
            {
                var wasLocked = reLock.IsLocked;
                reLock.lockCount--;

                if (wasLocked != reLock.IsLocked)
                {
                    reLock.LockedChanged?.Invoke(reLock, EventArgs.Empty);
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
