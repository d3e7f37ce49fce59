using Microsoft.AnalysisServices.Tabular;
using WelriTia.Shared;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;

namespace WelriTia;

/// <summary>
/// The application state the services reach through <see cref="IApp"/> / <see cref="UI.IUiApp"/>: the
/// loaded model and the perspective and culture the explorer currently shows. Created by the main
/// form's constructor before any service is resolved.
/// </summary>
internal partial class App : UI.IUiApp
{
    private readonly Main main;

    public App(Main main)
    {
        this.main = main;
        Instance = this;
        SharedApp.Init(this);
    }

    public ITabularModelHandler ModelHandler => Program.DI<IModelHandlerProvider>()?.ModelHandler;

    public IEnumerable<WelriTia.TOMWrapper.Perspective> ActivePerspectives { get; set; } = [];

    public WelriTia.TOMWrapper.Culture ActiveCulture { get; set; }
}
