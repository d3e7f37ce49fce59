using System.Diagnostics;
using DevExpress.XtraSplashScreen;
using Microsoft.Extensions.DependencyInjection;

namespace WelriTia;

/// <summary>
/// The program's service locator: <see cref="DI{T}"/> resolves from the provider built at start
/// (Program.Start.cs), <see cref="DesignMode"/> tells a designer or test from a real start.
/// </summary>
internal static partial class Program
{
    private static ServiceProvider? serviceProvider;

    /// <summary>
    /// True while no service provider has been built, that is when a form is created by a designer or a
    /// test rather than by the program's start.
    /// </summary>
    public static bool DesignMode => serviceProvider == null;

    /// <summary>
    /// Resolves a service from the provider built at start (null when it is not registered).
    /// </summary>
    public static T DI<T>() => serviceProvider!.Get<T>();
}
