/*
 * A document view's caption, disposal state, sequence id and a dirty flag measured against a save
 * point.
 */
using System;

namespace WelriTia.Shared.Services.Documents;

internal interface IDocumentView
{
    bool IsDirty { get; }
    event EventHandler DirtyChanged;

    string Caption { get; set; }

    void SetSavePoint();

    bool IsDisposed { get; }
    int SequenceId { get; }
}
