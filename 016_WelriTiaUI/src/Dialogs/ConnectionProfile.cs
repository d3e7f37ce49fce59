using WelriTia.Shared.Services;
using WelriTia.UI.Services;

namespace WelriTia.UI.Dialogs;

/// <summary>
/// A server as the user connected to it: its name (a password in a connection string is stripped
/// before it is kept), how to sign in, the user name, the access the user asked for and the colour
/// of the status bar while connected.
/// </summary>
internal record ConnectionProfile(string ServerName, AuthenticationMode AuthenticationMode, string UserName,
    ModelAccessMode AccessMode, Color StatusBarColor);
