namespace Dax.Debugger
{
    /// <summary>
    /// A DAX expression the user watches; its value is refreshed in the current evaluation context
    /// together with the locals.
    /// </summary>
    internal class WatchItem : DebugItem
    {
        /// <summary>
        /// The "_W" prefix keeps watch ids apart from local item ids ("_L") drawn from the same counter.
        /// </summary>
        public override string Id => $"_W{id}";

        private string dax;

        /// <summary>
        /// The watched DAX expression (scalar or table).
        /// </summary>
        public string Dax
        {
            get => dax;
            set
            {
                if (dax == value) return;
                dax = value;
                OnPropertyChanged(nameof(Dax));
            }
        }
    }

    /// <summary>
    /// The watch expressions of a debug session, bound to the watch view.
    /// </summary>
    internal class WatchItemCollection : System.ComponentModel.BindingList<WatchItem>
    {
    }
}
