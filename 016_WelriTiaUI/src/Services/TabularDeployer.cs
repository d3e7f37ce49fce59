using System.Collections.Generic;
using Microsoft.AnalysisServices;
using WelriTia.Shared.Models;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.UI.Services
{
    /// <summary>Deploys the loaded model to a server.</summary>
    internal interface ITabularDeployer
    {
        /// <summary>
        /// Writes <paramref name="source"/> as the database <paramref name="targetDatabase"/> of the server
        /// in one TMSL createOrReplace through the TOM client. A new database gets the whole model; over an
        /// existing one, a kind the options leave unticked keeps what the target database holds.
        /// </summary>
        void Deploy(TOM.Database source, string connectionString, string targetDatabase, DeploymentPreferences options);
    }

    internal class TabularDeployer : ITabularDeployer
    {
        public void Deploy(TOM.Database source, string connectionString, string targetDatabase, DeploymentPreferences options)
        {
            using var server = new TOM.Server();
            server.Connect(connectionString);
            var target = server.Databases.FindByName(targetDatabase);
            var database = source.Clone();
            database.Name = targetDatabase;
            database.ID = target?.ID ?? targetDatabase;
            if (target != null) KeepUnticked(database.Model, target.Model, options);
            var results = server.Execute(TOM.JsonScripter.ScriptCreateOrReplace(database));
            if (results.ContainsErrors) throw new OperationException(results);
        }

        /// <summary>
        /// Puts back into <paramref name="model"/> what <paramref name="kept"/> (the target's model) holds of
        /// each unticked kind. A table the target lacks brings its own partitions (a table has at least one).
        /// </summary>
        private static void KeepUnticked(TOM.Model model, TOM.Model kept, DeploymentPreferences options)
        {
            if (!options.DeployDataSources) Replace(model.DataSources, kept.DataSources);
            if (!options.DeploySharedExpressions) Replace(model.Expressions, kept.Expressions);
            foreach (var table in model.Tables)
            {
                var deploy = table.RefreshPolicy != null ? options.DeployRefreshPolicyPartitions : options.DeployPartitions;
                if (!deploy && kept.Tables.Find(table.Name) is { } keptTable) Replace(table.Partitions, keptTable.Partitions);
            }
            if (!options.DeployRoles) Replace(model.Roles, kept.Roles);
            else if (!options.DeployRoleMembers)
                foreach (var role in model.Roles) Replace(role.Members, (IEnumerable<TOM.ModelRoleMember>)kept.Roles.Find(role.Name)?.Members ?? []);
            if (!options.DeployLinguisticMetadata)
                foreach (var culture in model.Cultures) culture.LinguisticMetadata = (TOM.LinguisticMetadata)kept.Cultures.Find(culture.Name)?.LinguisticMetadata?.Clone();
        }

        private static void Replace<T>(ICollection<T> items, IEnumerable<T> kept) where T : TOM.MetadataObject
        {
            items.Clear();
            foreach (var item in kept) items.Add((T)item.Clone());
        }
    }
}
