/*
 * Fills the dependency-injection container for the desktop application, then optionally extends it
 * with an add-in assembly. Most entries map an interface to an implementation as transient (a new
 * object per resolution) or singleton (one shared object). Factory lambdas let several interfaces
 * share one singleton, or bind services to the main form's static instance. After the fixed
 * registrations, the AI assembly is loaded from the application directory by reflection, unless
 * policy disables AI, and its bootstrapper adds its own services. A disabled MCP server is
 * registered only if nothing else supplied one. The names of loaded modules are kept in a static
 * set, which is only meaningful once ConfigureServices has run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Windows.Forms;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using WelriTia.Licensing.Client;
using WelriTia.Services;
using WelriTia.Shared;
using WelriTia.Shared.Audit;
using WelriTia.Shared.Contracts.AI;
using WelriTia.Shared.BPA;
using WelriTia.Shared.Infrastructure;
using WelriTia.Shared.Interaction;
using WelriTia.Shared.Mcp;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.AI;
using WelriTia.Shared.Services.DaxOptimizer;
using WelriTia.Shared.Services.Messages;
using WelriTia.Shared.Services.VertiPaqAnalyzer;
using WelriTia.Shared.Permissions;
using WelriTia.Shared.Scripting;
using WelriTia.SemanticBridge;
using WelriTia.UI;
using WelriTia.UI.Services;
using WelriTia.UI.Services.Actions;
using WelriTia.UI.Utils;
using WelriTia.UI.Views.MultiCalendarManager.Interfaces;
using WelriTia.UI.Views.MultiCalendarManager.Services;
using WelriTia.UI.ViewModels;
using WelriTia.TOMWrapper;
using WelriTia.TOMWrapper.Utils;
using IScriptOutputForm = WelriTia.Shared.Services.IScriptOutputForm;

namespace WelriTia;

public static class WelriTiaModule
{
	/// <summary>
	/// Name of the optional <c>GarvoTix.AI</c> module assembly.
	/// </summary>
	public const string AIModule = "GarvoTix.AI";

	/// <summary>
	/// Only records registrations; apart from the inline `new Policies()` check and the optional
	/// assembly load, nothing is constructed here. Factory lambdas run later, on first resolution
	/// from the built provider.
	/// </summary>
	public static void ConfigureServices(IServiceCollection services)
	{
		// Make edition/policy decisions available to code that runs before host wiring and has no access to IPreferencesService. For example, static methods that run in ConfigureServices.
		PolicyHost.Product = PolicyProduct.GarvoTix;
		// Transient registrations give each consumer its own instance, so these types must not
		// rely on state shared between resolutions.
		services.AddTransient<IUserOptionsService, UserOptionsService>();

		services.AddTransient<ILicenseService, LicenseService>();
		services.AddTransient<ILicenseRegistryService, LicenseRegistryService>();

		services.AddTransient<ICSharpScriptExecutionService, CSharpScriptExecutionService>();
		services.AddTransient<IScriptOutputForm, ScriptOutputFormController>();
		// Three implementations share this interface: resolving IEnumerable<ISchemaDetector>
		// yields all three in registration order, while resolving a single ISchemaDetector yields
		// the last one, DirectLakeSchemaDetector.
		services.AddTransient<ISchemaDetectionService, SchemaDetectionService>();
		services.AddTransient<ISchemaDetector, AutomaticPowerQuerySchemaDetector>();
		services.AddTransient<ISchemaDetector, OfflineSchemaDetector>();
		services.AddTransient<ISchemaDetector, DirectLakeSchemaDetector>();
		services.AddTransient<INewModelService, NewModelService>();
		services.AddTransient<IWorkspacePromptsService, WorkspacePromptsService>();
		services.AddTransient<ITabularDeployer, TabularDeployer>();
		services.AddTransient<IDeploymentService, DeploymentService>();
		services.AddTransient<ITabularModelHandlerFactory, TabularModelHandlerFactory>();
		services.AddTransient<IViewFactory, ViewFactory>();
		services.AddTransient<IMiscModelActionsService, MiscModelActionsService>();
		services.AddTransient<IUpgradeService, UpgradeService>();
		services.AddTransient<IScriptEngine, ScriptEngine>();
		services.AddTransient<IMacroJsonLoader, MacroJsonLoader>();
		services.AddTransient<IExportDataService, ExportDataService>();
		services.AddTransient<IBuildExporter, BuildExporter>();
		services.AddTransient<ITimeUnitMetadataService, TimeUnitMetadataService>();
		services.AddTransient<ICalendarValidationService, CalendarValidationService>();
		services.AddTransient<IVGridBuilderService, VGridBuilderService>();

		// Singleton services can be shared widely and their dependencies must be singletons as well
		services.AddSingleton<TabularExplorerViewModel>();
		// The interface is forwarded to the concrete singleton above rather than mapped to
		// TabularExplorerViewModel directly. A direct mapping would build a second view model, and
		// explorer and selection consumers would stop seeing the same state.
		services.AddSingleton<ITabularExplorerViewModel>(p => p.GetRequiredService<TabularExplorerViewModel>());
		services.AddSingleton<ISelectionProvider>(p => p.GetRequiredService<TabularExplorerViewModel>());
		services.AddSingleton<IOwnerFormProvider, OwnerFormProvider>();
		services.AddSingleton<IAzureTokenProvider, InteractiveAzureTokenProvider>();
		services.AddSingleton<ITableImportService, TableImportService>();
		services.AddSingleton<IPerspectiveEditorViewModel, PerspectiveEditorViewModel>();
		services.AddSingleton<IMetadataTranslationEditorViewModel, MetadataTranslationEditorViewModel>();
		services.AddSingleton<IDialogFactory, DialogFactory>();
		services.AddSingleton<IDialogService, DialogService>();
		services.AddSingleton<IFileIOService, FileIOService>();
		services.AddSingleton<IMessageDialogService, MessageDialogService>();
		// Backed by the IMessageDialogService registration, so both dialog interfaces are served
		// by one shared object.
		services.AddSingleton<ISimpleMessageDialogService>(p => p.Get<IMessageDialogService>());
		services.AddSingleton<IMruManager, MruManager>();
		services.AddSingleton<IRecentServersManager, RecentServersManager>();
		services.AddSingleton<IApplicationActivationMonitor, ApplicationActivationMonitor>();
		services.AddSingleton<IModelFileWatcherService, ModelFileWatcherService>();
		services.AddSingleton<IModelManagerService, ModelManagerService>();
		// The model manager also serves as handler provider and snapshot provider, so all three
		// interfaces observe the same loaded model.
		services.AddSingleton<IModelHandlerProvider>(p => p.Get<IModelManagerService>());
		services.AddSingleton<ISnapshotModelProvider>(p => p.Get<IModelManagerService>());
		// The adapter wraps the shared model manager and is built once, on first resolution.
		services.AddSingleton<ISchemaHostContext>(p => new ModelManagerSchemaHostContext(p.Get<IModelManagerService>()));
		services.AddSingleton<IDaxPackageManagerService, DaxPackageManagerService>();
		services.AddSingleton<IDaxPackageCacheService, DaxPackageCacheService>();
		services.AddSingleton<IDaxOptimizerService, DaxOptimizerService>();
		services.AddSingleton<IModelMessagesService, ModelMessagesService>();
		services.AddSingleton<IMessageNavigationService, MessageNavigationService>();
		services.AddSingleton<IFileDialogService, FileDialogDxService>();
		services.AddSingleton<IPreferencesDialogService, PreferencesDialogService>();
		services.AddSingleton<IFindReplaceDialogService, FindReplaceDialogService>();
		services.AddSingleton<IWorkDocumentService, WorkDocumentService>();
		services.AddSingleton<IEditService, EditService>();
		services.AddSingleton<IActionManager, ActionManager>();
		// Registered by concrete type so that the two interfaces below share one instance. Changes
		// made through IFeatureSwitchService then reach subscribers of
		// IFeatureSwitchChangeNotifier.
		services.AddSingleton<FeatureSwitchService>();
		services.AddSingleton<IFeatureSwitchService>(s => s.Get<FeatureSwitchService>());
		services.AddSingleton<IFeatureSwitchChangeNotifier>(s => s.Get<FeatureSwitchService>());
		services.AddSingleton<IViewService, ViewService>();
		services.AddSingleton<IObjectLinkService, ObjectLinkService>();
		services.AddSingleton<IBpaService, BpaService>();
		services.AddSingleton<IMacrosService, MacrosService>();
		services.AddSingleton<IMacroProvider, MacroProvider>();
		services.AddSingleton<IVertiPaqAnalyzerService, VertiPaqAnalyzerService>();
		services.AddSingleton<IVpaxImportService, VpaxImportService>();
		services.AddSingleton<ISchemaCompareService, SchemaCompareService>();
		services.AddSingleton<IModelChangeIndexService, ModelChangeIndexService>();
		services.AddSingleton<IFindReplaceService, FindReplaceService>();
		services.AddSingleton<ITableImportWizardService, TableImportWizardService>();
		services.AddSingleton<IVirtualDataSourceService, VirtualDataSourceService>();
		services.AddSingleton<IConnectionPromptService, ConnectionPromptService>();
		services.AddSingleton<IToolViewManager, ToolViewManager>();
		services.AddSingleton<IDebugService, WelriTia.UI.Services.Debugging.DebugService>();
		services.AddSingleton<WelriTia.UI.Services.Debugging.IRowContextSelectorService, WelriTia.UI.Services.Debugging.RowContextSelectorService>();
		services.AddSingleton<IPolicies, Policies>();
		services.AddSingleton<IPolicyEnforcement, PolicyEnforcement>();
		// The edition-gated wrapper receives a factory instead of a log instance. Building
		// JsonlAiAuditLog, and resolving its policy and model-manager dependencies, is deferred
		// until the wrapper invokes that factory.
		services.AddSingleton<IAiAuditLog>(s => new EditionGatedAiAuditLog(() =>
			new JsonlAiAuditLog(s.Get<IPolicies>(), s.Get<IModelManagerService>()), s.Get<IFeatureSwitchService>()));
		services.AddSingleton<IAIPreferencesPolicy, AIPreferencesPolicy>();
		services.AddSingleton<IModelCatalogService, ModelCatalogService>();
		services.AddSingleton<GitCliWrapper.IGitCli>(p =>
		{
			// Preferences are resolved once, but the path lambda reads preferences.Current each
			// time it is called. A Git path changed in preferences is therefore used without
			// rebuilding the singleton.
			var preferences = p.Get<IPreferencesProvider>();
			return new GitCliWrapper.GitCli(
				new GitCliWrapper.GitCliPreferences(
					() => preferences.Current.Git.GitPath));
		});
		services.AddSingleton<IGitService, GitService>();
		services.AddSingleton<INotificationService, NotificationService>();
		services.AddSingleton<IShortcutService, ShortcutService>();
		services.AddSingleton<INavigationService, NavigationService>();
		services.AddSingleton<IEditorStatusService, StatusBarService>();
		services.AddSingleton<IStatusService>(p => p.Get<IEditorStatusService>());
		services.AddSingleton<IUiService, WelriTia.UI.UiService>();
		services.AddSingleton<IUiInvalidator, UiInvalidator>();
		services.AddSingleton<IUILinker, UILinker>();
		services.AddSingleton<IPreferencesProvider, PreferencesProvider>();
		services.AddSingleton<IPreferencesService, PreferencesService>();
		services.AddSingleton<IBpaRuleProvider, BpaRuleProvider>();
		services.AddSingleton<IDaxOptimizerRedemptionCodeService, DaxOptimizerRedemptionCodeService>();
		services.AddSingleton<IPpuWorkspaceCache, PpuWorkspaceCache>();
		services.AddTransient<WelriTia2SettingsImport>();
		services.AddTransient<WelriTia2SettingsPrompt>();
		services.AddSingleton<IMcpUiDispatcher, McpUiDispatcher>();
		services.AddSingleton<IMcpServerUiService, McpServerUiService>();
		services.AddSingleton<IPermissionService, PermissionService>();
		services.AddSingleton<IDocumentAccessProvider, DocumentAccessService>();
		// Exposes the analyzer held by the BPA service instead of creating a separate one, so
		// direct Analyzer consumers share the BPA service's object.
		services.AddSingleton<Analyzer>(p => p.GetRequiredService<IBpaService>().Analyzer);
		services.AddSingleton<ISemanticBridgeFeatureCheck, SemanticBridgeFeatureCheckAdapter>();
		services.AddSingleton<ISemanticBridgeInitializationService, SemanticBridgeInitializationService>();
		services.AddSingleton<IMetricViewImportService, MetricViewImportService>();
		// The version is taken from the assembly containing Program. The license services are
		// transient, so this singleton keeps the instances resolved at its own creation.
		services.AddSingleton<IActivationFlow>(s => new ActivationFlow(
			typeof(Program).Assembly.GetName().Version,
			s.Get<ILicenseService>(),
			s.Get<ILicenseRegistryService>()));
		// Main.Singleton's bar manager and TOM context menu are read when this factory runs, not
		// at registration. IActionCreator, and IMacroActionManager below, must therefore be
		// resolved only after the main form instance exists.
		services.AddSingleton<IActionCreator>(s => new ActionCreator(
			Main.Singleton.BarManager,
			Main.Singleton.TomContextMenu,
			s.Get<IMessageDialogService>(),
			s.Get<IModelManagerService>(),
			s.Get<ITabularExplorerViewModel>(),
			s.Get<IViewService>(),
			s.Get<IToolViewManager>(),
			s.Get<ITelemetry>()));
		// Macro action management is served by the same ActionCreator instance.
		services.AddSingleton<IMacroActionManager>(s => s.Get<IActionCreator>());
		// The cache lives under the user's local application data, in GarvoTix\TelemetryCache. The
		// second argument disables telemetry when policy forbids it or the user opted out. For
		// example, DisableTelemetry false with CollectTelemetry false gives false || true = true.
		services.AddSingleton<ITelemetry>(s => new Telemetry(
			Path.Combine(
				Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
				"GarvoTix",
				"TelemetryCache"),
			s.Get<IPolicies>().DisableTelemetry || !s.Get<IPreferencesProvider>().Current.CollectTelemetry)
		{
			// The session id is generated when the singleton is created, so it stays constant for
			// the lifetime of the container.
			RoleName = Application.ProductName,
			Version = Assembly.GetExecutingAssembly().GetName().Version.ToString(),
			SessionId = Guid.NewGuid().ToString()
		});

		// These lambdas read Main.Singleton on first resolution and cache the result, so the main
		// form must be created before these interfaces are requested.
		services.AddSingleton<WelriTia.UI.IMainForm>(_ => Main.Singleton);
		services.AddSingleton<WelriTia.UI.IBarManagerProvider>(_ => Main.Singleton);
		services.AddSingleton<IApp>(_ => Main.Singleton.App);
		services.AddSingleton<WelriTia.UI.IUiApp>(s => Main.Singleton.App);
		services.AddSingleton<global::IProductInfoProvider>(_ => new ProductInfoProvider(Application.ProductName, Application.ProductVersion));

		// Load the optional AI module unless AI is disabled by policy
		if (!new Policies().DisableAi)
			LoadOptionalModule(services, AIModule);

		// Optional MCP server registration. Idempotent: if the optional module already registered a real IMcpServerService, do nothing.
		services.TryAddSingleton<IMcpServerService, DisabledMcpServerService>();
	}

	/// <summary>
	/// True when the optional <c>GarvoTix.AI</c> module was loaded.
	/// </summary>
	public static bool IsAIModuleLoaded => _optionalModules.Contains(AIModule);

	/// <summary>
	/// Loads the named assembly from the application directory, if present, and hands the service collection over to its <see cref="IModuleBootstrapper"/>.
	/// </summary>
	private static void LoadOptionalModule(IServiceCollection services, string moduleName)
	{
		// For AIModule this looks for GarvoTix.AI.dll beside the executable.
		var exePath = Path.Combine(AppContext.BaseDirectory, moduleName + ".dll");
		// A missing file is not an error: no services are added and the name is not recorded.
		// IsAIModuleLoaded then stays false, and the TryAddSingleton fallback in ConfigureServices
		// supplies DisabledMcpServerService.
		if (!File.Exists(exePath))
			return;

		// Loads into the default context so the module shares this application's copies of common
		// assemblies. !IsAbstract excludes the interface itself as well as abstract classes, and
		// only the first matching type found is used. GetTypes can throw
		// ReflectionTypeLoadException if a dependency cannot load, and nothing here catches it.
		var type = AssemblyLoadContext.Default.LoadFromAssemblyPath(exePath).GetTypes()
			.FirstOrDefault(t => typeof(IModuleBootstrapper).IsAssignableFrom(t) && !t.IsAbstract);
		// If no concrete bootstrapper exists, the assembly stays loaded, but no services are added
		// and the module is not recorded.
		if (type != null)
		{
			((IModuleBootstrapper)Activator.CreateInstance(type)!).RegisterServices(services);
			// The name is added only after RegisterServices returns, so a bootstrapper that throws
			// leaves the module reported as not loaded.
			_optionalModules.Add(moduleName);
		}
	}

	// Optional modules that were found and loaded by LoadOptionalModule. Populated once, from ConfigureServices. Query via IsAIModuleLoaded / OptionalModules.
	private static readonly HashSet<string> _optionalModules = new();

	/// <summary>
	/// The set of optional module names that were discovered and loaded.
	/// </summary>
	public static IReadOnlySet<string> OptionalModules => _optionalModules;
}
