/*
 * Lets an action be registered in an action manager under its own Name as the key.
 */
namespace WelriTia.Shared.Services;

internal static class ActionManagerExtensions
{
    public static void Add(this IActionManager actionManager, IBaseAction action)
    {
        actionManager.Add(action.Name, action);
    }
}
