/*
 * Event payload that hands the loaded Model to handlers, set once in the constructor.
 */
using System;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services;

internal class ModelLoadedEventArgs : EventArgs
{
    public ModelLoadedEventArgs(Model model)
    {
        Model = model;
    }

    public Model Model { get; private set; }
}
