#nullable enable
using WelriTia.TOMWrapper;

namespace WelriTia.Shared;

/// <summary>
/// The application state shared code reads through <see cref="SharedApp.Instance"/>: the perspectives
/// and the culture the explorer currently shows.
/// </summary>
public interface IApp
{
    IEnumerable<Perspective> ActivePerspectives { get; }

    Culture ActiveCulture { get; }
}
