using System;
using System.Threading;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;

namespace WelriTia.AI;

/// <summary>
/// Listens to the live model handler's object events and routes them into the current chat conversation's
/// pending model changes, if any.
/// </summary>
/// <remarks>
/// Recording is skipped while the model is reloading (<see cref="IModelManagerService.IsReloadingModel"/>), since
/// a reload rebuilds every object and fires add/delete events that are bookkeeping, not user changes.
/// </remarks>
internal sealed class ModelChangeRecorder : IDisposable
{
    // Reentrant global suspension: a counter rather than a bool so nested/overlapping scopes don't lose their
    // protection when the first one disposes. Checked alongside IsReloadingModel below.
    private static int _suspendCount;

    /// <summary>
    /// Enter a suspension scope. While any scope is alive, model-change recording is skipped entirely.
    /// The scope is re-entrant - open as many as needed; recording resumes when the last one disposes.
    /// </summary>
    public static IDisposable Suspend()
    {
        // Every scope must be disposed. One that is never disposed suspends recording for the
        // whole process, since the counter is static.
        System.Threading.Interlocked.Increment(ref _suspendCount);
        return new SuspensionScope();
    }

    private static bool IsSuspended => System.Threading.Volatile.Read(ref _suspendCount) > 0;

    private sealed class SuspensionScope : IDisposable
    {
        private bool _disposed;
        public void Dispose()
        {
            // Prevents a double Dispose from releasing a hold that belongs to another scope.
            if (_disposed) return;
            _disposed = true;
            System.Threading.Interlocked.Decrement(ref _suspendCount);
        }
    }

    private readonly IModelManagerService _modelManagerService;
    private readonly Func<ConversationWrapper> _currentConversation;
    private ITabularModelHandler _subscribedHandler;

    public ModelChangeRecorder(IModelManagerService modelManagerService, Func<ConversationWrapper> currentConversation)
    {
        _modelManagerService = modelManagerService;
        _currentConversation = currentConversation;

        // Catch the case where a model is already loaded by the time this instance is constructed
        if (_modelManagerService.IsModelLoaded)
            Subscribe();

        _modelManagerService.ModelLoaded += OnModelLoaded;
        _modelManagerService.ModelUnloaded += OnModelUnloaded;
    }

    private void OnModelLoaded(object sender, ModelLoadedEventArgs e) => Subscribe();
    private void OnModelUnloaded(object sender, EventArgs e) => Unsubscribe();

    private void Subscribe()
    {
        // Handlers are dropped from the previous handler first, so a reload never leaves two
        // subscriptions firing.
        Unsubscribe();
        var handler = _modelManagerService.ModelHandler;
        if (handler == null) return;
        handler.ObjectAdded += OnObjectAdded;
        handler.ObjectChanged += OnObjectChanged;
        handler.ObjectDeleted += OnObjectDeleted;
        _subscribedHandler = handler;
    }

    private void Unsubscribe()
    {
        if (_subscribedHandler == null) return;
        _subscribedHandler.ObjectAdded -= OnObjectAdded;
        _subscribedHandler.ObjectChanged -= OnObjectChanged;
        _subscribedHandler.ObjectDeleted -= OnObjectDeleted;
        _subscribedHandler = null;
    }

    private void OnObjectAdded(object sender, ObjectAddedEventArgs e)
    {
        var conversation = GetTargetConversation();
        if (conversation == null) return;
        conversation.PendingModelChanges.RecordAdded(e.TabularObject);
        conversation.PendingModelChangeNotice = true;
    }

    private void OnObjectChanged(object sender, ObjectChangedEventArgs e)
    {
        // Notifications for ChangedProperties are never recorded as edits.
        if (e.PropertyName == "ChangedProperties") return;
        var conversation = GetTargetConversation();
        if (conversation == null) return;
        conversation.PendingModelChanges.RecordChanged(e.TabularObject, e.PropertyName, e.OldValue, e.NewValue);
        conversation.PendingModelChangeNotice = true;
    }

    private void OnObjectDeleted(object sender, ObjectDeletedEventArgs e)
    {
        var conversation = GetTargetConversation();
        if (conversation == null) return;
        conversation.PendingModelChanges.RecordDeleted(e.TabularObject);
        conversation.PendingModelChangeNotice = true;
    }

    private ConversationWrapper GetTargetConversation()
    {
        // Both checks run before the conversation delegate is invoked. A null conversation from
        // the delegate also means nothing is recorded.
        if (IsSuspended) return null;
        if (_modelManagerService.IsReloadingModel) return null;
        return _currentConversation();
    }

    public void Dispose()
    {
        // Detaching from both the handler and the manager stops either of them calling into this
        // instance after disposal.
        Unsubscribe();
        _modelManagerService.ModelLoaded -= OnModelLoaded;
        _modelManagerService.ModelUnloaded -= OnModelUnloaded;
    }
}
