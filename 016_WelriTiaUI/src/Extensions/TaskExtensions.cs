/*
 * Blocks until a task finishes and rethrows the task's own exception instead of an
 * AggregateException, with one method for plain tasks and one that also returns the task's result.
 */
using System;
using System.Threading.Tasks;

namespace WelriTia.UI.Extensions
{
    /// <summary>
    /// https://social.msdn.microsoft.com/Forums/vstudio/en-US/9330da97-7808-41c3-b179-1da86be3ecd0/how-to-use-configureawait-on-mstest-library-apps?forum=asynctaskpfx
    /// </summary>
    public static class TaskExtensions
    {
        public static void WaitAndUnwrapException(this Task task)
        {
            if (task == null)
                throw new ArgumentNullException("task");
            // GetResult on the awaiter waits for completion and surfaces the original exception; a
            // null task is rejected first with ArgumentNullException.
            task.GetAwaiter().GetResult();
        }
        public static TResult WaitAndUnwrapException<TResult>(this Task<TResult> task)
        {
            if (task == null)
                throw new ArgumentNullException("task");
            return task.GetAwaiter().GetResult();
        }
    }
}
