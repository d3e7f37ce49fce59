/*
 * Holds the process-wide IApp instance, which stays null until Init stores one.
 */
#nullable enable

namespace WelriTia.Shared;

internal static class SharedApp
{
    public static IApp? Instance { get; private set; }

    public static void Init(IApp app) => Instance = app;
}
