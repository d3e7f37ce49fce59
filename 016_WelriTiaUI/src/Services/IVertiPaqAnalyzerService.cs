/*
 * Declares the UI contract for VertiPaq analysis: an update event, VPAX preloading, and the
 * current Dax model and summary.
 */
using Dax.Metadata;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Services;

internal interface IVertiPaqAnalyzerService : ISharedVertiPaqAnalyzerService
{
    event EventHandler VertiPaqAnalyzerUpdate;

    PreloadVpaxResult PreloadVpax(string path);

    Dax.Metadata.Model DaxModel { get; }

    VpaSummary VpaSummary { get; }
}
