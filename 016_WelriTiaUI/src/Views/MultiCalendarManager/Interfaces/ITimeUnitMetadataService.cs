/*
 * Supplies metadata and display text for TimeUnit values. GetRequiredParentChains returns several
 * candidate chains, each one a list of TimeUnit values, for a partial unit.
 */
using System.Collections.Generic;
using WelriTia.TOMWrapper;
using WelriTia.UI.Views.MultiCalendarManager.Models;

namespace WelriTia.UI.Views.MultiCalendarManager.Interfaces
{
  public interface ITimeUnitMetadataService
  {
    TimeUnitMetadata GetTimeUnitMetadata(TimeUnit unit);
    List<List<TimeUnit>> GetRequiredParentChains(TimeUnit partialUnit);
    string GetDisplayName(TimeUnit unit);
    string GetDescription(TimeUnit unit);
    string GetExamples(TimeUnit unit);
  }
}
