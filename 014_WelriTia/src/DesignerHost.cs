/*
 * Serves as a minimal Windows Forms designer host whose only real work is opening transactions,
 * while most other members return null, false or an empty string, or do nothing. When a designer
 * calls CreateTransaction, the host gets the current model handler through its callback and wraps
 * it in an UndoableDesignerTransaction, which opens an update batch in its constructor.
 * Committing, cancelling or disposing that transaction ends batches until the undo manager's batch
 * depth is back to what it was when the transaction was built.
 */
using System;
using System.ComponentModel.Design;
using Microsoft.AnalysisServices;
using System.Windows.Forms;
using WelriTia.TOMWrapper;
using WelriTia.TOMWrapper.Undo;
using System.ComponentModel;

namespace WelriTia
{
    /// <summary>
    /// One object serves as both the host and its site, and GetService returns that same object
    /// when asked for IDesignerHost.
    /// </summary>
    internal class DesignerHost : IDesignerHost, ISite
    {
        /// <summary>
        /// The handler is not cached, so each transaction uses whichever handler the callback
        /// returns at that moment.
        /// </summary>
        private readonly Func<ITabularModelHandler> GetHandler;
        public DesignerHost(Func<ITabularModelHandler> getHandlerCallback)
        {
            GetHandler = getHandlerCallback;
        }

        /// <summary>
        /// Any type other than IDesignerHost gets null, including types passed to AddService, since
        /// those are never stored.
        /// </summary>
        public object GetService(Type serviceType)
        {
            if (serviceType == typeof(IDesignerHost))
            {
                return this;
            }

            return null;
        }

        #region IDesignerHost Members

        public IComponent Component
        {
            get { return null; }
        }

        public IContainer Container
        {
            get { return null; }
        }

        public bool DesignMode
        {
            get { return false; }
        }

        public string Name
        {
            get { return null; }
            set { }
        }

        public bool Loading
        {
            get { return false; }
        }

        public IComponent RootComponent
        {
            get { return null; }
        }

        public string RootComponentClassName
        {
            get { return string.Empty; }
        }

        public void Activate()
        {
        }

        public IComponent CreateComponent(Type componentClass, string name)
        {
            return null;
        }

        public IComponent CreateComponent(Type componentClass)
        {
            return CreateComponent(componentClass, null);
        }

        public void DestroyComponent(IComponent component) { }

        public IDesigner GetDesigner(IComponent component)
        {
            return null;
        }

        public Type GetType(string typeName)
        {
            return null;
        }

        #endregion

        #region IServiceContainer Members

        /// <summary>
        /// These overloads store nothing, and the shorter overloads below forward to them, so no
        /// added service is ever returned by GetService.
        /// </summary>
        public void AddService(Type serviceType, object serviceInstance, bool promote) {}

        public void AddService(Type serviceType, ServiceCreatorCallback callback, bool promote) {}

        public void AddService(Type serviceType, object serviceInstance)
        {
            AddService(serviceType, serviceInstance, false);
        }

        public void AddService(Type serviceType, ServiceCreatorCallback callback)
        {
            AddService(serviceType, callback, false);
        }

        public void RemoveService(Type serviceType, bool promote) {}

        public void RemoveService(Type serviceType)
        {
            RemoveService(serviceType, false);
        }

        #endregion

        #region IDesignerHost Members

        /// <summary>
        /// Handlers added to these events are dropped, so no subscriber is ever called.
        /// </summary>
        public event EventHandler Activated {
            add { }
            remove { }
        }

        public event EventHandler Deactivated {
            add { }
            remove { }
        }

        public event EventHandler LoadComplete {
            add { }
            remove { }
        }

        public event DesignerTransactionCloseEventHandler TransactionClosed {
            add { }
            remove { }
        }

        public event DesignerTransactionCloseEventHandler TransactionClosing {
            add { }
            remove { }
        }

        public event EventHandler TransactionOpened {
            add { }
            remove { }
        }

        public event EventHandler TransactionOpening {
            add { }
            remove { }
        }

        public bool InTransaction {
            get { return false; }
        }

        public string TransactionDescription {
            get { return string.Empty; }
        }

        public DesignerTransaction CreateTransaction(string description)
        {
            // The parameterless overload passes null here, so an empty description is used for
            // its batch.
            if (description == null) description = string.Empty;
            // Each call opens a new update batch right away, because the transaction constructor
            // calls BeginUpdate.
            return new UndoableDesignerTransaction(description, GetHandler.Invoke());
        }

        public DesignerTransaction CreateTransaction()
        {
            return CreateTransaction(null);
        }

        #endregion
    }

    /// <summary>
    /// A designer transaction that groups the changes made through it into an undoable batch of the model handler.
    /// </summary>
    internal class UndoableDesignerTransaction : DesignerTransaction
    {
        private readonly ITabularModelHandler Handler;
        /// <summary>
        /// Read before BeginUpdate runs, this depth is the floor that the cancel and commit loops
        /// stop at, so batches opened before this transaction stay open.
        /// </summary>
        private readonly int originalBatchDepth;

        public UndoableDesignerTransaction(string description, ITabularModelHandler handler)
        {
            Handler = handler;
            originalBatchDepth = Handler.UndoManager.BatchDepth;
            Handler.BeginUpdate(description, UndoGroup.None);
        }

        protected override void OnCancel()
        {
            // If within a batch we will cancel *all* nested batches but the outermost batch.
            while (Handler.UndoManager.BatchDepth > originalBatchDepth)
            {
                // Differs from the commit loop only in the second argument, which is true here and
                // false there. For example, if the depth was 1 at construction and later updates
                // raised it to 3, this runs twice and stops at 1.
                Handler.EndUpdate(true, true, true);
            }
        }

        protected override void OnCommit()
        {
            // If within a batch we will commit *all* nested batches but the outermost batch.
            while (Handler.UndoManager.BatchDepth > originalBatchDepth)
            {
                // Ends batches one at a time, checking BatchDepth again after each call until it
                // equals the snapshot.
                Handler.EndUpdate(true, false, true);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // After a commit or cancel the depth already equals the snapshot, so this loop does
            // nothing; otherwise any batches still open are ended through the cancel path.
            OnCancel();
            base.Dispose(disposing);
        }
    }
}
