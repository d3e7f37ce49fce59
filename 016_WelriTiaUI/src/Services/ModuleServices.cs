// Services that WelriTiaModule.ConfigureServices registers and that no code of the program calls
// yet. Each offers the members the program's code calls on it, none so far; a caller that needs one
// adds it here.
namespace WelriTia.UI.Services
{
    /// <summary>Notices when the program's window becomes active again.</summary>
    internal interface IApplicationActivationMonitor { }
    internal class ApplicationActivationMonitor : IApplicationActivationMonitor { }
}
