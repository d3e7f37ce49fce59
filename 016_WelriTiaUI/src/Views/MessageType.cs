/*
 * Severity of a Message, whose numeric values casts from analyzer types rely on.
 */
namespace WelriTia.UI.Views
{
    public enum MessageType
    {
        Error = 0,
        Warning = 1,
        Information = 2
    }
}
