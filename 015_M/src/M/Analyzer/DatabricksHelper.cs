namespace M.Analyzer;

public static class DatabricksHelper
{
    public static string Combine(string host, string httpPath)
    {
        // Strip the last '/' on the host (if any)
        if (host.EndsWith('/'))
            host = host[..^1];

        if (string.IsNullOrEmpty(httpPath))
            return host;

        // Strip the first '/' on the path (if any)
        if (httpPath.StartsWith('/'))
            httpPath = httpPath[1..];

        return host + '/' + httpPath;
    }

    public static (string Server, string? HttpPath) Split(string server)
    {
        // Here we assume the server is a valid "Server" value from M, so with at least https:// at the beginning
        // that is 8 characters.
        if (string.IsNullOrEmpty(server) || server.Length < 9)
            return (server, null);

        // So we search for '/' from the 9th character on.
        int idx = server.IndexOf('/', 8);
        if (idx > 0) // idx cannot be zero, so can use a strong inequality
            return (server[..idx], server[idx..]);

        // in all other cases, return the server as it is without building a server/path pair
        return (server, null);
    }
}
