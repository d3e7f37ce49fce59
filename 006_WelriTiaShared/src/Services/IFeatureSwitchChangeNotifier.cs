/*
 * Raises one detail-free event when feature switches change.
 */
using System;

namespace WelriTia.Shared.Services
{
    internal interface IFeatureSwitchChangeNotifier
    {
        event EventHandler FeatureSwitchesChanged;
    }
}
