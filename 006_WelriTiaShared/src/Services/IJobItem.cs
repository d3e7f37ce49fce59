/*
 * Read-only view of one processing job: identity, optional parent link, status, and nullable
 * progress, start time and duration.
 */
using System;
using Microsoft.AnalysisServices.Tabular;

namespace WelriTia.Shared.Services
{
    internal interface IJobItem
    {
        string Description { get; }
        TimeSpan? Duration { get; }
        string Id { get; }
        string Name { get; }
        string ParentId { get; }
        long? Progress { get; }
        JobStatus Status { get; }
        DateTime? StartTime { get; }
    }
}
