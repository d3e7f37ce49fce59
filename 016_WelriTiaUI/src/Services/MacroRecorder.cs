namespace WelriTia.UI.Services;

using System;
using System.Globalization;
using Microsoft.CodeAnalysis.CSharp;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;

/// <summary>Carries a chunk of recorded macro code.</summary>
internal class MacroCodeGeneratedEventArgs : EventArgs
{
    public MacroCodeGeneratedEventArgs(string code) => Code = code;
    public string Code { get; }
}

/// <summary>
/// Records the changes made to a model while it runs, as C# script lines: a property set becomes
/// an assignment on the object's path, a deletion a Delete() call and an added object a comment
/// naming it. Repeated sets of one property of one object are kept as one line, the last value;
/// that line is handed on when another change comes, or by Flush.
/// </summary>
internal class MacroRecorder : IMacroRecorder
{
    private readonly ITelemetry telemetry;
    private ITabularModelHandler handler;
    private string pendingKey;
    private string pendingCode = "";

    public MacroRecorder(ITelemetry telemetry) => this.telemetry = telemetry;

    public bool IsRecording => handler != null;

    public event EventHandler<MacroCodeGeneratedEventArgs> MacroCodeGenerated;

    public void Start(ITabularModelHandler handler)
    {
        if (handler == null) return;
        this.handler = handler;
        handler.ObjectChanged += Handler_ObjectChanged;
        handler.ObjectAdded += Handler_ObjectAdded;
        handler.ObjectDeleted += Handler_ObjectDeleted;
    }

    public void Stop()
    {
        if (handler == null) return;
        handler.ObjectChanged -= Handler_ObjectChanged;
        handler.ObjectAdded -= Handler_ObjectAdded;
        handler.ObjectDeleted -= Handler_ObjectDeleted;
        handler = null;
    }

    public string Flush()
    {
        var code = pendingCode;
        pendingCode = "";
        pendingKey = null;
        return code;
    }

    private void Handler_ObjectChanged(object sender, ObjectChangedEventArgs e)
    {
        if (e.TabularObject is not TabularObject obj) return;
        // A rename is written on the path the object had before it.
        var path = e.PropertyName == "Name" && obj.Collection != null && e.OldValue is string oldName
            ? TabularObjectHelper.GetLinqPath(obj.Collection.Parent) + "." + obj.Collection.CollectionName + "[" + Literal(oldName) + "]"
            : TabularObjectHelper.GetLinqPath(obj);
        var key = path + "." + e.PropertyName;
        var code = $"{path}.{e.PropertyName} = {Literal(e.NewValue)};\n";
        // The same property of the same object set again replaces the line not yet handed on.
        if (key != pendingKey) Emit(Flush());
        pendingKey = e.PropertyName == "Name" ? null : key;
        pendingCode = code;
    }

    private void Handler_ObjectAdded(object sender, ObjectAddedEventArgs e)
    {
        if (e.TabularObject is not TabularObject obj) return;
        Emit(Flush());
        Emit($"// Added {TabularObjectHelper.GetTypeName(obj)}: {TabularObjectHelper.GetLinqPath(obj)}\n");
    }

    private void Handler_ObjectDeleted(object sender, ObjectDeletedEventArgs e)
    {
        if (e.TabularObject is not TabularObject obj) return;
        Emit(Flush());
        Emit($"{TabularObjectHelper.GetLinqPath(obj)}.Delete();\n");
    }

    private void Emit(string code)
    {
        if (string.IsNullOrEmpty(code)) return;
        MacroCodeGenerated?.Invoke(this, new MacroCodeGeneratedEventArgs(code));
    }

    private static string Literal(object value) => value switch
    {
        null => "null",
        string s => SymbolDisplay.FormatLiteral(s, true),
        bool b => b ? "true" : "false",
        Enum en => en.GetType().Name + "." + en,
        TabularObject o => TabularObjectHelper.GetLinqPath(o),
        IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
        _ => SymbolDisplay.FormatLiteral(value.ToString(), true)
    };
}
