/*
 * Options for one refresh run: a refresh type defaulting to Automatic, an optional effective date,
 * refresh policy applied by default, a parallelism limit and an optional override profile.
 */
using System;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.AdvancedRefresh
{
    internal class Settings
    {
        public RefreshType RefreshType { get; set; } = RefreshType.Automatic;
        public DateTime? EffectiveDate { get; set; }
        public bool ApplyRefreshPolicy { get; set; } = true;
        public int MaxParallelism { get; set; }
        public RefreshOverrideProfile OverrideProfile { get; set; }
    }
}
