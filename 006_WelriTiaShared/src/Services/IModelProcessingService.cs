/*
 * Queues refresh work for the model, for tables or for partitions, each with a RefreshConfig, and
 * tracks it as IJobItem entries in a thread-safe binding list. Pause, Resume and the cancel and
 * clear calls steer the queue, and events report each job's start, progress, completion or
 * failure, plus queue changes.
 */
using System;
using System.Collections.Generic;
using WelriTia.TOMWrapper;
using WelriTia.Utils;

namespace WelriTia.Shared.Services
{
    internal interface IModelProcessingService
    {
        bool CanProcess { get; }
        bool IsPaused { get; }
        bool IsProcessing { get; }
        ThreadSafeBindingList<IJobItem> JobItems { get; }
        /// <summary>
        /// Settable, unlike CanProcess, IsPaused and IsProcessing, which only report state.
        /// </summary>
        bool ProcessingEnabled { get; set; }
        void CancelAll();
        void CancelCurrent();
        void ClearCompleted();
        void ClearQueued();
        void Pause();
        public void QueueProcessing(RefreshConfig refreshConfig);
        public void QueueProcessing(IEnumerable<Partition> partitions, RefreshConfig refreshConfig);
        public void QueueProcessing(IEnumerable<Table> tables, RefreshConfig refreshConfig);
        public void QueueProcessing(Partition partition, RefreshConfig refreshConfig);
        public void QueueProcessing(Table table, RefreshConfig refreshConfig);
        void Resume();

        event EventHandler<ProcessingJobEventArgs> JobCompleted;
        event EventHandler<ProcessingJobFailedEventArgs> JobFailed;
        event EventHandler<ProcessingJobEventArgs> JobStarted;
        event EventHandler<ProcessingJobProgressEventArgs> ProgressReport;
        event EventHandler QueueChanged;
    }
}
