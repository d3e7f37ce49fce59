/*
 * Runs refresh jobs against a tabular server one at a time and turns the server's progress events
 * into rows of a job list. ModelProcessingService keeps a queue of ProcessingJob objects. Enqueue
 * wraps each job in a JobItem, adds it to JobItems and calls StartNext, which dequeues one job
 * under a lock and runs it on a thread-pool task; each finished run calls StartNext again. While a
 * job runs, progress events that match its request id go to JobItem.HandleProgressEvent, which
 * builds DetailItem rows keyed by object path, groups them under ParentDetailItem rows and hands
 * new rows back through the SafeAdd callback. When Run returns or throws, the JobItem closes its
 * open rows as succeeded, failed or cancelled.
 */
using Microsoft.AnalysisServices;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Immutable;
using System.Linq;
using System.Text.Json;
using System.Threading;
using WelriTia.Shared.AdvancedRefresh;
using WelriTia.Shared.Localization;
using WelriTia.TOMWrapper;
using WelriTia.Utils;
using A = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Top row of one queued job in the list; it owns the detail rows made from that job's progress
    /// events and closes them when the job ends. Started is set at enqueue and again by Start when
    /// the job runs, while Stopped stays MinValue until one of the Set...Status methods runs.
    /// </summary>
    internal class JobItem : IJobItem
    {
        /// <summary>
        /// Detail rows keyed by server object path, case-insensitively, so repeat events for one
        /// object update the same row; parent rows share this map under their shorter path, and
        /// custom rows under a type-and-id key.
        /// </summary>
        private ConcurrentDictionary<string, DetailItem> ChildItems { get; } = new(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Shared by every JobItem and bumped with Interlocked, so ids of jobs and detail rows stay
        /// distinct across the process.
        /// </summary>
        private static int sequentialId;
        /// <summary>
        /// Serializes progress handling with the closing status passes, so a late progress event
        /// cannot interleave with them.
        /// </summary>
        private readonly object sync = new();

        internal ProcessingJob Job { get; init; }
        public string ErrorMessage { get; internal set; }
        public string Description { get; private set; }
        /// <summary>
        /// Null when Started equals Stopped; while Stopped is still MinValue (earlier than Started)
        /// it is the time elapsed so far, otherwise the span between the two.
        /// </summary>
        public TimeSpan? Duration => Started == Stopped ? null : Stopped < Started ? DateTime.Now - Started : Stopped - Started;
        public string Id { get; set; }
        public string Name => Job.Description;
        public string ParentId { get; set; }
        public long? Progress { get; set; }
        public JobStatus Status => Job.Status;
        public DateTime? StartTime => Started == DateTime.MinValue ? null : Started;
        public DateTime Started { get; private set; } = DateTime.MinValue;
        public DateTime Stopped { get; private set; } = DateTime.MinValue;

        private static string GetNewId() => Interlocked.Increment(ref sequentialId).ToString();
        /// <summary>
        /// Called by RunJob when the job leaves the queue, so the start time shown is the run start
        /// rather than the enqueue time.
        /// </summary>
        internal void Start()
        {
            Started = DateTime.Now;
        }
        /// <summary>
        /// Links job and row both ways; the service later reaches the row through job.JobItem.
        /// </summary>
        public static JobItem FromJob(ProcessingJob job)
        {
            var result = new JobItem { Job = job, Id = GetNewId(), Started = DateTime.Now };
            job.JobItem = result;
            return result;
        }

        /// <summary>
        /// Determines the name of the table being refreshed
        /// </summary>
        /// <param name="parentPath">The path of the parent object.</param>
        /// <param name="model">The model containing the objects being processed</param>
        private string DetermineTableName(string parentPath, A.Model model)
        {
            // Picks a two-segment prefix to cut off the path. Example: "Db.Model.Sales" has two
            // dots, so the prefix is "Db.Model" and "Sales" is returned; a path equal to its
            // prefix gets the relationships label, and with no prefix the path comes back
            // unchanged.
            var tableName = "";
            if (parentPath.StartsWith(model.Database.Name + "." + model.Name))
            {
                // If the parent path starts with the model name and the model's database name
                tableName = model.Database.Name + "." + model.Name;
            }
            if (parentPath.StartsWith(model.Database.ID + "." + model.Name))
            {
                // If the parent path starts with the model name and the model's database ID
                tableName = model.Database.ID + "." + model.Name;
            }
            // Overrides the two checks above whenever the path has at least two dots, taking its
            // first two segments.
            if (parentPath.Count(c => c == '.') >= 2)
            {
                // If the parent path has a parent and a grandparent
                tableName = string.Join<string>('.', parentPath.Split('.').Take(2));
            }

            if (tableName.Length > 0)
            {
                // The +1 skips the dot that follows the prefix.
                if (parentPath.Length > tableName.Length)
                {
                    // Strip it
                    return parentPath.Substring(tableName.Length + 1);
                }
                else if(parentPath == tableName)
                {
                    return Strings.RelationshipsWithParentheses;
                }
            }

            return parentPath;
        }
        /// <summary>
        /// Maps one server progress event to a detail row, creating the row (and its parent row)
        /// the first time an object path is seen, then updates status, times, row count and
        /// description.
        /// </summary>
        public void HandleProgressEvent(Action<IJobItem> addJobItemCallback, ProgressReportEventArgs progress)
        {
            lock (sync)
            {
                // The model comes from the job's first object and is used to name parent rows and
                // to show the database name in place of its ID.
                var model = Job.GetObjects().FirstOrDefault().Model;
                var path = progress.ObjectPath ?? string.Empty;
                IJobItem parent = this;
                if (!ChildItems.TryGetValue(path, out var child))
                {
                    if(string.IsNullOrEmpty(progress.ObjectName))
                    {
                        // If we don't have an object name from TOM, skip processing progress item
                        // (This happens sometimes with integer progress report events)
                        return;
                    }

                    // The parent path is the object path minus "." and the object name. Example:
                    // path "Db.Model.Sales.P1" with name "P1" gives "Db.Model.Sales"; a path equal
                    // to the name, or not longer than it, has no parent, and the row hangs
                    // directly under the job.
                    var parentPath = path == progress.ObjectName ? null : path.Length > progress.ObjectName.Length ? path.Substring(0, path.Length - progress.ObjectName.Length - 1) : null;

                    // Parent rows get an id built from the job id and the parent path, e.g.
                    // "3.Db.Model.Sales"; ClearCompleted relies on this prefix to find the rows of
                    // a finished job.
                    var itemId = parentPath == null ? this.Id : this.Id + "." + parentPath;
                    if (parentPath != null)
                    {
                        if (!ChildItems.TryGetValue(parentPath, out var parentItem))
                        {
                            var name = DetermineTableName(parentPath, model);
                            parentItem = new ParentDetailItem { 
                                Parent = this,
                                Id = itemId, 
                                ParentId = Id, 
                                Name = name,
                                Started = DateTime.Now
                            };
                            // The parent row is stored under its own path, so later children of
                            // the same object reuse it.
                            ChildItems[parentPath] = parentItem;
                            addJobItemCallback(parentItem);
                        }

                        parent = parentItem;
                    }

                    // Child ids come from the shared counter, while ParentId points at the job or
                    // at the parent row.
                    child = new DetailItem { 
                        Parent = parent,
                        Id = GetNewId(), 
                        ParentId = itemId, 
                        Name = progress.ObjectName == model?.Database?.ID ? model.Database.Name : progress.ObjectName, 
                        ObjectPath = path,
                        Started = DateTime.Now
                    };

                    // ParentDetailItem derives its status and duration from this collection.
                    if (parent is ParentDetailItem pp) pp.Children.Add(child);
                    ChildItems[path] = child;
                    addJobItemCallback(child);
                }

                // Set status:
                child.Status = progress.EventType switch
                {
                    ProgressEventType.End => child.ErrorReported ? JobStatus.Failed : JobStatus.Succeeded,
                    ProgressEventType.Error => JobStatus.Failed,
                    _ when this.Status is JobStatus.Queued or JobStatus.Running => JobStatus.Running,
                    _ when child.Status is JobStatus.Queued or JobStatus.Running => Status switch
                    {
                        JobStatus.Failed => JobStatus.Failed,
                        JobStatus.Cancelled => JobStatus.Cancelled,
                        _ => JobStatus.Succeeded
                    },
                    _ => child.Status
                };

                // The switch above sets Failed on End if an Error was seen earlier and Succeeded
                // otherwise, and Failed on Error. Other events give Running while the job is
                // queued or running; once the job has ended, a still-open row takes the job's
                // Failed or Cancelled status, else Succeeded. A Running row has its stop time
                // cleared so a later End stamps a new one; any other state stamps it once.
                if (child.Status == JobStatus.Running)
                {
                    // If job just started, remove stop date (this happens for example on the parent object if multiple progress reports come from the same table):
                    child.Reset();
                }
                else
                {
                    child.Stop();
                }
                if(progress.EventType == ProgressEventType.Error)
                {
                    // Remembered so that a later End for the same object still ends as Failed.
                    child.ErrorReported = true;
                }

                // Server timestamps are kept apart from client times and feed the durations shown.
                child.RecordServerTime(progress);

                // Set progress:
                if (progress.EventType == ProgressEventType.Rows || progress.EventType == ProgressEventType.End)
                {
                    // Only positive counts are stored, so events without a count do not wipe out
                    // the last row count.
                    if (progress.IntegerData > 0)
                        child.Progress = progress.IntegerData;
                }

                // Clear the <ccon> header and footer tags on SQL queries shown in the description:
                if (progress.Text != null)
                {
                    child.Description = progress.Text.Replace("<ccon>", string.Empty).Replace("</ccon>", string.Empty);
                    // The parent row shows the text of whichever child reported last.
                    if (child.Parent is ParentDetailItem pdi) pdi.Description = child.Description;
                }
            }
        }
        /// <summary>
        /// Closes the job's rows after a cancel: only rows still Running become Cancelled, together
        /// with a running parent, while finished rows keep their status.
        /// </summary>
        public void SetCancelStatus()
        {
            lock (sync)
            {
                // Consider the parent of any items with the "running" status as "cancelled".
                foreach (var item in ChildItems.Values.Where(i => i.Status == JobStatus.Running))
                {
                    if(item.Parent is ParentDetailItem parent && parent.Status == JobStatus.Running)
                    {
                        parent.Status = JobStatus.Cancelled;
                        parent.Stop();
                    }

                    item.Status = JobStatus.Cancelled;
                    item.Stop();
                }

                // Stamps the job's own stop time, which ends its running Duration.
                Stopped = DateTime.Now;
            }
        }
        /// <summary>
        /// Same pass as SetCancelStatus, but open rows end as Failed.
        /// </summary>
        public void SetFailStatus()
        {
            lock (sync)
            {
                // Consider the parent of any items with the "running" status as "failed".
                foreach (var item in ChildItems.Values.Where(i => i.Status == JobStatus.Running))
                {
                    if (item.Parent is ParentDetailItem parent && parent.Status == JobStatus.Running)
                    {
                        parent.Status = JobStatus.Failed;
                        parent.Stop();
                    }

                    item.Status = JobStatus.Failed;
                    item.Stop();
                }

                Stopped = DateTime.Now;
            }
        }
        /// <summary>
        /// Every row is stopped here; rows already Failed or SucceededWithIssue keep that status,
        /// and all others become Succeeded, including ones still Queued.
        /// </summary>
        public void SetSucceededStatus()
        {
            lock (sync)
            {
                // Consider any items (and their parents) that did not fail or report issues as "succeeded".
                foreach (var item in ChildItems.Values)
                {
                    if (item.Parent is ParentDetailItem parent && parent.Status != JobStatus.Failed && parent.Status != JobStatus.SucceededWithIssue)
                    {
                        parent.Status = JobStatus.Succeeded;
                        parent.Stop();
                    }

                    if (item.Status != JobStatus.Failed && item.Status != JobStatus.SucceededWithIssue)
                    {
                        item.Status = JobStatus.Succeeded;
                    }

                    item.Stop();
                }

                Stopped = DateTime.Now;
            }
        }

        /// <summary>
        /// Adds a free-text error or warning row under the job; errors show as Failed and warnings
        /// as SucceededWithIssue. The key joins type and id, e.g. "Warning-12", so it cannot clash
        /// with another custom row. The caller adds the returned row to the list.
        /// </summary>
        public DetailItem AddCustom(string message, CustomItemType customItemType)
        {
            var child = new DetailItem
            {
                Parent = this,
                Id = GetNewId(),
                ParentId = this.Id,
                Name = customItemType == CustomItemType.Error ? Strings.Error : Strings.Warning,
                Description = message,
                Status = customItemType == CustomItemType.Error ? JobStatus.Failed : JobStatus.SucceededWithIssue
            };
            ChildItems[customItemType.ToString() + "-" + child.Id] = child;

            return child;
        }
    }

    /// <summary>
    /// Row for an object whose children report progress; its status and duration are computed from
    /// those children.
    /// </summary>
    internal class ParentDetailItem : DetailItem
    {
        public ConcurrentBag<DetailItem> Children { get; } = new();
        /// <summary>
        /// Lowest JobStatus value among the children, or Queued when there are none.
        /// </summary>
        public override JobStatus Status => Children.Count > 0 ? Children.Min(c => c.Status) : JobStatus.Queued;

        /// <summary>
        /// Null with no children; while any child is open, the time since the earliest child start;
        /// otherwise the span of server times where children have them, else of client times.
        /// Example: children with server times 10:00:00–10:00:04 and 10:00:02–10:00:09 give 9
        /// seconds.
        /// </summary>
        public override TimeSpan? Duration
        {
            get {
                if (Children.Count == 0) return null;
                if (Children.Any(c => c.Stopped == DateTime.MinValue))
                {
                    return DateTime.Now - Children.Min(c => c.Started);
                }
                else
                {
                    // Only children with both server stamps count, so one child without timing
                    // does not void the rest.
                    var serverChildren = Children.Where(c => c.ServerStarted != null && c.ServerStopped != null).ToList();
                    if (serverChildren.Count == 0)
                    {
                        return Children.Max(c => c.Stopped) - Children.Min(c => c.Started);
                    }

                    var stop = serverChildren.Max(c => c.ServerStopped);
                    var start = serverChildren.Min(c => c.ServerStarted);
                    return stop - start;
                }
            }
        }

        public override DateTime? StartTime => base.StartTime;
    }
    /// <summary>
    /// One row under a job: a server object seen in progress events, a parent row, or a custom
    /// error or warning.
    /// </summary>
    internal class DetailItem : IJobItem
    {
        internal string ObjectPath { get; set; }
        internal IJobItem Parent { get; set; }
        /// <summary>
        /// Clears the stop time so the row reads as open again; Stop then stamps it afresh.
        /// </summary>
        public void Reset()
        {
            this.Stopped = DateTime.MinValue;
        }
        /// <summary>
        /// Stamps only the first stop, so repeated closing passes keep the earliest end.
        /// </summary>
        public void Stop()
        {
            if (Stopped == DateTime.MinValue) Stopped = DateTime.Now;
        }

        internal DateTime? ServerStarted { get; private set; }
        internal DateTime? ServerStopped { get; private set; }
        internal bool ErrorReported { get; set; }

        /// <summary>
        /// ServerStarted comes from the first event that carries a time, and ServerStopped from the
        /// latest End or Error event.
        /// </summary>
        internal void RecordServerTime(ProgressReportEventArgs progress)
        {
            if (progress.CurrentTime is not DateTime now) return; // No timing information...
            ServerStarted ??= now; // Only set if it was not set before
            if (progress.EventType is ProgressEventType.End or ProgressEventType.Error) ServerStopped = now;
        }

        #region IJobItem

        public string Description { get; set; }
        /// <summary>
        /// Example: server stamps 10:00:00 and 10:00:05 on a stopped row give 5 seconds whatever
        /// the client clock recorded; without them, or before the row stops, the client rule also
        /// used by JobItem applies.
        /// </summary>
        public virtual TimeSpan? Duration
        {
            get
            {
                // If this job item captured server end times, use server-side computation duration instead of approximate time on client:
                if (this.Stopped != DateTime.MinValue && (ServerStopped - ServerStarted) is TimeSpan serverDuration && serverDuration.Ticks > 0)
                    return serverDuration;

                // Otherwise, use the client time:
                return Started == Stopped ? null : Stopped < Started ? DateTime.Now - Started : Stopped - Started;
            }
        }
        public string Id { get; set; }
        public string Name { get; set; }
        public string ParentId { get; set; }
        public long? Progress { get; set; }
        public virtual JobStatus Status { get; set; }
        public virtual DateTime? StartTime => Started == DateTime.MinValue ? null : Started;
        #endregion

        /// <summary>
        /// MinValue means not started or not stopped, which StartTime and Duration test for; only
        /// Reset and Stop write Stopped.
        /// </summary>
        public DateTime Started { get; internal set; } = DateTime.MinValue;
        public DateTime Stopped { get; private set; } = DateTime.MinValue;
    }

    /// <summary>
    /// The refresh queue of the open model: jobs run one at a time, in the order they were queued,
    /// on a background thread, against the server the model is connected to.
    /// </summary>
    internal class ModelProcessingService : IModelProcessingService
    {
        private readonly IModelHandlerProvider modelHandlerProvider;
        private readonly object sync = new();
        /// <summary>
        /// The queue, the current job and the cancel flag are changed under sync.
        /// </summary>
        private readonly Queue<ProcessingJob> queue = new();
        /// <summary>
        /// The job now running, or null; a non-null value blocks StartNext from starting another.
        /// </summary>
        private ProcessingJob current;
        /// <summary>
        /// Set by CancelCurrent and cleared when the next job starts; RunJob's catch filter reads
        /// it to report a thrown job as cancelled rather than failed.
        /// </summary>
        private bool cancelRequested;

        public ModelProcessingService(IModelHandlerProvider modelHandlerProvider)
        {
            this.modelHandlerProvider = modelHandlerProvider;
        }

        private ITabularModelHandler Handler => modelHandlerProvider.ModelHandler;

        /// <summary>
        /// Only a model that is connected to a server can be refreshed.
        /// </summary>
        public bool CanProcess => ProcessingEnabled && Handler?.Database?.Server != null;
        public bool IsPaused { get; private set; }
        public bool IsProcessing { get { lock (sync) return current != null; } }
        public ThreadSafeBindingList<IJobItem> JobItems { get; } = new();
        public bool ProcessingEnabled { get; set; } = true;

        public event EventHandler<ProcessingJobEventArgs> JobCompleted;
        public event EventHandler<ProcessingJobFailedEventArgs> JobFailed;
        public event EventHandler<ProcessingJobEventArgs> JobStarted;
        public event EventHandler<ProcessingJobProgressEventArgs> ProgressReport;
        public event EventHandler QueueChanged;

        /// <summary>
        /// Each overload wraps the TOM metadata objects behind the wrapper objects in a job and
        /// queues it; single objects go through the list overloads.
        /// </summary>
        public void QueueProcessing(RefreshConfig refreshConfig) => Enqueue(new ModelProcessingJob(Handler.Database.Model, refreshConfig));
        public void QueueProcessing(IEnumerable<Partition> partitions, RefreshConfig refreshConfig) => Enqueue(new PartitionProcessingJob(partitions.Select(p => p.MetadataObject), refreshConfig));
        public void QueueProcessing(IEnumerable<Table> tables, RefreshConfig refreshConfig) => Enqueue(new TableProcessingJob(tables.Select(t => t.MetadataObject), refreshConfig));
        public void QueueProcessing(Partition partition, RefreshConfig refreshConfig) => QueueProcessing(new[] { partition }, refreshConfig);
        public void QueueProcessing(Table table, RefreshConfig refreshConfig) => QueueProcessing(new[] { table }, refreshConfig);

        /// <summary>
        /// Marks the job queued, gives it a fresh request id that HandleProgressEvent matches
        /// against server events, shows its row, then tries to start it at once.
        /// </summary>
        private void Enqueue(ProcessingJob job)
        {
            job.Status = JobStatus.Queued;
            job.RequestID = Guid.NewGuid().ToString();
            JobItems.SafeAdd(JobItem.FromJob(job));
            lock (sync) queue.Enqueue(job);
            QueueChanged?.Invoke(this, EventArgs.Empty);
            StartNext();
        }

        /// <summary>
        /// Starts the next job only when none is running, the service is neither paused nor
        /// disabled, and a job is waiting. Dequeue and setting current happen in one lock, so two
        /// callers cannot both start a job; the run itself goes to the thread pool, so callers
        /// return at once.
        /// </summary>
        private void StartNext()
        {
            ProcessingJob job;
            lock (sync)
            {
                if (current != null || IsPaused || !ProcessingEnabled || queue.Count == 0) return;
                job = current = queue.Dequeue();
                cancelRequested = false;
            }
            System.Threading.Tasks.Task.Run(() => RunJob(job));
        }

        /// <summary>
        /// Runs on the thread-pool task. Success with warnings ends as SucceededWithIssue and adds
        /// one warning row per message; an exception after a cancel request ends as Cancelled; any
        /// other exception adds an error row and ends as Failed. The finally block frees the slot
        /// and starts the next job whatever the outcome.
        /// </summary>
        private void RunJob(ProcessingJob job)
        {
            var jobItem = job.JobItem;
            job.Status = JobStatus.Running;
            jobItem.Start();
            JobStarted?.Invoke(this, new ProcessingJobEventArgs(job));
            try
            {
                job.Run();
                foreach (var warning in job.Warnings)
                    JobItems.SafeAdd(jobItem.AddCustom(warning, CustomItemType.Warning));
                job.Status = job.Warnings.Count > 0 ? JobStatus.SucceededWithIssue : JobStatus.Succeeded;
                jobItem.SetSucceededStatus();
                JobCompleted?.Invoke(this, new ProcessingJobEventArgs(job));
            }
            catch (Exception ex) when (cancelRequested)
            {
                jobItem.ErrorMessage = ex.Message;
                job.Status = JobStatus.Cancelled;
                jobItem.SetCancelStatus();
                JobCompleted?.Invoke(this, new ProcessingJobEventArgs(job));
            }
            catch (Exception ex)
            {
                jobItem.ErrorMessage = ex.Message;
                JobItems.SafeAdd(jobItem.AddCustom(ex.Message, CustomItemType.Error));
                job.Status = JobStatus.Failed;
                jobItem.SetFailStatus();
                JobFailed?.Invoke(this, new ProcessingJobFailedEventArgs(job, ex.Message));
            }
            finally
            {
                lock (sync) current = null;
                QueueChanged?.Invoke(this, EventArgs.Empty);
                StartNext();
            }
        }

        /// <summary>
        /// Hands a progress event of the server to the job it belongs to, by its request id.
        /// </summary>
        public void HandleProgressEvent(ProgressReportEventArgs progress)
        {
            ProcessingJob job;
            lock (sync) job = current;
            // An event without a request id is accepted for the running job; one with a different
            // id is dropped, as is any event when nothing is running.
            if (job == null || (progress.RequestID != null && progress.RequestID != job.RequestID)) return;
            // SafeAdd is passed in so that new detail rows join the shared list.
            job.JobItem.HandleProgressEvent(JobItems.SafeAdd, progress);
            ProgressReport?.Invoke(this, new ProcessingJobProgressEventArgs(job, progress.IntegerData));
        }

        /// <summary>
        /// The flag is set before the server cancel, so an exception from the interrupted run lands
        /// in RunJob's cancel branch; with no running job nothing is sent.
        /// </summary>
        public void CancelCurrent()
        {
            lock (sync)
            {
                if (current == null) return;
                cancelRequested = true;
            }
            Handler?.Database?.Server?.CancelCommand();
        }

        /// <summary>
        /// Drops the queued jobs (they end as cancelled) and cancels the running one.
        /// </summary>
        public void CancelAll()
        {
            ClearQueued();
            CancelCurrent();
        }

        /// <summary>
        /// The queue is copied and emptied under the lock; statuses, row removal and the event
        /// happen outside it. Dropped jobs are marked Cancelled and their rows are taken off the
        /// list.
        /// </summary>
        public void ClearQueued()
        {
            List<ProcessingJob> dropped;
            lock (sync)
            {
                dropped = queue.ToList();
                queue.Clear();
            }
            foreach (var job in dropped)
            {
                job.Status = JobStatus.Cancelled;
                job.JobItem.SetCancelStatus();
            }
            JobItems.SafeRemoveAll(i => i is JobItem j && dropped.Contains(j.Job));
            QueueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Removes the finished jobs and their detail rows from the list.
        /// </summary>
        public void ClearCompleted()
        {
            // A job counts as finished when it is neither Queued nor Running. Detail rows go with
            // it when their ParentId is the job id or starts with it plus a dot: for job "3", a
            // row under "3.Db.Model.Sales" goes, and one under "31" stays.
            var finished = new HashSet<string>(JobItems.OfType<JobItem>().Where(j => j.Status is not (JobStatus.Queued or JobStatus.Running)).Select(j => j.Id));
            JobItems.SafeRemoveAll(i => finished.Contains(i.Id) || (i.ParentId != null && finished.Any(id => i.ParentId == id || i.ParentId.StartsWith(id + "."))));
        }

        /// <summary>
        /// Only stops new jobs from starting; a running job carries on.
        /// </summary>
        public void Pause()
        {
            IsPaused = true;
            QueueChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// StartNext is called here because nothing else would start the waiting queue after a
        /// pause.
        /// </summary>
        public void Resume()
        {
            IsPaused = false;
            QueueChanged?.Invoke(this, EventArgs.Empty);
            StartNext();
        }
    }
}
