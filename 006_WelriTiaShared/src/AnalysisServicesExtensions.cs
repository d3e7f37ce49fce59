/*
 * Provides helpers for an Analysis Services and Power BI client: it builds a dataset settings link
 * from a database's connection, and it supplies an interactive sign-in UI that runs a Windows
 * authentication dialog on a thread able to host it. AcquireAuthorizationCodeAsync chooses that
 * thread. From an MTA thread it posts to the stored SynchronizationContext, or uses a one-thread
 * STA scheduler when there is none; otherwise it runs the dialog inline. The dialog's non-public
 * Authenticate method is reached through reflection. CommandLineArgParser joins the process
 * arguments into one string and splits it again with a small state machine that keeps quoted and
 * bracketed text together.
 */
using Microsoft.AnalysisServices.Authentication;
using Microsoft.AnalysisServices.Tabular;
using Microsoft.Identity.Client.Extensibility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using WelriTia.TOMWrapper;
using Database = Microsoft.AnalysisServices.Tabular.Database;

namespace WelriTia.Shared
{
    internal static class AnalysisServicesExtensions
    {
        /// <summary>
        /// Format pattern filled by GetDatasetSettingsUrl: {0} takes the workspace ID and {1} takes
        /// the database ID.
        /// </summary>
        public const string DatasetSettingsUrl = "https://app.powerbi.com/groups/{0}/settings/datasets/{1}";

        /// <summary>
        /// Passes Form.ActiveForm as read at call time, which is null when no form of this
        /// application has focus.
        /// </summary>
        public static ICustomWebUi GetCustomWebUI(SynchronizationContext context, string title) {
            var owner = Form.ActiveForm;
            return new CustomWebUi(context, owner, title);
        }

        /// <summary>
        /// Returns null when the database has no server or its connection yields no Premium
        /// workspace ID; otherwise workspace w1 and database d1 give
        /// .../groups/w1/settings/datasets/d1.
        /// </summary>
        public static string GetDatasetSettingsUrl(this Database database)
        {
            if (database.Server == null) return null;
            var workspaceId = ConnectionInfoExtensions.GetPbiPremiumWorkspaceId(((Server)database.Server).ConnectionInfo);
            if (workspaceId == null) return null;

            return string.Format(DatasetSettingsUrl, workspaceId, database.ID);
        }
    }

    internal partial class CustomWebUi : ICustomWebUi
    {
        private readonly SynchronizationContext context;
        private readonly string title;

        public CustomWebUi(SynchronizationContext context, Form owner, string title)
        {
            this.context = context;
            this.title = title;
        }

        /// <summary>
        /// Completes with the URI the dialog returned, or null if it returned none; result is
        /// written by whichever branch below runs, before it is read at the end.
        /// </summary>
        public async Task<Uri> AcquireAuthorizationCodeAsync(Uri authorizationUri, Uri redirectUri, CancellationToken cancellationToken)
        {
            Uri result = null;

            Action launchBrowser = () =>
            {
                using (var dialog = CreateDialog())
                    result = dialog.Authenticate(authorizationUri, redirectUri);
            };

            Action<object> wrappedBrowserAction = tcs =>
            {
                try
                {
                    using (var dialog = CreateDialog())
                        result = dialog.Authenticate(authorizationUri, redirectUri);
                    ((TaskCompletionSource<object>)tcs).TrySetResult(null);
                }
                catch (Exception e)
                {
                    ((TaskCompletionSource<object>)tcs).TrySetException(e);
                }
            };

            // WinForms dialogs that host browser controls need an STA thread, so an MTA caller has
            // to hand the dialog to another thread.
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.MTA)
            {
                if (context != null)
                {
                    var tcs = new TaskCompletionSource<object>();
                    // Post returns at once, so the TaskCompletionSource signals when the dialog
                    // closes; an exception from the dialog surfaces when tcs.Task is awaited.
                    context.Post(new SendOrPostCallback(wrappedBrowserAction), tcs);
                    await tcs.Task.ConfigureAwait(false);
                }
                else
                {
                    // With no context, a dedicated single STA thread runs the dialog; Wait blocks
                    // the current thread until it finishes, and the using block then disposes the
                    // scheduler.
                    using (var sta = new StaTaskScheduler(1))
                    {
                        try
                        {
                            Task.Factory.StartNew(launchBrowser, cancellationToken, TaskCreationOptions.None, sta).Wait();
                        }
                        catch (AggregateException ex)
                        {
                            // Wait wraps a failure in AggregateException, sometimes nested one
                            // level deeper, so the first inner exception is unwrapped and rethrown
                            // for the caller.
                            var e = ex.InnerExceptions[0];
                            if (e is AggregateException) e = ((AggregateException)e).InnerExceptions[0];
                            throw e;
                        }
                    }
                }
            }
            else
            {
                // The current thread is already STA, so the dialog runs synchronously here.
                launchBrowser();
            }

