/*
 * Decides whether the workspace behind a Server connection is a PPU workspace. It first asks the
 * handler's PpuWorkspaceCache, and if that has no answer it runs a live probe. Inside a server
 * transaction, the probe sends a createOrReplace for a throwaway database that holds one
 * DirectLake partition: success means not PPU, and failure means PPU. The result is written back
 * to the cache, so later calls for the same workspace skip the probe.
 */
using Microsoft.AnalysisServices.Tabular;
using System;

namespace WelriTia.TOMWrapper
{
    static class PpuHelper
    {
        // Submit a deploy-and-revert transaction to test if DirectLake is supported on this workspace
        // The deployment is expected to fail on PPU workspaces
        public static bool IsPpuWorkspace(this Server server)
        {
            // Any cached value other than Ppu or NotPpu, such as the Unknown returned when no
            // cache is set, falls through to the probe.
            var cached = TabularModelHandler.PpuWorkspaceCache.GetCachedPpuStatus(server);
            if (cached == PpuStatus.Ppu)
            {
                TabularModelHandler.MessageLogger?.LogInfo("Server type resolved from PpuWorkspaceCache: Type = PPU. IsEnterpriseTier = false.");
                return true;
            }
            if (cached == PpuStatus.NotPpu)
            {
                TabularModelHandler.MessageLogger?.LogInfo("Server type resolved from PpuWorkspaceCache: Type = NOT PPU. IsEnterpriseTier = true.");
                return false;
            }

            var result = TestDirectLakeDeployment(server);

            if (result) TabularModelHandler.MessageLogger?.LogInfo("DirectLake test deployment succeeded. Type = NOT PPU. IsEnterpriseTier = true.");
            else TabularModelHandler.MessageLogger?.LogInfo("DirectLake test deployment failed. Type = PPU. IsEnterpriseTier = false.");

            // The cache stores the PPU flag, which is the inverse of the probe result, so a
            // successful deployment stores false.
            TabularModelHandler.PpuWorkspaceCache.SetCachedPpuStatus(server, !result);
            return !result;
        }

        const string DirectLakeTestCreateXmla = @"<Statement>
{
    ""createOrReplace"": {
    ""object"": {
        ""database"": ""%name%""
    },
    ""database"": {
        ""name"": ""%name%"",
        ""compatibilityLevel"": 1606,
        ""model"": {
        ""collation"": ""Latin1_General_100_BIN2_UTF8"",
        ""defaultPowerBIDataSourceVersion"": ""powerBI_V3"",
        ""tables"": [{
            ""name"": ""T"",
            ""partitions"": [{
                ""name"": ""P"",
                ""mode"": ""directLake"",
                ""source"": {
                    ""type"": ""entity"",
                    ""entityName"": ""t"",
                    ""expressionSource"": ""S""
                }
                }
            ]
            }
        ],
        ""expressions"": [{
            ""name"": ""S"",
            ""kind"": ""m"",
            ""expression"": [
                ""let"",
                ""    database = Sql.Database(\""x\"", \""x\"")"",
                ""in"",
                ""    database""
            ]
            }
        ]
        },
        ""id"": ""%name%""
    }
    }
}

</Statement>";

        const string DirectLakeTestDeleteXmla = @"<Statement>
{
    ""delete"": {
    ""object"": {
        ""database"": ""%name%""
    }
    }
}
</Statement>";

        const string DirectLakeTestNamePrefix = "-zDLTest-";

        static bool TestDirectLakeDeployment(Server server)
        {
            // A fresh GUID makes the test database name unique to this call, and the same name is
            // put into both the create and the delete statement.
            var dbName = DirectLakeTestNamePrefix + Guid.NewGuid().ToString("D");
            var createXmla = DirectLakeTestCreateXmla.Replace("%name%", dbName);
            var deleteXmla = DirectLakeTestDeleteXmla.Replace("%name%", dbName);

            server.BeginTransaction();

            try
            {
                var res = server.Execute(createXmla);
                // An error in the result is turned into an exception, so the catch below reports
                // it as failure in the same way as a thrown server error.
                if (res.ContainsErrors) throw new Exception();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // This runs after either outcome. The delete is attempted and any error it raises
                // is swallowed, then the transaction is rolled back.
                try { server.Execute(deleteXmla); } catch (Exception) { }
                server.RollbackTransaction();
            }
        }
    }
}
