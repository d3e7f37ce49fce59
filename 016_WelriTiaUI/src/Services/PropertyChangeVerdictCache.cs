using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.XtraVerticalGrid.Rows;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Services
{
    /// <summary>
    /// One property of the property grid asked about: the object(s) shown (an array when several are
    /// selected), the property, and, for a nested property, the object and property it sits under.
    /// </summary>
    internal sealed record PropertyChangeQuery(object Instance, PropertyDescriptor Descriptor, object ParentInstance, PropertyDescriptor ParentDescriptor);

    /// <summary>
    /// Whether a property of the property grid changed in this session, as the model's change index
    /// says, kept per row and per property until the index changes or the owner invalidates it. A
    /// top-level property is changed when it changed on any selected object; a nested property is
    /// changed when the property it sits under changed on its object.
    /// </summary>
    internal sealed class PropertyChangeVerdictCache(IModelChangeIndexService changes)
    {
        private readonly Dictionary<BaseRow, bool> rows = new();
        private readonly Dictionary<(object, string, object, string), bool> queries = new();

        public void Attach() => changes.Changed += Changes_Changed;

        public void Detach() => changes.Changed -= Changes_Changed;

        public void Invalidate()
        {
            rows.Clear();
            queries.Clear();
        }

        public bool IsChanged(BaseRow row, Func<BaseRow, PropertyChangeQuery> buildQuery)
        {
            if (rows.TryGetValue(row, out var changed)) return changed;
            return rows[row] = IsChanged(buildQuery(row));
        }

        public bool IsChanged(PropertyChangeQuery query)
        {
            if (query?.Descriptor == null) return false;
            var key = (query.Instance, query.Descriptor.Name, query.ParentInstance, query.ParentDescriptor?.Name);
            if (queries.TryGetValue(key, out var changed)) return changed;
            return queries[key] = query.ParentDescriptor == null
                ? AnyChanged(query.Instance, query.Descriptor.Name)
                : AnyChanged(query.ParentInstance, query.ParentDescriptor.Name);
        }

        private bool AnyChanged(object instance, string propertyName) =>
            (instance as object[] ?? [instance]).OfType<ITabularObject>().Any(o => changes.IsPropertyChanged(o, propertyName));

        private void Changes_Changed(object sender, EventArgs e) => Invalidate();
    }
}
