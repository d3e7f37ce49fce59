using System;
using System.Collections.Generic;
using System.Linq;
using WelriTia.TOMWrapper;
using WelriTia.UI.Resources;

namespace WelriTia.UI.ViewModels
{
    /// <summary>
    /// The ends of one relationship while they are edited: a table and a column on each side, held
    /// apart from the model until they are written, with each end's check (the same table on both
    /// sides is an error; columns of different data types, or another relationship between the same
    /// columns, give a warning).
    /// </summary>
    internal sealed class EditRelationshipViewModel : INotifyPropertyValidation
    {
        private readonly SingleColumnRelationship relationship;
        private readonly bool validateOnLoad;
        private readonly Dictionary<string, (ValidationStatus Status, string Message)> checks = new();
        private bool validating;
        private Table fromTable, toTable;
        private Column fromColumn, toColumn;

        private EditRelationshipViewModel(SingleColumnRelationship relationship, bool validateOnLoad)
        {
            this.relationship = relationship;
            this.validateOnLoad = validateOnLoad;
        }

        /// <summary>An editor of the relationship's ends; with validateOnLoad the ends as loaded are
        /// checked at once, else the checks start with the first change.</summary>
        public static EditRelationshipViewModel EditRelationship(SingleColumnRelationship relationship, bool validateOnLoad)
        {
            ArgumentNullException.ThrowIfNull(relationship);
            var editor = new EditRelationshipViewModel(relationship, validateOnLoad);
            editor.Load();
            return editor;
        }

        public event EventHandler<PropertyValidationEventArgs> PropertyValidation;

        public bool Edits(SingleColumnRelationship other) => ReferenceEquals(relationship, other);

        /// <summary>Reads the ends from the relationship again, dropping every pending change.</summary>
        public void Load()
        {
            fromColumn = relationship.FromColumn;
            toColumn = relationship.ToColumn;
            fromTable = fromColumn?.Table;
            toTable = toColumn?.Table;
            validating = validateOnLoad;
            Validate();
        }

        public Table FromTable
        {
            get => fromTable;
            set { fromTable = value; if (fromColumn?.Table != value) fromColumn = null; Changed(); }
        }

        public Table ToTable
        {
            get => toTable;
            set { toTable = value; if (toColumn?.Table != value) toColumn = null; Changed(); }
        }

        public Column FromColumn
        {
            get => fromColumn;
            set { fromColumn = value; if (value != null) fromTable = value.Table; Changed(); }
        }

        public Column ToColumn
        {
            get => toColumn;
            set { toColumn = value; if (value != null) toTable = value.Table; Changed(); }
        }

        public bool IsComplete => fromColumn != null && toColumn != null;

        public bool HasError => checks.Values.Any(c => c.Status == ValidationStatus.Error);

        public (ValidationStatus, string) GetValidation(string propertyName) =>
            checks.TryGetValue(propertyName, out var check) ? check : (ValidationStatus.Ok, null);

        private void Changed()
        {
            validating = true;
            Validate();
        }

        private void Validate()
        {
            var before = new Dictionary<string, (ValidationStatus, string)>(checks);
            checks.Clear();
            if (validating)
            {
                if (fromTable != null && fromTable == toTable)
                    checks[nameof(ToTable)] = (ValidationStatus.Error, Strings.SameTableRelationshipError);
                if (IsComplete && fromColumn.DataType != toColumn.DataType)
                    checks[nameof(ToColumn)] = (ValidationStatus.Warning, Strings.DifferentDataTypeRelationshipWarning);
                else if (IsComplete && relationship.Model.Relationships.OfType<SingleColumnRelationship>().Any(r => r != relationship &&
                    ((r.FromColumn == fromColumn && r.ToColumn == toColumn) || (r.FromColumn == toColumn && r.ToColumn == fromColumn))))
                    checks[nameof(ToColumn)] = (ValidationStatus.Warning, Strings.ExistingRelationshipWarning);
            }
            foreach (var name in new[] { nameof(FromTable), nameof(FromColumn), nameof(ToTable), nameof(ToColumn) })
            {
                before.TryGetValue(name, out var was);
                checks.TryGetValue(name, out var now);
                if (was != now) PropertyValidation?.Invoke(this, new PropertyValidationEventArgs(name));
            }
        }
    }
}
