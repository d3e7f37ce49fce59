/*
 * Lists a job's states: queued and running, followed by four outcomes, including success with an
 * issue.
 */
using System.Windows.Forms;
using WelriTia.TOMWrapper;
using WelriTia.Utils;
using WelriTia.Shared.Services;

namespace WelriTia.Shared.Services
{
    internal enum JobStatus
    {
        Queued,
        Running,
        Succeeded,
        SucceededWithIssue,
        Failed,
        Cancelled
    }
}
