/*
 * Maps each work document type to its persistence rule, caption, default file extension and file
 * dialog filter. Persistence of DAX queries and pivot grids follows the current data-browsing
 * preferences. DocumentsClosedByModelChange uses that persistence test to choose which open
 * documents close when the model changes. Type values the switches do not list throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelriTia.Shared.Services.Documents;
using WelriTia.Shared.Services;
using WelriTia.UI.Resources;
using System.ComponentModel;

namespace WelriTia.UI.Services;

internal static class WorkDocumentTypeExtension {
    public static bool IsPersistent(this IWorkDocumentView view)
        => view.Type.IsPersistent();

    /// <summary>
    /// C# scripts count as persistent and diagrams and DAX scripts do not. DAX queries and pivot
    /// grids count as persistent only when their retain preference is on.
    /// </summary>
    public static bool IsPersistent(this WorkDocumentType type) {
        return type switch {
            WorkDocumentType.CSharpScript => true,
            WorkDocumentType.DaxQuery or WorkDocumentType.PivotGrid => type.IsRetainedAcrossModelChange(),
            WorkDocumentType.Diagram or WorkDocumentType.DaxScript => false,
            _ => throw new NotSupportedException()
        };
    }

    /// <summary>
    /// Example with RetainDaxQueries on and closePersistent false: a diagram is closed, a C# script
    /// stays open, and a DAX query stays open unless closeRetainedDocuments is true. C# scripts are
    /// never closed here unless closePersistent is true.
    /// </summary>
    public static List<IWorkDocumentView> DocumentsClosedByModelChange(this IEnumerable<IWorkDocumentView> documents,
        bool closePersistent, bool closeRetainedDocuments)
        => closePersistent
            ? documents.ToList()
            : documents.Where(v => !v.IsPersistent() || closeRetainedDocuments && v.Type.IsRetainedAcrossModelChange()).ToList();

    /// <summary>
    /// Preferences are read on every call, so a changed setting applies at once. Types without a
    /// retain setting give false rather than throwing.
    /// </summary>
    public static bool IsRetainedAcrossModelChange(this WorkDocumentType type) {
        var pref = PreferencesHelper.Current.DataBrowsing;
        return type switch {
            WorkDocumentType.DaxQuery => pref.RetainDaxQueries,
            WorkDocumentType.PivotGrid => pref.RetainPivotGrids,
            _ => false
        };
    }

    public static string GetCaption(this WorkDocumentType type) => type switch {
        WorkDocumentType.Diagram => Strings.DiagramCaption,
        WorkDocumentType.DaxScript => Strings.DaxScriptCaption,
        WorkDocumentType.PivotGrid => Strings.PivotGridCaption,
        WorkDocumentType.CSharpScript => Strings.CsharpScriptCaption,
        WorkDocumentType.DaxQuery => Strings.DaxQueryCaption,
        _ => throw new NotSupportedException()
    };

    /// <summary>
    /// Extensions have no leading dot.
    /// </summary>
    [Localizable(false)]
    public static string GetDefaultExtension(this WorkDocumentType type) => type switch {
        WorkDocumentType.Diagram => "te3diag",
        WorkDocumentType.DaxScript => "te3daxs",
        WorkDocumentType.PivotGrid => "te3pivot",
        WorkDocumentType.CSharpScript => "csx",
        WorkDocumentType.DaxQuery => "dax",
        _ => throw new NotSupportedException()
    };

    /// <summary>
    /// Each filter pairs the type's own file type with an all-files choice.
    /// </summary>
    public static string GetFilters(this WorkDocumentType type) => type switch {
        WorkDocumentType.Diagram => FileTypeHelper.GetFileTypeFilter(FileType.ModelDiagram, FileType.AllFiles),
        WorkDocumentType.DaxScript => FileTypeHelper.GetFileTypeFilter(FileType.DaxScript, FileType.AllFiles),
        WorkDocumentType.PivotGrid => FileTypeHelper.GetFileTypeFilter(FileType.PivotGrid, FileType.AllFiles),
        WorkDocumentType.CSharpScript => FileTypeHelper.GetFileTypeFilter(FileType.CSharpScript, FileType.AllFiles),
        WorkDocumentType.DaxQuery => FileTypeHelper.GetFileTypeFilter(FileType.DaxQuery, FileType.AllFiles),
        _ => throw new NotSupportedException()
    };
}
