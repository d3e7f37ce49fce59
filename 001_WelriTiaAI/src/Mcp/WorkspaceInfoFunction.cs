/*
 * Provides the tool that reports which WelriTia process is answering and the state of its open
 * model, together with the tool source that offers it. The function takes no arguments and returns
 * indented JSON text. When a UI dispatcher is present, it builds that text on the UI thread;
 * otherwise it builds it on the caller's thread. The source yields one registration of this
 * function, with an empty requirement list, and does not consult the grants it is given.
 */
using Microsoft.Extensions.AI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using WelriTia.Shared.Mcp;
using WelriTia.Shared.Permissions;
using WelriTia.Shared.Services;

namespace WelriTia.AI.Mcp
{
    internal sealed class WorkspaceInfoFunction: AIFunction
    {
        private readonly IModelManagerService _modelManagerService;
        private readonly IMcpUiDispatcher _uiDispatcher;
        private readonly IProductInfoProvider _productInfo;

        public WorkspaceInfoFunction(IModelManagerService modelManagerService, IMcpUiDispatcher uiDispatcher, IProductInfoProvider productInfo)
        {
            _modelManagerService = modelManagerService;
            _uiDispatcher = uiDispatcher;
            _productInfo = productInfo;
        }

        /// <summary>
        /// The server instructions tell clients to call a tool by this name first, so renaming it
        /// breaks that guidance.
        /// </summary>
        public override string Name => "get_workspace_info";

        public override string Description => "Identifies this WelriTia instance and the semantic model it currently has open: model name, how the model is loaded (file/folder/connected), unsaved-changes state and compatibility level. Call this first to confirm which instance and model you are talking to.";

        /// <summary>
        /// Parsed anew on each access; an empty object schema with no required properties means the
        /// tool accepts no arguments.
        /// </summary>
        public override JsonElement JsonSchema => JsonDocument.Parse("""
            {
                "type": "object",
                "properties": {},
                "required": []
            }
            """).RootElement;

        /// <summary>
        /// The arguments and cancellation token are not inspected here; the token is passed only to
        /// the dispatcher.
        /// </summary>
        protected override async ValueTask<object?> InvokeCoreAsync(AIFunctionArguments arguments, CancellationToken cancellationToken)
        {
            // Model state is read on the UI thread when a dispatcher is available.
            if (_uiDispatcher is not null)
                return await _uiDispatcher.InvokeAsync(BuildInfo, cancellationToken).ConfigureAwait(false);
            // Without a dispatcher, the model manager is read on the calling thread.
            return BuildInfo();
        }

        /// <summary>
        /// Returns the JSON as a string, which becomes the tool's result.
        /// </summary>
        private string BuildInfo()
        {
            var modelManager = _modelManagerService;
            // The two anonymous shapes differ: identity fields always appear, and model details
            // appear only when a model is loaded, with ModelLoaded telling clients which shape
            // they received.
            object info = modelManager.IsModelLoaded
                ? new
                {
                    Product = _productInfo.ProductName,
                    Version = _productInfo.ProductVersion,
                    Pid = Environment.ProcessId,
                    ModelLoaded = true,
                    Model = modelManager.GetModelTitle(modelManager.ModelSourceDetail, false),
                    SourceMode = modelManager.ModelDiskMode.ToString(),
                    WorkspaceMode = modelManager.WorkspaceMode.ToString(),
                    DbConnected = modelManager.IsDbConnected,
                    HasUnsavedChanges = modelManager.IsDirty,
                    CompatibilityLevel = modelManager.CompatibilityLevel
                }
                : new
                {
                    Product = _productInfo.ProductName,
                    Version = _productInfo.ProductVersion,
                    Pid = Environment.ProcessId,
                    ModelLoaded = false
                };
            // Property names follow the anonymous type members, such as Pid and HasUnsavedChanges,
            // since no naming policy is set.
            return JsonSerializer.Serialize(info, new JsonSerializerOptions { WriteIndented = true });
        }
    }

    /// <summary>
    /// Tools describing the WelriTia instance itself, rather than the model it has loaded.
    /// </summary>
    internal sealed class WorkspaceInfoToolSource : IMcpToolSource
    {
        private readonly IModelManagerService _modelManagerService;
        private readonly IMcpUiDispatcher _uiDispatcher;
        private readonly IProductInfoProvider _productInfo;

        public WorkspaceInfoToolSource(IModelManagerService modelManagerService, IMcpUiDispatcher uiDispatcher, IProductInfoProvider productInfo)
        {
            _modelManagerService = modelManagerService;
            _uiDispatcher = uiDispatcher;
            _productInfo = productInfo;
        }

        /// <summary>
        /// Grants are ignored, so every call yields this one tool.
        /// </summary>
        public IEnumerable<McpToolRegistration> GetTools(PermissionGrants grants)
        {
            // Creates a new function instance per call, sharing the injected services; the
            // registration carries no requirements.
            yield return new McpToolRegistration(new WorkspaceInfoFunction(_modelManagerService, _uiDispatcher, _productInfo),
                Array.Empty<McpToolRequirement>(), null);
        }
    }
}
