using WelriTia.TOMWrapper;

namespace WelriTia.UI.Views.MultiCalendarManager.Models
{
    /// <summary>
    /// Tag object attached to VGrid EditorRow.
    /// Contains TimeUnit and IsComplete attributes to avoid repeated VM lookups.
    /// </summary>
    public class TimeUnitRowTag
    {
        /// <summary>
        /// Null marks the table row rather than a time unit.
        /// </summary>
        public TimeUnit? Unit { get; set; }
        public bool IsComplete { get; set; }
    }
}
