using System;
using System.Collections.Generic;
using System.Linq;
using WelriTia.UI.Resources;
using WelriTia.UI.Views.MultiCalendarManager.Interfaces;
using WelriTia.UI.Views.MultiCalendarManager.Models;

namespace WelriTia.UI.Views.MultiCalendarManager.Services
{
    /// <summary>
    /// Describes the time units from their names: a unit "XOfY" (MonthOfQuarter) is partial, counts
    /// X within its parent Y (Quarter) and needs Y, or anything that identifies Y, mapped beside it
    /// (Quarter, or Year with QuarterOfYear, ...). Year, Semester, Quarter, Month, Week and Date are
    /// complete. Captions, descriptions and examples come from the string resources
    /// (TimeUnitMonthOfQuarter, ...Description, ...Examples); a unit without them shows its name.
    /// </summary>
    public class TimeUnitMetadataService : ITimeUnitMetadataService
    {
        private const string Of = "Of";

        public TimeUnitMetadata GetTimeUnitMetadata(TimeUnit unit)
            => new TimeUnitMetadata(GetDisplayName(unit), GetDescription(unit), GetExamples(unit), IsComplete(unit), GetParent(unit));

        public List<List<TimeUnit>> GetRequiredParentChains(TimeUnit partialUnit)
        {
            var parent = GetParent(partialUnit);
            return parent.HasValue ? Representations(parent.Value) : new List<List<TimeUnit>>();
        }

        public string GetDisplayName(TimeUnit unit) => GetString("TimeUnit" + unit) ?? unit.ToString();
        public string GetDescription(TimeUnit unit) => GetString("TimeUnit" + unit + "Description") ?? "";
        public string GetExamples(TimeUnit unit) => GetString("TimeUnit" + unit + "Examples") ?? "";

        internal static bool IsComplete(TimeUnit unit) => unit != TimeUnit.Unknown && GetParent(unit) == null;

        /// <summary>The unit a partial unit counts within (MonthOfQuarter: Quarter); null for a complete unit.</summary>
        internal static TimeUnit? GetParent(TimeUnit unit)
        {
            var name = unit.ToString();
            var of = name.IndexOf(Of, StringComparison.Ordinal);
            if (of <= 0) return null;
            return Enum.TryParse(name.Substring(of + Of.Length), out TimeUnit parent) ? parent : null;
        }

        /// <summary>The complete unit a partial one stands for within its parent (DayOfMonth: Date, MonthOfQuarter: Month).</summary>
        internal static TimeUnit? GetCompleteEquivalent(TimeUnit unit)
        {
            var name = unit.ToString();
            var of = name.IndexOf(Of, StringComparison.Ordinal);
            if (of <= 0) return IsComplete(unit) ? unit : null;
            var part = name.Substring(0, of);
            if (part == "Day") return TimeUnit.Date;
            return Enum.TryParse(part, out TimeUnit complete) ? complete : null;
        }

        /// <summary>
        /// Every set of units that identifies a period of the complete unit: the unit itself, or a
        /// partial unit of the same kind together with what identifies its parent.
        /// </summary>
        private static List<List<TimeUnit>> Representations(TimeUnit complete)
        {
            var result = new List<List<TimeUnit>> { new List<TimeUnit> { complete } };
            foreach (var partial in Enum.GetValues(typeof(TimeUnit)).Cast<TimeUnit>())
            {
                var parent = GetParent(partial);
                if (parent == null || GetCompleteEquivalent(partial) != complete) continue;
                foreach (var chain in Representations(parent.Value))
                    result.Add(chain.Append(partial).ToList());
            }
            return result;
        }

        private static string GetString(string key) => Strings.ResourceManager.GetString(key, Strings.Culture);
    }
}