            return await Task.Factory.StartNew(() => result).ConfigureAwait(false);
        }
    }

    internal static class AadWindowsInteractiveAuthenticationDialogExtensions
    {
        public static Uri Authenticate(this AadWindowsInteractiveAuthenticationDialog dialog, Uri authorizationUri, Uri redirectUri)
        {
            // Authenticate is non-public on the dialog type, so it is found by name with instance
            // and non-public binding flags; Invoke wraps anything it throws in
            // TargetInvocationException, and a return value that is not a Uri becomes null.
            var authenticate = typeof(AadWindowsInteractiveAuthenticationDialog).GetMethod("Authenticate", BindingFlags.Instance | BindingFlags.NonPublic);
            return authenticate.Invoke(dialog, new object[] { authorizationUri, redirectUri }) as Uri;
        }
    }

    internal static class CommandLineArgParser
    {
        public static List<string> ParseArgs(string[] originalArgs)
        {
            // Re-quotes every argument that contains a space and is not already wrapped in double
            // quotes, so the split keeps it whole; for example, [-S, my script.cs] becomes -S "my
            // script.cs" and parses back into the same two tokens.
            string args = string.Join(" ", originalArgs.Select(arg => arg.Contains(" ") && (!arg.StartsWith("\"") || !arg.EndsWith("\"")) ? "\"" + arg + "\"" : arg)).Trim();

            var result = new List<string>();

            // tokenStart is the index where the pending token begins; quote handling moves it past
            // the opening quote.
            int currentState = 0;
            int tokenStart = 0;
            for (int idx = 0; idx < args.Length; idx++)
            {
                switch (currentState)
                {
                    case 0: // not in quote or square bracket
                        if (args[idx] == ' ')
                        {
                            // A space ends the pending token; a run of spaces yields empty slices,
                            // which are skipped.
                            if (tokenStart >= 0 && idx > tokenStart)
                            {
                                var newToken = args.Substring(tokenStart, idx - tokenStart).Trim();
                                if (!String.IsNullOrWhiteSpace(newToken)) result.Add(newToken);
                            }
                            tokenStart = idx + 1;
                        }
                        if (args[idx] == '"')
                        {
                            tokenStart = idx + 1;
                            currentState = 1;
                        }
                        if (args[idx] == '\'')
                        {
                            tokenStart = idx + 1;
                            currentState = 2;
                        }
                        // Unlike quotes, a bracket leaves tokenStart where it is, so the brackets
                        // and any spaces between them stay in the token; for example, -O [My
                        // Table] yields "-O" and "[My Table]".
                        if (args[idx] == '[')
                        {
                            currentState = 3;
                        }
                        break;
                    case 1: // in quote
                        if (args[idx] == '"' && (idx == args.Length - 1 || args[idx + 1] != '"'))
                        {
                            // The token excludes both quote characters, and whitespace just inside
                            // them is trimmed.
                            var newToken = args.Substring(tokenStart, idx - tokenStart).Replace("\"\"", "\"").Trim();
                            if (!String.IsNullOrWhiteSpace(newToken)) result.Add(newToken);
                            tokenStart = idx + 1;
                            currentState = 0;
                        }
                        break;
                    case 2: // in single quote
                        if (args[idx] == '\'' && (idx == args.Length - 1 || args[idx + 1] != '\''))
                        {
                            var newToken = args.Substring(tokenStart, idx - tokenStart).Replace("''", "'").Trim();
                            if (!String.IsNullOrWhiteSpace(newToken)) result.Add(newToken);
                            tokenStart = idx + 1;
                            currentState = 0;
                        }
                        break;
                    case 3: // in square bracket
                        if (args[idx] == ']')
                        {
                            currentState = 0;
                        }
                        break;
                    default:
                        break;
                }
            }
            // Emits whatever follows the last delimiter, including the text of an unclosed quote
            // or bracket.
            if (tokenStart >= 0 && tokenStart < args.Length)
            {
                var newToken = args.Substring(tokenStart).Trim();
                if (!String.IsNullOrWhiteSpace(newToken)) result.Add(newToken);

            }
            return result;
        }

    }
}
