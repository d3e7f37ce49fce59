using System;

namespace WelriTia.TOMWrapper
{
    /// <summary>
    /// A command (TMSL or XMLA) that the server refused; counts as a server-side failure.
    /// </summary>
    public class ServerCommandException : Exception
    {
        public ServerCommandException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
