/*
 * LicensingException derives from RequestException, so a catch for RequestException also catches
 * it; both carry only a message.
 */
using System;

namespace WelriTia.Licensing.Client
{
    public class LicensingException : RequestException
    {
        public LicensingException(string message) : base(message)
        {
        }
    }

    public class RequestException : Exception
    {
        public RequestException(string message) : base(message)
        {
        }
    }
}
