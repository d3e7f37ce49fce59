using System;

namespace WelriTia.UI.Views
{
    /// <summary>A batch of preview rows was read from the server; ErrorMessage is null when it succeeded.</summary>
    public class PrefetchCompleteEventArgs(string errorMessage, bool isWarning = false) : EventArgs
    {
        public string ErrorMessage { get; } = errorMessage;
        public bool IsWarning { get; } = isWarning;
    }
}
