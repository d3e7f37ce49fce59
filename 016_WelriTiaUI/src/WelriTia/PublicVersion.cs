namespace WelriTia;

/// <summary>
/// The version shown to users (splash screen footer): the build of this executable.
/// </summary>
internal static class PublicVersion
{
    public static string DisplayBuild => typeof(PublicVersion).Assembly.GetName().Version.ToString();
}
