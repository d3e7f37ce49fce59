// Stands in for DevExpress: editor registration (DevExpress.XtraEditors.Registrator), the editor painter and view info
// classes it names, the bar-object contract of floating bar forms (DevExpress.XtraBars) and server-mode event args (DevExpress.Data).
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraEditors.ViewInfo
{
    public class BaseEditViewInfo { }
    public class TextEditViewInfo : BaseEditViewInfo { }
}

namespace DevExpress.XtraEditors.Drawing
{
    public class BaseEditPainter { }
    public class TextEditPainter : BaseEditPainter { }
}

namespace DevExpress.XtraEditors.Registrator
{
    /// <summary>Names the static method that registers a custom editor with <see cref="EditorRegistrationInfo"/>.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class UserRepositoryItemAttribute : Attribute
    {
        public UserRepositoryItemAttribute(string registerMethodName) { RegisterMethodName = registerMethodName; }
        public string RegisterMethodName { get; }
    }

    public class EditorClassInfo
    {
        public EditorClassInfo(string name, Type editorType, Type repositoryType, Type viewInfoType, Drawing.BaseEditPainter painter, bool designTimeVisible)
        { Name = name; EditorType = editorType; RepositoryType = repositoryType; ViewInfoType = viewInfoType; Painter = painter; DesignTimeVisible = designTimeVisible; }
        public string Name { get; }
        public Type EditorType { get; }
        public Type RepositoryType { get; }
        public Type ViewInfoType { get; }
        public Drawing.BaseEditPainter Painter { get; }
        public bool DesignTimeVisible { get; }
    }

    public class EditorClassInfoCollection : Collection<EditorClassInfo>
    {
        public EditorClassInfo this[string name] => this.FirstOrDefault(e => e.Name == name);
        /// <summary>Registering a name again replaces the earlier entry.</summary>
        protected override void InsertItem(int index, EditorClassInfo item)
        {
            var old = this[item.Name];
            if (old != null) { var i = IndexOf(old); RemoveAt(i); if (i < index) index--; }
            base.InsertItem(Math.Min(index, Count), item);
        }
    }

    public class EditorRegistrationInfo
    {
        public static EditorRegistrationInfo Default { get; } = new EditorRegistrationInfo();
        public EditorClassInfoCollection Editors { get; } = new EditorClassInfoCollection();
        /// <summary>Creates the editor registered under the repository item's type, if any.</summary>
        public Control CreateEditor(Type repositoryType) => Editors.FirstOrDefault(e => e.RepositoryType == repositoryType) is { } info ? (Control)Activator.CreateInstance(info.EditorType) : null;
    }
}

namespace DevExpress.XtraBars
{
    /// <summary>Arguments of a mouse action seen by a bar object while a menu is open.</summary>
    public class MouseInfoArgs : EventArgs
    {
        public MouseInfoArgs(MouseEventArgs e) { Button = e.Button; Clicks = e.Clicks; Location = e.Location; Delta = e.Delta; }
        public MouseButtons Button { get; }
        public int Clicks { get; }
        public System.Drawing.Point Location { get; }
        public int Delta { get; }
    }

    /// <summary>A window that belongs to the bar system: open menus stay open while it is clicked or focused, as it answers.</summary>
    public interface IBarObject
    {
        bool IsBarObject { get; }
        bool ShouldCloseOnLostFocus(Control newFocus);
        BarMenuCloseType ShouldCloseMenuOnClick(MouseInfoArgs e, Control child);
        bool ShouldCloseOnOuterClick(Control control, MouseInfoArgs e);
    }
}

namespace DevExpress.Data
{
    public class ServerModeExceptionThrownEventArgs : EventArgs
    {
        public ServerModeExceptionThrownEventArgs(Exception exception) { Exception = exception; }
        public Exception Exception { get; }
    }
    public delegate void ServerModeExceptionThrownEventHandler(object sender, ServerModeExceptionThrownEventArgs e);
}
