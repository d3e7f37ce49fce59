/*
 * Return the profile names, or the profiles themselves, sorted by ProfileName from the user
 * options' RefreshOverrides map. They give an empty list when UserOptions or RefreshOverrides is
 * null, and sort with the default culture-sensitive string comparer.
 */
using System.Linq;
using System.Collections.Generic;
using WelriTia.Shared.Services;

namespace WelriTia.Shared.AdvancedRefresh
{
    internal static class RefreshOverrideExtensions
    {
        public static IReadOnlyList<string> GetProfileNames(this IModelManagerService modelManagerService)
            => modelManagerService.UserOptions?.RefreshOverrides?.Values.Select(p => p.ProfileName).OrderBy(p => p).ToList() ?? new List<string>();

        public static IReadOnlyList<RefreshOverrideProfile> GetProfileValues(this IModelManagerService modelManagerService)
            => modelManagerService.UserOptions?.RefreshOverrides?.Values.OrderBy(p => p.ProfileName).ToList() ?? new List<RefreshOverrideProfile>();
    }
}
