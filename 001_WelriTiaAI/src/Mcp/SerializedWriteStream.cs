using ModelContextProtocol.Server;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace WelriTia.AI.Mcp
{
    /// <summary>
    /// Write-only view of an underlying stream that serializes concurrent writes and flushes.
    /// </summary>
    internal sealed class SerializedWriteStream : Stream
    {
        private readonly Stream _inner;
        private readonly SemaphoreSlim _writeLock = new(1, 1);

        public SerializedWriteStream(Stream inner) => _inner = inner;

        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => _inner.CanWrite;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

        public override void Write(byte[] buffer, int offset, int count)
        {
            // Synchronous writes share the same semaphore as async ones, so sync and async writers
            // never interleave bytes.
            _writeLock.Wait();
            try { _inner.Write(buffer, offset, count); }
            finally { _writeLock.Release(); }
        }

        public override async Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            await _writeLock.WaitAsync(cancellationToken).ConfigureAwait(false);
            try { await _inner.WriteAsync(buffer.AsMemory(offset, count), cancellationToken).ConfigureAwait(false); }
            finally { _writeLock.Release(); }
        }

#if NETFRAMEWORK
        // Stream has no memory overload before .NET Core 2.1: this one stands beside the array overload.
        public async ValueTask WriteAsync(ReadOnlyMemory<byte> buffer, CancellationToken cancellationToken = default)
#else
        public override async ValueTask WriteAsync(ReadOnlyMemory<byte> buffer, CancellationToken cancellationToken = default)
#endif
        {
            await _writeLock.WaitAsync(cancellationToken).ConfigureAwait(false);
            try { await _inner.WriteAsync(buffer, cancellationToken).ConfigureAwait(false); }
            finally { _writeLock.Release(); }
        }

        /// <summary>
        /// Synchronous flush skips the lock and may overlap an in-progress write.
        /// </summary>
        public override void Flush() => _inner.Flush();

        /// <summary>
        /// Async flush waits for any pending write so a flush never splits a message being written.
        /// </summary>
        public override async Task FlushAsync(CancellationToken cancellationToken)
        {
            await _writeLock.WaitAsync(cancellationToken).ConfigureAwait(false);
            try { await _inner.FlushAsync(cancellationToken).ConfigureAwait(false); }
            finally { _writeLock.Release(); }
        }

        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();

        protected override void Dispose(bool disposing)
        {
            // Only the semaphore is disposed; the inner stream remains owned by whoever supplied
            // it.
            if (disposing) _writeLock.Dispose();
            base.Dispose(disposing);
        }
    }
}
