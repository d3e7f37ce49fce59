namespace WelriTia.UI.Services;

using System;
using WelriTia.TOMWrapper;

/// <summary>
/// Records modelling actions and generates corresponding macro code.
/// </summary>
internal interface IMacroRecorder
{
    /// <summary>
    /// Starts recording changes and actions made on the given model.
    /// </summary>
    void Start(ITabularModelHandler handler);

    /// <summary>
    /// Stops recording.
    /// </summary>
    void Stop();

    /// <summary>
    /// Raised whenever new macro code is generated.
    /// </summary>
    event EventHandler<MacroCodeGeneratedEventArgs> MacroCodeGenerated;

    /// <summary>
    /// Returns the generated macro code, if any.
    /// </summary>
    string Flush();

    /// <summary>
    /// Tells whether recording is running between Start and Stop.
    /// </summary>
    bool IsRecording { get; }
}
