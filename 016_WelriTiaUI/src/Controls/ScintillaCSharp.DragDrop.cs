using System;
using System.Windows.Forms;

namespace WelriTia.UI.Controls
{
    /// <summary>A drop on the editor: a handler sets the text to insert where the data was dropped.</summary>
    public class DragEventArgsEx : DragEventArgs
    {
        public DragEventArgsEx(DragEventArgs e, int position)
            : base(e.Data, e.KeyState, e.X, e.Y, e.AllowedEffect, e.Effect) => Position = position;

        /// <summary>Text position under the drop point.</summary>
        public int Position { get; }

        /// <summary>Inserted at <see cref="Position"/> when set.</summary>
        public string InsertText { get; set; }
    }

    public partial class ScintillaCSharp
    {
        /// <summary>Raised on a drop, with the text position under it; the text a handler gives is inserted there.</summary>
        public event EventHandler<DragEventArgsEx> DragDropEx;

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);
            if (ReadOnly) return;
            var args = new DragEventArgsEx(drgevent, GetCharIndexFromPosition(PointToClient(new Point(drgevent.X, drgevent.Y))));
            DragDropEx?.Invoke(this, args);
            if (string.IsNullOrEmpty(args.InsertText)) return;
            InsertText(args.Position, args.InsertText);
            Position = args.Position + args.InsertText.Length;
        }
    }
}
