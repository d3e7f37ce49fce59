/*
 * Finds the data sources a model uses and resolves the table import settings for each one.
 * GetExistingDataSources combines implicit sources parsed from M expressions, in Power BI
 * compatibility mode only, with the model's explicit data sources, and counts references for each.
 * GetTableImportSettings looks for stored settings in the host context by name, then by alternate
 * name, then by OneLake connection, and finally asks the import service. Settings found in the
 * host context get the data source attached to them. PersistSettings stores settings back under
 * the source name, and ValidateCredentials raises an event that a listener can cancel when
 * credentials are needed.
 */
using M.Analyzer;
using System;
using System.Collections.Generic;
using System.Linq;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Average is null when Sum is null. Otherwise it is Sum divided by Count as a double, so Sum
    /// 10 with Count 4 gives 2.5.
    /// </summary>
    record ValueAggregation(int Count, double? Sum = null, double? Min = null, double? Max = null, DateTime? MinDate = null, DateTime? MaxDate = null)
    {
        public double? Average => Sum.HasValue ? Sum.Value / Count : null;
    }

    internal class VirtualDataSourceService : IVirtualDataSourceService
    {
        private readonly ISchemaHostContext hostContext;
        private readonly ITableImportService tableImportService;

        public event EventHandler<CredentialsPromptEventArgs> CredentialsPrompt;
        /// <summary>
        /// Connection prefix that marks a source as OneLake, both in ResolveSettings and in
        /// TransformImplicitSource.
        /// </summary>
        public const string OneLakeUrl = "https://onelake.dfs.fabric.microsoft.com";

        public VirtualDataSourceService(ISchemaHostContext hostContext, ITableImportService tableImportService)
        {
            this.hostContext = hostContext;
            this.tableImportService = tableImportService;
        }

        /// <summary>
        /// Two stages. First, a OneLake connection of the form prefix/workspace/object splits on
        /// '/' into five parts: the scheme with its colon, an empty part, the host, the workspace
        /// GUID and the object GUID. That pair is matched against OneLake settings. A trailing
        /// slash or a longer path gives more parts and skips to the second stage, which compares
        /// the whole connection string with the settings' Server.
        /// </summary>
        public static TableImportSettings ResolveSettings(IEnumerable<TableImportSettings> allSettings, VirtualDataSource dataSource)
        {
            if (dataSource.ImplicitDataSource?.Connection != null && dataSource.ImplicitDataSource.Connection.StartsWith(OneLakeUrl))
            {
                var split = dataSource.ImplicitDataSource.Connection.Split('/');
                if (split.Length == 5 && Guid.TryParse(split[3], out var workspaceId) && Guid.TryParse(split[4], out var objectId))
                {
                    // A match must also be a TableImportSettings. Otherwise the pattern fails and
                    // the search falls through to the second stage.
                    if (allSettings
                        .OfType<IOneLakeImportSettings>()
                        .FirstOrDefault(s => s.WorkspaceId == workspaceId && s.ObjectId == objectId) is TableImportSettings oneLakeSettings)
                    {
                        // Mutates the stored settings instance itself, so the attached data source
                        // stays visible to every holder of that instance.
                        oneLakeSettings.VirtualDataSource = dataSource;
                        return oneLakeSettings;
                    }
                }
            }
            if (dataSource.ImplicitDataSource != null)
            {
                if (allSettings.FirstOrDefault(s => s.ServerType == ServerType.OneLake && s.Server == dataSource.ImplicitDataSource.Connection) is TableImportSettings settings)
                {
                    settings.VirtualDataSource = dataSource;
                    return settings;
                }
            }
            return null;
        }

        /// <summary>
        /// Lookup order is the data source name, then the alternate name, then a connection-based
        /// match over all stored values, then the import service. The first hit wins.
        /// </summary>
        public TableImportSettings GetTableImportSettings(VirtualDataSource dataSource)
        {
            if (hostContext.TableImportSettings.TryGetValue(dataSource.Name, out var dsInfo) && dsInfo != null)
            {
                dsInfo.VirtualDataSource = dataSource;
                return dsInfo;
            }

            // Only this branch fills in a missing Database, copying it from the implicit source
            // when that source has one.
            if (hostContext.TableImportSettings.TryGetValue(dataSource.AlternateName, out dsInfo) && dsInfo != null)
            {
                dsInfo.VirtualDataSource = dataSource;

                if (string.IsNullOrEmpty(dsInfo.Database))
                {
                    if (!string.IsNullOrEmpty(dataSource.ImplicitDataSource?.Database))
                    {
                        dsInfo.Database = dsInfo.VirtualDataSource.ImplicitDataSource.Database;
                    }
                }
                return dsInfo;
            }

            dsInfo = ResolveSettings(hostContext.TableImportSettings.Values, dataSource);
            if (dsInfo != null)
                return dsInfo;

            // Finally, fall back to the service to extract the import settings for this specific source:
            dsInfo = tableImportService.GetImportSettingsFromSource(dataSource);
            return dsInfo;
        }

        /// <summary>
        /// Settings with no attached data source are ignored. Otherwise the entry under the source
        /// name is replaced, so the first lookup in GetTableImportSettings finds it next time.
        /// </summary>
        public void PersistSettings(TableImportSettings settings)
        {
            if (settings.VirtualDataSource == default)
                return;

            hostContext.TableImportSettings[settings.VirtualDataSource.Name] = settings;
        }

        /// <summary>
        /// Implicit sources come first, sorted by name, followed by explicit sources in model
        /// order. For explicit sources, References counts tables with at least one partition on the
        /// source, so a table with several such partitions counts once.
        /// </summary>
        public IList<VirtualDataSource> GetExistingDataSources()
        {
            var result = new List<VirtualDataSource>();

            var model = hostContext.ModelHandler.Model;
            if (model.Database.CompatibilityMode == CompatibilityMode.PowerBI)
            {
                result.AddRange(GetImplicitDataSources());
            }

            result.AddRange(model.DataSources.Select(ds => 
                new VirtualDataSource() { 
                    ExplicitDataSource = ds,
                    References = model.Tables.Count(t => t.Partitions.Any(p => p.DataSource == ds)) 
                }
            ));
            return result;
        }

        public bool ValidateCredentials(TableImportSettings tableImportSettings)
        {
            if (!tableImportSettings.NeedsCredentials) return true;
            return RaiseCredentialsPrompt(tableImportSettings);
        }

        /// <summary>
        /// Returns false only when a handler sets Cancel. With no subscribers the event does
        /// nothing and the result is true.
        /// </summary>
        private bool RaiseCredentialsPrompt(TableImportSettings settings)
        {
            var credentialsPromptEventArgs = new CredentialsPromptEventArgs(settings);

            OnCredentialsPrompt(credentialsPromptEventArgs);

            if (credentialsPromptEventArgs.Cancel)
            {
                return false;
            }

            return true;
        }

        protected virtual void OnCredentialsPrompt(CredentialsPromptEventArgs eventArgs)
        {
            CredentialsPrompt?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// Null or empty M text yields an empty list without parsing. Otherwise external queries
        /// are resolved against the model during parsing, and each found source passes through
        /// TransformImplicitSource.
        /// </summary>
        private IList<IImplicitDataSource> ExtractImplicitSources(Model model, string mQuery)
        {
            if (string.IsNullOrEmpty(mQuery))
                return Array.Empty<IImplicitDataSource>();

            var resolver = new ExternalQueryResolver(model, tableImportService);
            var result = MAnalyzer.ParseExpression(mQuery, externalQuery: resolver.Resolve);
            return result.ImplicitSources.Select(TransformImplicitSource).ToList();
        }

        /// <summary>
        /// Only sources that have data lake options, the OneLake server type and the OneLake prefix
        /// are replaced. The replacement keeps the connection, becomes a Fabric Lakehouse and drops
        /// the options.
        /// </summary>
        private IImplicitDataSource TransformImplicitSource(IImplicitDataSource input)
        {
            // Transform implicit data sources that point to Fabric Lakehouses
            if (input.Options is MDataLakeOptions && input.ServerType == ServerType.OneLake && input.Connection.StartsWith(OneLakeUrl))
            {
                return new ImplicitDataSource(DetailedServerType.FabricLakehouse, input.Connection, null);
            }
            return input;
        }

        /// <summary>
        /// Sources are merged by GetIdentifier(false). The first occurrence supplies MObject and
        /// later occurrences only raise References, so a source found in three expressions has
        /// References 3 and the first expression's object.
        /// </summary>
        private List<VirtualDataSource> GetImplicitDataSources()
        {
            var model = hostContext.ModelHandler.Model;
            var result = new Dictionary<string, VirtualDataSource>();

            foreach (var mQuerySource in model.GetAllMExpressions())
            {
                foreach (var source in ExtractImplicitSources(model, mQuerySource.expression))
                {
                    if (result.TryGetValue(source.GetIdentifier(false), out var vds))
                        vds.References++;
                    else
                        result[source.GetIdentifier(false)] = new VirtualDataSource
                        {
                            ImplicitDataSource = source,
                            References = 1,
                            MObject = mQuerySource.obj,
                        };
                }
            }
            return result.Values.OrderBy(v => v.Name).ToList();
        }
    }

    /// <summary>
    /// Cancel starts false, so a prompt nobody answers counts as accepted.
    /// </summary>
    internal class CredentialsPromptEventArgs
    {
        public CredentialsPromptEventArgs(TableImportSettings tableImportSettings)
        {
            TableImportSettings = tableImportSettings;
        }

        public TableImportSettings TableImportSettings { get; }

        public bool Cancel { get; set; }
    }

    internal static class VirtualDataSourceServiceExtension
    {
        /// <summary>
        /// An exception or a null result for one source skips only that source, so the resolver is
        /// built from whichever settings could be obtained.
        /// </summary>
        public static ExternalObjectResolver GetExternalObjectResolver(this IVirtualDataSourceService service)
        {
            var vds = service.GetExistingDataSources();
            var infos = new List<TableImportSettings>();
            foreach (var v in vds)
                try
                {
                    var info = service.GetTableImportSettings(v);
                    if (info != null) infos.Add(info);
                } catch { }
            return new ExternalObjectResolver(infos);
        }

        /// <summary>
        /// Wraps an explicit model data source so that it goes through the same lookup chain as
        /// virtual sources.
        /// </summary>
        public static TableImportSettings GetTableImportSettings(this IVirtualDataSourceService service, DataSource dataSource)
        {
            return service.GetTableImportSettings(new VirtualDataSource { ExplicitDataSource = dataSource });
        }
    }
}
