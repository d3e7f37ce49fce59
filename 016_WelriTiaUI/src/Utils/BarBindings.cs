using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using WelriTia.UI.ViewModels;
using WelriTia.UI.Views;

namespace WelriTia.UI.Utils
{
    /// <summary>
    /// Binds bar items to a property of a view model or controller, both ways: the item shows the
    /// property's value, and a change made through the item is written back.
    /// </summary>
    internal static class BarBindings
    {
        /// <summary>
        /// The check item shows the boolean property of the view's view model and sets it when checked or
        /// unchecked; it is enabled while <paramref name="enabled"/> (if given) is true.
        /// </summary>
        public static void Bind(this BarCheckItem item, IViewModelView view, string property, Func<bool> enabled)
        {
            var viewModel = view.ViewModel;
            item.Checked = viewModel.GetValue<bool>(property);
            item.CheckedChanged += (s, e) =>
            {
                if (viewModel.GetValue<bool>(property) != item.Checked) viewModel.SetValue(item.Checked, property);
            };
            if (viewModel is INotifyPropertyChanged notifying)
                notifying.PropertyChanged += (s, e) => { if (e.PropertyName == property) item.Checked = viewModel.GetValue<bool>(property); };
            if (enabled != null) item.Enabled = enabled();
        }

        /// <summary>
        /// The edit item's image combo box lists the values of <paramref name="itemsProperty"/> (with their
        /// descriptions and images) and shows the value of <paramref name="valueProperty"/>; picking a value
        /// sets the property.
        /// </summary>
        public static void Bind<T>(this BarEditItem item, INotifyPropertyChanged source, string valueProperty, string itemsProperty,
            Func<T, string> description, Func<T, int> image)
        {
            var type = source.GetType();
            var value = type.GetProperty(valueProperty);
            var items = type.GetProperty(itemsProperty);
            var updating = false;

            void Refresh()
            {
                updating = true;
                try
                {
                    if (item.Edit is RepositoryItemImageComboBox combo)
                    {
                        combo.Items.BeginUpdate();
                        combo.Items.Clear();
                        foreach (var v in (IEnumerable<T>)items.GetValue(source) ?? Enumerable.Empty<T>())
                            combo.Items.Add(description(v), v, image(v));
                        combo.Items.EndUpdate();
                    }
                    item.EditValue = value.GetValue(source);
                }
                finally { updating = false; }
            }

            source.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == valueProperty || e.PropertyName == itemsProperty) Refresh();
            };
            item.EditValueChanged += (s, e) =>
            {
                if (!updating && item.EditValue is T v && !Equals(v, value.GetValue(source))) value.SetValue(source, v);
            };
            Refresh();
        }
    }
}
