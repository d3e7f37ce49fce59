/*
 * Exception that carries a message and keeps the underlying failure as its inner exception.
 */
using System;

namespace WelriTia.TOMWrapper
{
    public class SaveDatabaseException : Exception
    {
        public SaveDatabaseException(string message, Exception innerException) : base(message, innerException)
        {

        }
    }
}
