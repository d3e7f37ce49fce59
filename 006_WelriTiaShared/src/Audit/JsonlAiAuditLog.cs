/*
 * Records AI audit events on disk and saves agent scripts alongside them. Write builds the JSON
 * line on the caller's thread, stamping it with time, model name and user, and posts it to an
 * unbounded single-reader channel. One background loop, started in the constructor, drains the
 * channel in batches and appends each batch to that day's file. Flush posts a marker that the loop
 * releases once earlier batches are written, and Dispose completes the channel and waits for the
 * loop; each waits at most five seconds. SaveScript bypasses the queue and writes the script file
 * synchronously, returning its path and SHA-256 hash.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Newtonsoft.Json;
using WelriTia.Shared.Services;
using Log = WelriTia.Shared.Services.Logging.Log;
using LogCategory = WelriTia.Shared.Services.Logging.Category;

namespace WelriTia.Shared.Audit
{
    /// <summary>
    /// The default <see cref="IAiAuditLog"/>.
    ///
    /// Each record is one JSON object appended (with a trailing newline - the JSON Lines format) to
    /// <c>ai-audit-YYYY-MM-DD.jsonl</c> in the audit-log folder, dated by UTC. <see cref="Write"/>
    /// never blocks and never throws: records are queued to a writer task that appends them in batches.
    ///
    /// Retention is a sweep, not a timer: the first write of the session deletes
    /// <c>ai-audit-YYYY-MM-DD.jsonl</c> files older than the retention window (30 days by default,
    /// the <c>AiAuditLogRetentionDays</c> policy; 0 keeps everything) and <c>scripts</c> day-folders
    /// older than that as well.
    ///
    /// A failed write is caught and logged once through <see cref="Log"/> at Info level.
    /// There is no user-facing error path.
    /// </summary>
    internal sealed class JsonlAiAuditLog : IAiAuditLog, IDisposable
    {
        /// <summary>
        /// Used when the policy value is unset or negative, and also when the constructor receives
        /// a negative retentionDays.
        /// </summary>
        public const int DefaultRetentionDays = 30;

        private const string FilePrefix = "ai-audit-";
        private const string FileExtension = ".jsonl";
        private const string DateFormat = "yyyy-MM-dd";
        private const string ScriptsFolderName = "scripts";

        /// <summary>
        /// A pending message to the writer: a record destined for day <see cref="Day"/>, or - with
        /// <see cref="Line"/> null - a flush marker to release once everything before it is on disk.
        /// </summary>
        private readonly record struct Entry(DateTime Day, string Line, TaskCompletionSource Flushed = null);

        /// <summary>
        /// Unbounded, so TryWrite in Write never waits and never fails for lack of room; after
        /// Dispose completes the writer, TryWrite returns false and the entry is dropped.
        /// SingleReader matches the one consumer, WriteLoopAsync.
        /// </summary>
        private readonly Channel<Entry> _queue = Channel.CreateUnbounded<Entry>(
            new UnboundedChannelOptions { SingleReader = true });
        private readonly Task _writerTask;
        private readonly IModelHandlerProvider _models;
        private readonly Func<DateTime> _utcNow;
        private readonly int _retentionDays;
        /// <summary>
        /// Read once at construction; if Environment.UserName throws, every record gets an empty
        /// "user".
        /// </summary>
        private readonly string _user = SafeUserName();
        /// <summary>
        /// Incremented with Interlocked in SaveScript, so two scripts saved within the same second
        /// still get distinct file names. It counts across days for the lifetime of the instance.
        /// </summary>
        private int _scriptSequence;
        /// <summary>
        /// Read and set only by Sweep, which runs only on the writer task through Append.
        /// </summary>
        private bool _sweepDone;
        private bool _failureLogged;
        private bool _disposed;

        public JsonlAiAuditLog(IPolicies policies, IModelHandlerProvider models = null, Func<DateTime> utcNow = null)
            : this(ResolveFolder(policies), ResolveRetentionDays(policies), models, utcNow)
        {
        }

        public JsonlAiAuditLog(string folder, int retentionDays, IModelHandlerProvider models = null,
            Func<DateTime> utcNow = null)
        {
            Folder = folder;
            // A negative window falls back to 30 days; 0 is kept and makes Sweep delete nothing.
            _retentionDays = retentionDays < 0 ? DefaultRetentionDays : retentionDays;
            _models = models;
            // A supplied clock replaces DateTime.UtcNow for record timestamps, file days, script
            // folders and the retention cutoff.
            _utcNow = utcNow ?? (() => DateTime.UtcNow);
            // Started last, after Folder and the clock are set, because the loop and Sweep read
            // both.
            _writerTask = Task.Run(WriteLoopAsync);
        }

        /// <summary>The folder the records are written to.</summary>
        public string Folder { get; }

        /// <summary>
        /// <c>%APPDATA%/GarvoTix/AI/audit</c>.
        /// </summary>
        public static string DefaultFolder =>
            Path.Combine(PreferencesService.TE3AppDataPath, "AI", "audit");

        /// <summary>
        /// The audit-log folder with the policy in effect: a rooted <c>AiAuditLogPath</c> wins;
        /// otherwise the records go to <see cref="DefaultFolder"/>.
        /// </summary>
        public static string ResolveFolder(IPolicies policies)
        {
            var configured = policies.AiAuditLogPath;
            if (string.IsNullOrWhiteSpace(configured))
            {
                return DefaultFolder;
            }

            try
            {
                var folder = configured.Trim();
                // A relative value is not resolved against the working directory; it falls back to
                // the default folder. GetFullPath normalises a rooted value, so "D:\logs\..\audit"
                // becomes "D:\audit".
                return Path.IsPathRooted(folder) ? Path.GetFullPath(folder) : DefaultFolder;
            }
            catch (Exception ex) when (ex is ArgumentException or NotSupportedException or PathTooLongException)
            {
                // Only these path-format exceptions are caught here; any other exception
                // propagates to the caller.
                Log.Info($"[AI audit] The AiAuditLogPath policy value is not a usable path - using the default folder. {ex.Message}", LogCategory.Internal);
                return DefaultFolder;
            }
        }

        /// <summary>The retention window with the policy in effect; unset or negative means 30 days, 0 keeps everything.</summary>
        public static int ResolveRetentionDays(IPolicies policies) =>
            policies.AiAuditLogRetentionDays is { } days && days >= 0 ? days : DefaultRetentionDays;

        /// <summary>Queues the record; the background writer does the disk work.</summary>
        public void Write(AiAuditEvent auditEvent)
        {
            if (_disposed)
            {
                return;
            }

            try
            {
                // One clock reading gives both the record's "ts" and its file day, so an event
                // stamped 23:59:59.999 goes to that day's file even if the batch is appended after
                // midnight.
                var timestamp = _utcNow();
                // Serialising here, on the caller's thread, captures the event's fields at call
                // time; a serialisation failure is caught below and logged once.
                _queue.Writer.TryWrite(new Entry(timestamp.Date, Serialize(auditEvent, timestamp)));
            }
            catch (Exception ex)
            {
                LogFailureOnce(ex);
            }
        }

        public AiAuditScript SaveScript(string script)
        {
            if (_disposed || script is null)
            {
                return null;
            }

            try
            {
                var day = _utcNow();
                // Script folders use the same yyyy-MM-dd UTC day name as the record files, which
                // lets Sweep parse and age them.
                var dayFolder = Path.Combine(Folder, ScriptsFolderName, day.ToString(DateFormat, CultureInfo.InvariantCulture));
                Directory.CreateDirectory(dayFolder);
                var sequence = Interlocked.Increment(ref _scriptSequence);
                // For example, the second script of the session saved at 14:03:07 becomes
                // "140307_2.csx" in that day's folder.
                var path = Path.Combine(dayFolder, $"{day:HHmmss}_{sequence}.csx");
                // Without a byte-order mark, the file holds exactly the bytes that are hashed, so
                // the returned hash can be checked against the file.
                var bytes = new UTF8Encoding(encoderShouldEmitUTF8Identifier: false).GetBytes(script);
                File.WriteAllBytes(path, bytes);
                // Lowercase hex of the SHA-256 digest, always 64 characters.
                var hash = Convert.ToHexString(SHA256.HashData(bytes)).ToLowerInvariant();
                return new AiAuditScript(path, hash);
            }
            catch (Exception ex)
            {
                LogFailureOnce(ex);
                // A failed save returns null, the same result as a disposed log or a null script.
                return null;
            }
        }

        public void Flush()
        {
            if (_disposed)
            {
                return;
            }

            try
            {
                // RunContinuationsAsynchronously stops TrySetResult in the writer loop from
                // running a waiter's continuation inline on the writer task.
                var marker = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
                // A null Line with a Flushed source marks a flush; WriteLoopAsync checks Flushed
                // before it reads Day or Line, so the default Day is never used.
                if (_queue.Writer.TryWrite(new Entry(Day: default, Line: null, Flushed: marker)))
                {
                    // After five seconds the wait gives up and Flush returns, with no sign of
                    // whether the earlier records reached disk.
                    marker.Task.Wait(TimeSpan.FromSeconds(5));
                }
            }
            catch (Exception ex)
            {
                LogFailureOnce(ex);
            }
        }

        public void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            // Set first, so later Write, SaveScript and Flush calls return at once.
            _disposed = true;
            try
            {
                // Completing the writer lets the loop drain what is already queued, then exit when
                // WaitToReadAsync returns false.
                _queue.Writer.TryComplete();
                // If the loop needs more than five seconds, Dispose returns anyway while the task
                // keeps appending whatever remains.
                _writerTask.Wait(TimeSpan.FromSeconds(5));
            }
            catch (Exception ex)
            {
                LogFailureOnce(ex);
            }
        }

        // --- JSON Lines serialization ---

        private string Serialize(AiAuditEvent auditEvent, DateTime timestamp)
        {
            // The fixed keys are inserted first, and the indexer replaces values, so an event
            // field with the same key, such as "user", overwrites the stamped value.
            var record = new Dictionary<string, object>
            {
                ["ts"] = timestamp.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture),
                ["event"] = auditEvent.Name,
                ["surface"] = Wire(auditEvent.Surface),
            };
            if (auditEvent.SessionId is { } sessionId)
            {
                record["sessionId"] = sessionId;
            }
            if (ModelName() is { } model)
            {
                record["model"] = model;
            }
            record["user"] = _user;
            foreach (var (key, value) in auditEvent.Fields)
            {
                // Enum values among the fields are lowercased like "surface", so a value named
                // ReadOnly is written as "readonly".
                record[key] = value is Enum e ? Wire(e) : value;
            }
            return JsonConvert.SerializeObject(record, Formatting.None);
        }

        /// <summary>Lowercase on the wire.</summary>
        private static string Wire(Enum value) => value.ToString().ToLowerInvariant();

        /// <summary>
        /// Any exception while reading the model becomes null, so the model's state can never stop
        /// a record. No provider, no loaded model or an empty name also leave "model" out.
        /// </summary>
        private string ModelName()
        {
            try
            {
                if (_models is null || !_models.IsModelLoaded)
                {
                    return null;
                }

                var name = _models.ModelHandler?.Database?.Name;
                return string.IsNullOrEmpty(name) ? null : name;
            }
            catch (Exception)
            {
                return null;
            }
        }

        // --- writer task ---------------------------------------------------------------------

        private async Task WriteLoopAsync()
        {
            var batch = new StringBuilder();
            var flushMarkers = new List<TaskCompletionSource>();
            // WaitToReadAsync returns false only once the channel is completed and empty, which is
            // how Dispose ends the loop.
            while (await _queue.Reader.WaitToReadAsync().ConfigureAwait(false))
            {
                DateTime day = default;
                batch.Clear();
                flushMarkers.Clear();

                // Drain whatever is queued, keeping one batch per day (in practice a single date).
                while (_queue.Reader.TryPeek(out var next)
                       && (next.Line is null || batch.Length == 0 || next.Day == day)
                       && _queue.Reader.TryRead(out var entry))
                {
                    // The loop condition peeks before reading. It always takes a flush marker and
                    // always takes the first record of a batch, but takes later records only when
                    // they share that record's day; a record for a new day stays queued and starts
                    // the next batch. For example, a queue of [day1 A, marker, day2 B] gives one
                    // pass that writes A and releases the marker, then a second pass for B.
                    if (entry.Flushed is { } marker)
                    {
                        // Markers are released only after this pass's batch is appended, so a
                        // Flush returns after everything queued before it has been written or has
                        // failed.
                        flushMarkers.Add(marker);
                        continue;
                    }

                    day = entry.Day;
                    batch.Append(entry.Line).Append('\n');
                }

                if (batch.Length > 0)
                {
                    // Append catches its own failures, so the markers below are still released
                    // when a write fails.
                    Append(day, batch.ToString());
                }
                foreach (var marker in flushMarkers)
                {
                    marker.TrySetResult();
                }
            }
        }

        private void Append(DateTime day, string lines)
        {
            try
            {
                // The first batch triggers the retention sweep before any file is appended, and
                // only on the writer task.
                Sweep();
                Directory.CreateDirectory(Folder);
                // Each batch opens, appends to and closes the file, so no handle stays open
                // between batches.
                File.AppendAllText(FilePath(day), lines, new UTF8Encoding(encoderShouldEmitUTF8Identifier: false));
            }
            catch (Exception ex)
            {
                LogFailureOnce(ex);
            }
        }

        private string FilePath(DateTime day) =>
            Path.Combine(Folder, FilePrefix + day.ToString(DateFormat, CultureInfo.InvariantCulture) + FileExtension);

        /// <summary>
        /// Retention: on the first write of the session, drop <c>ai-audit-YYYY-MM-DD.jsonl</c>
        /// files older than the window and script day-folders older than that as well.
        /// </summary>
        private void Sweep()
        {
            if (_sweepDone)
            {
                return;
            }
            // Set before any work, so a sweep that fails partway is not retried in this session.
            _sweepDone = true;
            if (_retentionDays == 0)
            {
                return;
            }

            try
            {
                if (!Directory.Exists(Folder))
                {
                    return;
                }

                // With a 30-day window, a file dated 31 days before today is older than the cutoff
                // and is deleted, while one dated exactly 30 days back is kept.
                var cutoff = _utcNow().Date.AddDays(-_retentionDays);

                foreach (var file in Directory.GetFiles(Folder, FilePrefix + "*" + FileExtension))
                {
                    // A name whose date part does not parse, such as "ai-audit-old.jsonl", yields
                    // null and is left alone.
                    var date = DayOf(Path.GetFileNameWithoutExtension(file).Substring(FilePrefix.Length));
                    if (date is { } day && day < cutoff)
                    {
                        File.Delete(file);
                    }
                }

                var scriptsFolder = Path.Combine(Folder, ScriptsFolderName);
                if (!Directory.Exists(scriptsFolder))
                {
                    return;
                }

                foreach (var dayFolder in Directory.GetDirectories(scriptsFolder))
                {
                    var date = DayOf(Path.GetFileName(dayFolder));
                    if (date is { } day && day < cutoff)
                    {
                        // Recursive, so every script saved that day goes with its folder.
                        Directory.Delete(dayFolder, recursive: true);
                    }
                }
            }
            catch (Exception ex)
            {
                LogFailureOnce(ex);
            }
        }

        /// <summary>
        /// Accepts only the exact yyyy-MM-dd form; anything else returns null, so Sweep skips it.
        /// </summary>
        private static DateTime? DayOf(string text) =>
            DateTime.TryParseExact(text, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var day)
                ? day
                : null;

        private static string SafeUserName()
        {
            try
            {
                return Environment.UserName;
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Only the first failure in the instance's lifetime is logged; later ones are dropped
        /// without a log entry, though writes keep being attempted.
        /// </summary>
        private void LogFailureOnce(Exception ex)
        {
            if (_failureLogged)
            {
                return;
            }
            _failureLogged = true;
            Log.Info(
                $"[AI audit] The AI audit log could not be written to '{Folder}' - auditing is disabled for this session. {ex.GetType().Name}: {ex.Message}",
                LogCategory.Internal);
        }
    }
}
