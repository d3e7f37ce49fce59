using System.ComponentModel;
using System.Drawing.Design;

namespace WelriTia.PropertyGridUI
{
    /// <summary>The dialog that edits one property of the selected objects (the program registers one per property name).</summary>
    public interface ICustomEditor
    {
        bool CanEditMultipleObjects();
        /// <summary>Shows the dialog for the objects; returns the new value, cancel set when the user closed it without OK.</summary>
        object Edit(object instance, string propertyName, object value, out bool cancel);
    }

    /// <summary>The registered custom dialogs, by property name.</summary>
    public static class CustomEditors
    {
        private static readonly Dictionary<string, ICustomEditor> editors = new Dictionary<string, ICustomEditor>(StringComparer.Ordinal);
        public static void Register(string propertyName, ICustomEditor editor) => editors[propertyName] = editor;
        public static ICustomEditor Get(string propertyName) => propertyName != null && editors.TryGetValue(propertyName, out var e) ? e : null;
    }

    /// <summary>A property grid editor ("...") that opens the custom dialog registered for the property; without one it edits nothing.</summary>
    public sealed class CustomDialogEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context) =>
            CustomEditors.Get(context?.PropertyDescriptor?.Name) != null ? UITypeEditorEditStyle.Modal : UITypeEditorEditStyle.None;

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            var editor = CustomEditors.Get(context?.PropertyDescriptor?.Name);
            if (editor == null || (context.Instance is object[] many && many.Length > 1 && !editor.CanEditMultipleObjects())) return value;
            var result = editor.Edit(context.Instance, context.PropertyDescriptor.Name, value, out bool cancel);
            return cancel ? value : result;
        }
    }
}

// Namespaces that the object files import for their parsing and dependency helpers (which now live in Dax.Analyzer).
namespace WelriTia.Parsing { }
namespace WelriTia.TOMWrapper.DependencyAnalysis { }

namespace WelriTia.PropertyGridUI.Converters
{
    /// <summary>Where a custom currency symbol stands in a format string.</summary>
    public enum CurrencySymbolPosition { BeforeNumber, AfterNumber }
}

// Namespaces that the converter files import (their helpers now live beside them).
namespace WelriTia.Extensions { }
namespace WelriTia.UITypeEditors { }
