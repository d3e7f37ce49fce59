using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WelriTia.Services;
using WelriTia.Shared.BPA;
using WelriTia.Shared.Services;
using WelriTia.UI.Resources;

namespace WelriTia.UI.Services
{
    /// <summary>Runs the Best Practice Analyzer on the open model and keeps its latest results.</summary>
    internal interface IBpaService
    {
        /// <summary>The analyzer with the effective rules (the model's, the user's, the machine's and the built-in ones).</summary>
        Analyzer Analyzer { get; }
        /// <summary>The objects that violate a rule, from the latest run (ignored objects left out).</summary>
        IReadOnlyList<AnalyzerResult> Results { get; }
        /// <summary>Raised after each run, on the thread that ran it.</summary>
        event EventHandler ResultsChanged;
        /// <summary>Runs every rule on the open model now.</summary>
        IReadOnlyList<AnalyzerResult> Analyze();
    }

    /// <summary>
    /// Owns the analyzer: points it at each model that is loaded and, while background analysis is on
    /// (the BackgroundBpa preference), runs it after every finished change, in the background; a run
    /// still going is cancelled by the next. The number of violations shows in the status bar.
    /// </summary>
    internal class BpaService : IBpaService
    {
        private readonly IModelManagerService modelManager;
        private readonly IStatusService statusService;
        private readonly IPreferencesProvider preferencesProvider;
        private CancellationTokenSource running;

        public BpaService(IBpaRuleProvider ruleProvider, IModelManagerService modelManager, IStatusService statusService, IPreferencesProvider preferencesProvider)
        {
            this.modelManager = modelManager;
            this.statusService = statusService;
            this.preferencesProvider = preferencesProvider;
            Analyzer = new Analyzer(ruleProvider);
            modelManager.ModelLoaded += (s, e) => { Analyzer.Model = e.ModelHandler.Model; AnalyzeInBackground(); };
            modelManager.ModelUnloaded += (s, e) => { running?.Cancel(); Analyzer.Model = null; SetResults(new List<AnalyzerResult>()); };
            modelManager.UpdateComplete += (s, e) => AnalyzeInBackground();
        }

        public Analyzer Analyzer { get; }
        public IReadOnlyList<AnalyzerResult> Results { get; private set; } = new List<AnalyzerResult>();
        public event EventHandler ResultsChanged;

        public IReadOnlyList<AnalyzerResult> Analyze()
        {
            running?.Cancel();
            return SetResults(Run(CancellationToken.None));
        }

        private void AnalyzeInBackground()
        {
            if (!preferencesProvider.Current.BackgroundBpa || Analyzer.Model == null) return;
            running?.Cancel();
            var cancellation = running = new CancellationTokenSource();
            Task.Run(() =>
            {
                var results = Run(cancellation.Token);
                if (!cancellation.IsCancellationRequested) SetResults(results);
            });
        }

        private List<AnalyzerResult> Run(CancellationToken token)
        {
            try
            {
                return Analyzer.AnalyzeAll(token).Where(r => r.Object != null && !r.Ignored).ToList();
            }
            catch (Exception) when (token.IsCancellationRequested)
            {
                // The model changed under a cancelled run; the next run reports.
                return new List<AnalyzerResult>();
            }
        }

        private IReadOnlyList<AnalyzerResult> SetResults(List<AnalyzerResult> results)
        {
            Results = results;
            statusService.StatusBpa = Analyzer.Model == null ? string.Empty : string.Format(Strings.BpaStatusMessage, results.Count);
            ResultsChanged?.Invoke(this, EventArgs.Empty);
            return results;
        }
    }
}
