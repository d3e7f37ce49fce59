/*
 * Holds the state of one child job linked to a parent JobItem, and derives its running time from
 * the Started and Stopped timestamps.
 */
using System;

namespace WelriTia.Shared.Services
{
    internal class ChildJobItem : IJobItem
    {
        internal string ObjectPath { get; set; }
        internal JobItem Parent { get; set; }

        public string Description { get; set; }
        /// <summary>
        /// Null while both stamps are equal, as when both are still MinValue; if Stopped is earlier
        /// than Started, the job counts as running and the time is measured up to DateTime.Now.
        /// </summary>
        public TimeSpan? Duration
        {
            get
            {
                if (Started == Stopped)
                    return null;
                else
                    return Stopped < Started ? DateTime.Now - Started : Stopped - Started;
            }
        }
        public int Id { get; set; }
        public string Name { get; set; }
        public int ParentId { get; set; }
        public long? Progress { get; set; }
        public JobStatus Status { get; set; }
        /// <summary>
        /// MinValue means not yet set, and only code in this assembly can set either stamp.
        /// </summary>
        public DateTime Started { get; internal set; } = DateTime.MinValue;
        public DateTime Stopped { get; internal set; } = DateTime.MinValue;
    }
}
