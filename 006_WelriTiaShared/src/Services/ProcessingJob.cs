/*
 * Defines the refresh jobs that the processing service queues and the event arguments it raises
 * about them. Each job keeps a RefreshConfig, scripts a TMSL refresh of its objects with
 * JsonScripter, passes the script through RefreshScriptHelper.EnhanceRefreshTmsl and executes it
 * on the server. A result with errors becomes a ProcessingJobException; otherwise the result's
 * warnings are stored for the service to report. The extension methods let callers queue a refresh
 * from a bare RefreshType by building a RefreshConfig with fixed remaining arguments.
 */
using Microsoft.AnalysisServices;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Runtime.CompilerServices;
using WelriTia.Shared.AdvancedRefresh;
using WelriTia.TOMWrapper;
using WelriTia.Utils;
using A = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.Shared.Services
{
    internal class ProcessingJobEventArgs
    {
        internal ProcessingJobEventArgs(ProcessingJob job)
        {
            Job = job;
        }

        public ProcessingJob Job { get; private set; }
    }

    internal class ProcessingJobProgressEventArgs : ProcessingJobEventArgs
    {
        /// <summary>
        /// RowsProcessed carries the progress event's IntegerData as the service passes it.
        /// </summary>
        internal ProcessingJobProgressEventArgs(ProcessingJob job, long? rowsProcessed) : base(job)
        {
            RowsProcessed = rowsProcessed;
        }

        public long? RowsProcessed { get; private set; }
    }

    internal class ProcessingJobFailedEventArgs : ProcessingJobEventArgs
    {
        internal ProcessingJobFailedEventArgs(ProcessingJob job, string errorMessage) : base(job)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; private set; }
    }

    /// <summary>
    /// Base of all refresh jobs; the service sets RequestID, JobItem and Status, and calls Run once
    /// on a worker thread, where failure is signalled by throwing.
    /// </summary>
    internal abstract class ProcessingJob
    {
        protected readonly RefreshConfig config;
        public ProcessingJob(RefreshConfig config)
        {
            this.config = config;
        }

        public abstract string Description { get; }
        public string RequestID { get; set; }

        internal JobItem JobItem { get; set; }
        /// <summary>
        /// MinValue when no row is attached or the row has not stopped.
        /// </summary>
        public DateTime Stopped => JobItem?.Stopped ?? DateTime.MinValue;
        public RefreshType RefreshType => config.RefreshType;
        /// <summary>
        /// Starts empty; Run replaces it with the server's warnings on success, and the service
        /// counts them to choose SucceededWithIssue.
        /// </summary>
        public IImmutableList<string> Warnings { get; protected set; } = ImmutableList<string>.Empty;
        public JobStatus Status { get; internal set; }
        internal abstract IEnumerable<A.NamedMetadataObject> GetObjects();
        internal abstract void Run();

        /// <summary>
        /// Gives the runtime type name plus the refresh type, e.g.
        /// "WelriTia.Shared.Services.TableProcessingJob:Full".
        /// </summary>
        public override string ToString() => base.ToString() + ":" + config.RefreshType.ToString();
    }

    internal class ModelProcessingJob : ProcessingJob
    {
        private readonly string description;
        private readonly A.Model model;
        public ModelProcessingJob(A.Model model, RefreshConfig config) : base(config)
        {
            this.model = model;
            // Fills the localized model template with the refresh type name passed through
            // StringHelper.SplitCamelCase.
            description = string.Format(Localization.Strings.ModelRefreshDescription, StringHelper.SplitCamelCase(config.RefreshType.ToString()));
        }

        /// <summary>
        /// Description for this job that will be shown in the process queue.
        /// </summary>
        public override string Description => this.description;

        /// <summary>
        /// The model is the only object, so progress handling takes its model from here.
        /// </summary>
        internal override IEnumerable<A.NamedMetadataObject> GetObjects()
        {
            yield return model;
        }

        internal override void Run()
        {
            // Scripts a refresh of the whole database that contains the model.
            var script = A.JsonScripter.ScriptRefresh(model.Database, config.RefreshType);
            script = RefreshScriptHelper.EnhanceRefreshTmsl(script, config);
            var result = model.Server.Execute(script);
            // Errors in the result are thrown, so RunJob marks the job Failed, or Cancelled after
            // a cancel request.
            if (result.ContainsErrors)
            {
                throw new ProcessingJobException(result.GetMessages(), Array.Empty<object>());
            }
            Warnings = result.GetWarnings();
        }
    }


    internal class TableProcessingJob : ProcessingJob
    {
        private readonly string description;
        private readonly IList<A.NamedMetadataObject> tables;
        /// <summary>
        /// The tables are copied into a list once; the description uses the count and the first
        /// name, so at least one table is needed.
        /// </summary>
        public TableProcessingJob(IEnumerable<A.Table> tables, RefreshConfig config) : base(config)
        {
            this.tables = new List<A.NamedMetadataObject>(tables);
            description = Smart.Format(Localization.Strings.TableRefreshDescription, StringHelper.SplitCamelCase(config.RefreshType.ToString()), this.tables.Count, this.tables[0].Name);
        }

        /// <summary>
        /// Description for this job that will be shown in the process queue.
        /// </summary>
        public override string Description => this.description;

        internal override IEnumerable<A.NamedMetadataObject> GetObjects()
        {
            return tables;
        }

        /// <summary>
        /// One script covers all tables in a single server command, reached through the first
        /// table's model, so all tables are taken to live on that server.
        /// </summary>
        internal override void Run()
        {
            var script = A.JsonScripter.ScriptRefresh(this.tables, config.RefreshType);
            script = RefreshScriptHelper.EnhanceRefreshTmsl(script, config);

            // Need model instance:
            var result = this.tables[0].Model.Server.Execute(script);
            if (result.ContainsErrors)
            {
                throw new ProcessingJobException(result.GetMessages());
            }
            Warnings = result.GetWarnings();
        }
    }

    internal class PartitionProcessingJob : ProcessingJob
    {
        private readonly string description;
        private readonly IList<A.NamedMetadataObject> partitions;
        /// <summary>
        /// Same shape as the table job: one script run on the first partition's model server, and
        /// at least one partition is required for the description.
        /// </summary>
        public PartitionProcessingJob(IEnumerable<A.Partition> partitions, RefreshConfig config) : base(config)
        {
            this.partitions = new List<A.NamedMetadataObject>(partitions);
            description = Smart.Format(Localization.Strings.PartitionRefreshDescription, StringHelper.SplitCamelCase(config.RefreshType.ToString()), this.partitions.Count, this.partitions[0].Name);
        }

        /// <summary>
        /// Description for this job that will be shown in the process queue.
        /// </summary>
        public override string Description => this.description;

        internal override IEnumerable<A.NamedMetadataObject> GetObjects()
        {
            return partitions;
        }

        internal override void Run()
        {
            var script = A.JsonScripter.ScriptRefresh(this.partitions, config.RefreshType);

            script = RefreshScriptHelper.EnhanceRefreshTmsl(script, config);

            // Need model instance:
            var result = this.partitions[0].Model.Server.Execute(script);
            if (result.ContainsErrors)
            {
                throw new ProcessingJobException(result.GetMessages());
            }
            Warnings = result.GetWarnings();
        }
    }

    /// <summary>
    /// Shortcuts that wrap a RefreshType in a RefreshConfig with the same fixed arguments and
    /// forward to the matching service overload.
    /// </summary>
    internal static class ModelProcessingServiceExtensions
    {
        public static void QueueProcessing(this IModelProcessingService service, IEnumerable<Partition> partitions, RefreshType refreshType)
        {
            service.QueueProcessing(partitions, new RefreshConfig(refreshType, true, null, null, null));
        }
        public static void QueueProcessing(this IModelProcessingService service, Partition partition, RefreshType refreshType)
        {
            service.QueueProcessing(partition, new RefreshConfig(refreshType, true, null, null, null));
        }
        public static void QueueProcessing(this IModelProcessingService service, IEnumerable<Table> tables, RefreshType refreshType)
        {
            service.QueueProcessing(tables, new RefreshConfig(refreshType, true, null, null, null));
        }
        public static void QueueProcessing(this IModelProcessingService service, Table table, RefreshType refreshType)
        {
            service.QueueProcessing(table, new RefreshConfig(refreshType, true, null, null, null));
        }
        public static void QueueProcessing(this IModelProcessingService service, RefreshType refreshType)
        {
            service.QueueProcessing(new RefreshConfig(refreshType, true, null, null, null));
        }
    }
}
