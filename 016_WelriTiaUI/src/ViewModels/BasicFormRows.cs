/*
 * Immutable row records for a form: display-text/value options, table filter rows carrying their
 * role, table and permission, and list rows with changed and current flags.
 */
using System;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.ViewModels
{
    internal sealed record BasicOption(string Text, object Value);

    internal sealed record BasicFilterRow(
        string Name,
        string Filter,
        ModelRole Role,
        Table Table,
        TablePermission Permission)
    {
        /// <summary>
        /// Recomputed from Filter on every read and has no backing field, so it plays no part in
        /// record equality.
        /// </summary>
        public string Excerpt => BasicFormModel.Excerpt(Filter);
    }

    internal sealed record BasicListRow(
        string Name,
        string Detail,
        object Object,
        bool IsChanged,
        bool IsCurrent = false);
}
