namespace WelriTia.Shared.Services;

/// <summary>
/// Whether an import from WelriTia 2 has been recorded and finished.
/// </summary>
internal enum WelriTia2ImportState
{
    NotRecorded,
    Pending,
    Completed
}
