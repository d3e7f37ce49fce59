/*
 * Immutable view-model shapes: requests to edit an expression or open a field view for an object,
 * expression list rows, and an init-only snapshot of one field's editor state.
 */
using System;
using System.Collections.Generic;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.ViewModels;

internal sealed record BasicExpressionRequest(IExpressionObject Object, ExpressionProperty Property);

internal sealed record BasicViewRequest(BasicFieldKind Kind, ITabularNamedObject Object);

internal sealed record BasicExpressionRow(string Label, string Excerpt, IExpressionObject Object, ExpressionProperty Property, bool IsChanged, bool IsMain)
{
    /// <summary>
    /// Computed on each read from Property, so it has no backing field and takes no part in record
    /// equality.
    /// </summary>
    public ExpressionPropertyType Language => Property.GetExpressionType();
}

internal sealed class BasicFieldState
{
    /// <summary>
    /// Field, Label and Editor are required, so every object initializer must set them.
    /// </summary>
    public required BasicField Field { get; init; }
    public required string Label { get; init; }
    public required BasicEditor Editor { get; init; }
    public object Value { get; init; }
    public bool HasMultipleValues { get; init; }
    public bool IsReadOnly { get; init; }
    public bool IsChanged { get; init; }
    public bool HasDialog { get; init; }
    public string EmptyText { get; init; }
    /// <summary>
    /// The lists default to empty arrays, so they can be enumerated without null checks when an
    /// initializer leaves them unset.
    /// </summary>
    public IReadOnlyList<BasicOption> Options { get; init; } = Array.Empty<BasicOption>();
    public IReadOnlyList<BasicFilterRow> FilterRows { get; init; } = Array.Empty<BasicFilterRow>();
    public IReadOnlyList<BasicExpressionRow> ExpressionRows { get; init; } = Array.Empty<BasicExpressionRow>();
    public IReadOnlyList<BasicListRow> ListRows { get; init; } = Array.Empty<BasicListRow>();
}
