using WelriTia.Shared.Services;
using WelriTia.UI.Resources;
using WelriTia.UI.Views.MultiCalendarManager;
using C = WelriTia.Shared.Interaction.Context;

namespace WelriTia.UI.Services.Actions
{
    internal partial class ActionCreator
    {
        /// <summary>
        /// Opens the calendar manager on the selected table (or the table of the selected calendar), as the
        /// property grid's calendar box asks for ("OpenCalendarEditor"); calendars need compatibility level 1701.
        /// </summary>
        private void AddCalendarActions()
        {
            CreateAction("OpenCalendarEditor",
                (s, m) => Program.DI<IFeatureSwitchService>().CalendarEditor && s.HasTable && m.Handler.CompatibilityLevel >= 1701,
                (s, m) =>
                {
                    var view = new MultiCalendarManagerView { Caption = Strings.CalendarEditorViewCaption };
                    viewService.New(view);
                    view.Load(s.Table);
                }, null, Strings.CalendarEditorViewCaption, C.Table | C.Calendar | C.CalendarCollection, -1, ActionFlags.ContextMenu | ActionFlags.ModelMenu);
        }
    }
}
