/*
 * Wraps two delegates bound to one Scintilla editor as an ICommand. Execute runs the action on
 * that editor, and CanExecute runs the predicate again on every read, so its answer follows the
 * editor's current state.
 */
using ScintillaNET;
using System;

namespace SydeLor.Commands;

public class SimpleCommand : ICommand
{
    private readonly ScintillaBase editor;
    private readonly Action<ScintillaBase> execute;
    private readonly Func<ScintillaBase, bool> canExecute;

    public int Command { get; private set; }
    public string Name { get; }
    public bool CanExecute => canExecute.Invoke(editor);
    public bool Visible { get; }

    /// <summary>
    /// Forwards to the full constructor with visible set to true.
    /// </summary>
    public SimpleCommand(ScintillaBase editor
        , int command, string name
        , Action<ScintillaBase> execute
        , Func<ScintillaBase, bool> canExecute) :
        this(editor, command, name, true, execute, canExecute)
    { }

    /// <summary>
    /// Stores the editor and both delegates as given, with no null checks.
    /// </summary>
    public SimpleCommand(ScintillaBase editor
        , int command, string name
        , bool visible
        , Action<ScintillaBase> execute
        , Func<ScintillaBase, bool> canExecute)
    {
        this.editor = editor;
        this.Name = name;
        this.execute = execute;
        this.canExecute = canExecute;
        Visible = visible;
        this.Command = command;
    }

    public void Execute()
    {
        this.execute(this.editor);
    }
}
