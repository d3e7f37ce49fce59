using WelriTia.TOMWrapper;

namespace WelriTia.UI.Views.MultiCalendarManager.Models
{
    /// <summary>
    /// Metadata about a time unit option.
    /// </summary>
    public sealed class TimeUnitMetadata
    {
        /// <summary>
        /// Gets the display name of the time unit.
        /// </summary>
        public string DisplayName { get; }

        /// <summary>
        /// Gets the description of the time unit.
        /// </summary>
        public string Description { get; }

        /// <summary>
        /// Gets the examples text for the time unit.
        /// </summary>
        public string Examples { get; }

        /// <summary>
        /// Gets whether the time unit is complete.
        /// </summary>
        public bool IsComplete { get; }

        /// <summary>
        /// Gets the required parent time unit, if any.
        /// </summary>
        public TimeUnit? RequiredParent { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TimeUnitMetadata"/> class.
        /// </summary>
        /// <param name="displayName">The display name of the time unit.</param>
        /// <param name="description">The description of the time unit.</param>
        /// <param name="examples">The examples text.</param>
        /// <param name="isComplete">Whether the time unit is complete.</param>
        /// <param name="requiredParent">The required parent time unit, if any.</param>
        public TimeUnitMetadata(string displayName, string description, string examples,
                                 bool isComplete, TimeUnit? requiredParent = null)
        {
            // Values are stored as given, with no validation. A null requiredParent, the default,
            // means the unit has no required parent. The instance is immutable after construction.
            DisplayName = displayName;
            Description = description;
            Examples = examples;
            IsComplete = isComplete;
            RequiredParent = requiredParent;
        }
    }
}
