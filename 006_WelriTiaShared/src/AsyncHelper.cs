using System;
using System.Threading;
using System.Threading.Tasks;

namespace WelriTia.Shared
{
    /// <summary>
    /// Runs an asynchronous call to its end from synchronous code. The call starts on the thread
    /// pool, so a caller on the UI thread cannot deadlock on its own synchronization context.
    /// </summary>
    internal static class AsyncHelper
    {
        public static T RunSync<T>(Func<Task<T>> func)
        {
            return Task.Run(func).GetAwaiter().GetResult();
        }

        public static void RunSync(Func<Task> func)
        {
            Task.Run(func).GetAwaiter().GetResult();
        }
    }
}
