/*
 * Shows the model's messages in a read-only grid and keeps it current. The messages service's
 * MessagesChanged event triggers a refresh, moved onto the UI thread when it is raised on another
 * thread. The refresh copies the service's messages into Messages and binds the grid to that copy.
 * Double-clicking a row hands its message to the navigation service, and FocusMessage looks a
 * message up in the same copy. Without a messages service, as in the designer, the grid is built
 * but never filled or subscribed.
 */
using System;
using System.Linq;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using WelriTia.Shared.Services.Messages;
using WelriTia.UI.Services;
using WelriTia.UI.Utils;

namespace WelriTia.UI.Views
{
    /// <summary>
    /// The Messages tool window: the model's messages (the errors and warnings of its DAX and of the
    /// server, and those the open editors post), one row each; double-clicking a row goes to the object
    /// (or the editor text) the message is about.
    /// </summary>
    internal class MessagesView : BaseUIView, IToolView
    {
        private readonly IModelMessagesService modelMessagesService;
        private readonly IMessageNavigationService messageNavigationService;
        private readonly GridControl grid = new() { Dock = DockStyle.Fill, Name = "gridMessages" };
        private readonly GridView gridView = new();

        /// <summary>
        /// Resolves both services from the container, or passes null for both in the designer; the
        /// internal constructor receives them directly.
        /// </summary>
        public MessagesView() : this(Program.DesignMode ? null : Program.DI<IModelMessagesService>(),
            Program.DesignMode ? null : Program.DI<IMessageNavigationService>()) { }

        internal MessagesView(IModelMessagesService modelMessagesService, IMessageNavigationService messageNavigationService)
        {
            this.modelMessagesService = modelMessagesService;
            this.messageNavigationService = messageNavigationService;
            // The resource key is built from the tool view type, so Messages looks up
            // "ToolViewMessages"; a missing resource gives the caption "Messages".
            Caption = Resources.Strings.ResourceManager.GetString("ToolView" + Type) ?? "Messages";
            grid.MainView = gridView;
            gridView.OptionsBehavior.Editable = false;
            gridView.OptionsView.ShowGroupPanel = false;
            // Each column binds to a ModelMessage property through nameof, so renaming the
            // property also renames the binding.
            gridView.Columns.AddVisible(nameof(ModelMessage.MessageType), DesignerStrings.MessagesView_colMessageType_Caption);
            gridView.Columns.AddVisible(nameof(ModelMessage.SourceName), DesignerStrings.MessagesView_colObject1_Caption);
            gridView.Columns.AddVisible(nameof(ModelMessage.ObjectDetails), DesignerStrings.MessagesView_colObject2_Caption);
            gridView.Columns.AddVisible(nameof(ModelMessage.Message), DesignerStrings.MessagesView_colMessage1_Caption);
            gridView.Columns.AddVisible(nameof(ModelMessage.Line), DesignerStrings.MessagesView_colLineNum_Caption);
            gridView.Columns.AddVisible(nameof(ModelMessage.Column), DesignerStrings.MessagesView_colColNum_Caption);
            gridView.Columns.AddVisible(nameof(ModelMessage.CausedBy), DesignerStrings.MessagesView_colCausedBy_Caption);
            gridView.DoubleClick += (s, e) => GoToFocusedMessage();
            Controls.Add(grid);
            // Only a live service is subscribed and read; with null the grid stays empty.
            if (modelMessagesService != null)
            {
                modelMessagesService.MessagesChanged += ModelMessagesService_MessagesChanged;
                RefreshMessages();
            }
        }

        public ToolViewType Type => ToolViewType.Messages;

        /// <summary>The messages listed, in the order shown.</summary>
        internal System.Collections.Generic.IReadOnlyList<ModelMessage> Messages { get; private set; } = [];

        private void ModelMessagesService_MessagesChanged(object sender, EventArgs e)
        {
            // The event can still arrive after disposal, and a disposed control can't take
            // BeginInvoke.
            if (IsDisposed) return;
            // BeginInvoke queues the refresh on the UI thread without blocking the thread that
            // raised the event.
            if (InvokeRequired) BeginInvoke(new Action(RefreshMessages));
            else RefreshMessages();
        }

        private void RefreshMessages()
        {
            // ToList takes a snapshot, so the grid and FocusMessage work on the same list while
            // the service's collection changes.
            Messages = modelMessagesService.ModelMessages.ToList();
            grid.DataSource = Messages;
        }

        /// <summary>Goes to the message of the focused row (the double-click on a row).</summary>
        internal void GoToFocusedMessage()
        {
            // With no focused row, GetFocusedRow gives no ModelMessage and nothing happens.
            if (gridView.GetFocusedRow() is ModelMessage message) messageNavigationService.NavigateToMessage(message);
        }

        /// <summary>Focuses the row of the message.</summary>
        internal void FocusMessage(ModelMessage message)
        {
            // The message's index in the snapshot is used as the row handle; a message that isn't
            // listed gives -1 and leaves the focus unchanged.
            var index = Messages.ToList().IndexOf(message);
            if (index >= 0) gridView.FocusedRowHandle = index;
        }

        protected override void Dispose(bool disposing)
        {
            // Unsubscribing stops the service from holding on to this view and calling it after
            // disposal.
            if (disposing && modelMessagesService != null) modelMessagesService.MessagesChanged -= ModelMessagesService_MessagesChanged;
            base.Dispose(disposing);
        }
    }
}
