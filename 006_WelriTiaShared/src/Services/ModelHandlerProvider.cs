/*
 * Exposes the current model handler, whether a model is loaded, and events for model load and
 * unload.
 */
using System;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Service interface for exposing/subscribing to the ModelHandler
    /// </summary>
    internal interface IModelHandlerProvider
    {
        ITabularModelHandler ModelHandler { get; }

        bool IsModelLoaded { get; }

        event EventHandler<ModelLoadedEventArgs> ModelLoaded;
        event EventHandler<EventArgs> ModelUnloaded;
    }

    /// <summary>
    /// ModelLoaded carries the handler in these arguments, while ModelUnloaded uses plain
    /// EventArgs.
    /// </summary>
    public class ModelLoadedEventArgs : EventArgs
    {
        public ITabularModelHandler ModelHandler { get; set; }
    }
}
