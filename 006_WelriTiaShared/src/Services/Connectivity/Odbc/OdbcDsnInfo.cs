/*
 * Describes one ODBC data source, its driver and its registry scope; ToString gives e.g. "Sales
 * (User)".
 */
namespace WelriTia.Shared.Services.Connectivity.Odbc
{
    internal class OdbcDsnInfo
    {
        public string Dsn { get; set; }

        public string Driver { get; set; }

        public DsnVisibility Visibility { get; set; }

        public override string ToString() => $"{Dsn} ({Visibility})";
    }
}
