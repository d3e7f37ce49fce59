/*
 * Gives code that expects an ISchemaHostContext the model handler and table import settings of an
 * IModelManagerService, reading both through the service on each access.
 */
using System;
using System.Collections.Generic;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services;

/// <summary>
/// Adapter for <see cref="ISchemaHostContext"/> backed by <see cref="IModelManagerService"/>.
/// </summary>
internal sealed class ModelManagerSchemaHostContext : ISchemaHostContext
{
    private readonly IModelManagerService modelManagerService;

    public ModelManagerSchemaHostContext(IModelManagerService modelManagerService)
        => this.modelManagerService = modelManagerService ?? throw new ArgumentNullException(nameof(modelManagerService));

    public ITabularModelHandler ModelHandler => modelManagerService.ModelHandler;

    public IDictionary<string, TableImportSettings> TableImportSettings
        => modelManagerService.UserOptions.TableImportSettings;
}
