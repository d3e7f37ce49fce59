/*
 * Defines three authentication choices, numbered 0, 1 and 2 in declaration order.
 */
namespace WelriTia.UI.Dialogs;

public enum AuthenticationMode
{
    Integrated,
    MicrosoftEntraMFA,
    Password
}
