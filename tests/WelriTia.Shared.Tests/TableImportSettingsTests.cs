/*
 * Round-trips TableImportSettings through Json.NET. By default the password is left out, and the
 * option keys are read back case-insensitively. With SavePassword set, the password is stored but
 * never as plain text. WithDatabase must leave the original settings unchanged.
 */
using Newtonsoft.Json;
using WelriTia.Shared.Services;
using Xunit;

namespace WelriTia.Shared.Tests
{
    public class TableImportSettingsTests
    {
        [Fact]
        public void SettingsRoundTripAndKeepThePasswordOnlyWhenAsked()
        {
            var settings = new TableImportSettings
            {
                ServerType = M.Analyzer.ServerType.Sql, Server = "srv", Database = "Sales", UserId = "me", Password = "pw",
                Authentication = AuthMode.Sql, RowLimitClause = RowLimitClause.Top
            };
            settings.Options["TrustServerCertificate"] = "true";

            var json = JsonConvert.SerializeObject(settings);
            // Without SavePassword the password is not written to the JSON at all.
            Assert.DoesNotContain("pw", json);
            Assert.Contains("\"Authentication\":\"Sql\"", json);
            var back = JsonConvert.DeserializeObject<TableImportSettings>(json);
            Assert.Equal(("srv", "Sales", "me", AuthMode.Sql), (back.Server, back.Database, back.UserId, back.Authentication));
            // The key was written as TrustServerCertificate and is found in lowercase, so option
            // keys compare case-insensitively after reading back.
            Assert.Equal("true", back.Options["trustservercertificate"]);
            Assert.Null(back.Password);
            // With its password dropped, the read-back object reports that it needs credentials.
            Assert.True(back.NeedsCredentials);

            settings.SavePassword = true;
            json = JsonConvert.SerializeObject(settings);
            // The password is now written, but the literal "pw" never appears in the JSON, and it
            // still reads back as pw.
            Assert.DoesNotContain("\"pw\"", json);
            Assert.Equal("pw", JsonConvert.DeserializeObject<TableImportSettings>(json).Password);
            // WithDatabase returns settings with the new database, and the next line shows the
            // original still names Sales.
            Assert.Equal("Other", settings.WithDatabase("Other").Database);
            Assert.Equal("Sales", settings.Database);
        }
    }
}
