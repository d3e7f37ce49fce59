/*
 * Exception type for licensing failures that carries only a message.
 */
using System;

namespace WelriTia.Licensing.Client
{
    public class LicensingException : Exception
    {
        public LicensingException(string message) : base(message)
        {
            
        }
    }
}
