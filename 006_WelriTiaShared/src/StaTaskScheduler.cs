using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace WelriTia.Shared
{
    /// <summary>
    /// Runs tasks on a fixed number of dedicated single-threaded-apartment threads, for work such as
    /// a Windows Forms dialog that must not run on an MTA thread. Dispose waits for the queued tasks
    /// to finish and ends the threads.
    /// </summary>
    internal sealed class StaTaskScheduler : TaskScheduler, IDisposable
    {
        private readonly BlockingCollection<Task> tasks = new();
        private readonly List<Thread> threads;

        public StaTaskScheduler(int numberOfThreads)
        {
            if (numberOfThreads < 1) throw new ArgumentOutOfRangeException(nameof(numberOfThreads));
            threads = Enumerable.Range(0, numberOfThreads).Select(_ =>
            {
                var thread = new Thread(() =>
                {
                    foreach (var task in tasks.GetConsumingEnumerable()) TryExecuteTask(task);
                }) { IsBackground = true };
                thread.SetApartmentState(ApartmentState.STA);
                return thread;
            }).ToList();
            threads.ForEach(t => t.Start());
        }

        public override int MaximumConcurrencyLevel => threads.Count;

        protected override void QueueTask(Task task) => tasks.Add(task);

        protected override IEnumerable<Task> GetScheduledTasks() => tasks.ToArray();

        // Inlining is allowed only on one of this scheduler's own (STA) threads.
        protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) =>
            Thread.CurrentThread.GetApartmentState() == ApartmentState.STA && threads.Contains(Thread.CurrentThread) && TryExecuteTask(task);

        public void Dispose()
        {
            tasks.CompleteAdding();
            foreach (var thread in threads) thread.Join();
            tasks.Dispose();
        }
    }
}
