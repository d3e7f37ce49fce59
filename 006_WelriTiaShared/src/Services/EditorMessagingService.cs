/*
 * Declares two enums: where a message came from (editor or server) and how severe it is.
 */
using M.Analyzer.Psi;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services
{
    internal enum MessageOrigin
    {
        Editor = 0,
        Server = 1
    }

    internal enum MessageType
    {
        Error,
        Warning,
        Information
    }
}
