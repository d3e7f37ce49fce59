/*
 * Represents a table group as a folder node that holds no tables itself. Its children are found on
 * each call by matching each table's TableGroup against the group name, and the group is
 * registered in Model.TableGroups under that name. Renaming rewrites those tables and re-keys the
 * registration, and deletion is always refused.
 */
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using WelriTia.TOMWrapper.Extensions;

namespace WelriTia.TOMWrapper
{
    public class TableGroup : ITabularObjectContainer
    {
        [Browsable(false)]
        public int MetadataIndex => 0;
        public ObjectType ObjectType => ObjectType.Folder;

        [Browsable(false)]
        public Model Model { get; }

        // Not used for these objects
        [Browsable(false)]
        public bool IsRemoved => false;
        void ITabularObject.ReapplyReferences() { }
        void ITabularNamedObject.RemoveReferences() { }

        private string name;
        public string Name
        {
            get => name;
            set
            {
                // Null or whitespace names are ignored silently rather than rejected.
                if (string.IsNullOrWhiteSpace(value)) return;
                Model.Handler.BeginUpdate("Table Group name");
                // Tables are retagged while the field still holds the old name, because the filter
                // compares against that field.
                foreach (var tbl in Model.Tables.Where(t => t.TableGroup.EqualsI(name)))
                {
                    tbl.TableGroup = value;
                }
                // The dictionary entry moves from the old key to the new one, and any existing
                // group under the new name is overwritten.
                Model.TableGroups.Remove(name);
                name = value;
                Model.TableGroups[name] = this;
                Model.Handler.EndUpdate(true);
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("name"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        TabularModelHandler IHandlerObject.Handler => Model.Handler;

        internal TableGroup(Model model, string name)
        {
            this.Model = model;
            this.name = name;
        }

        const string DeleteErrorMessage = "Table groups cannot be deleted. Remove all tables from this group to get rid of it.";

        public bool CanDelete() => false;
        public bool CanDelete(out string message)
        {
            message = DeleteErrorMessage;
            return false;
        }

        public bool CanEditName() => true;

        public void Delete()
        {
            throw new NotSupportedException(DeleteErrorMessage);
        }

        public IEnumerable<ITabularNamedObject> GetChildren()
        {
            return Model.Tables.Where(t => t.TableGroup.EqualsI(name));
        }
    }
}
