/*
 * Gives schema code the model handler and a string-keyed map of table import settings.
 */
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Generic;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services
{
    internal interface ISchemaHostContext
    {
        ITabularModelHandler ModelHandler { get; }
        IDictionary<string, TableImportSettings> TableImportSettings { get; }
    }
}
