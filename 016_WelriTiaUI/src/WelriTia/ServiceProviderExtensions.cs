/*
 * Adds a short generic Get extension to IServiceProvider that resolves a service by type through
 * the dependency-injection GetService call.
 */
using System;
using System.ComponentModel;
using Microsoft.Extensions.DependencyInjection;
using WelriTia.ExpressionServices;
using WelriTia.TOMWrapper;
using WelriTia.TOMWrapper.Analysis;
using WelriTia.TOMWrapper.DaxLib;
using WelriTia.TOMWrapper.PowerBI.ThirdParty.Managers;
using WelriTia.TOMWrapper.Utils;
using WelriTia.UI.Actions;
using WelriTia.UI.Actions.Core;
using WelriTia.UI.ContextProviders;
using WelriTia.UI.Dialogs;
using WelriTia.UI.Forms;
using WelriTia.UI.Services;
using WelriTia.UI.ViewModels;

namespace WelriTia
{
    [Localizable(false)]
    internal static class ServiceProviderExtensions
    {
        public static T Get<T>(this IServiceProvider serviceProvider)
        {
            // GetService<T> returns default, null for reference types, when nothing is registered
            // rather than throwing, so callers must check the result.
            return serviceProvider.GetService<T>();
        }
    }
}
