/*
 * Thrown by GetActivationInfo when an activation key fails verification.
 */
using System;

namespace WelriTia.Licensing.Client
{
    public class ActivationFailedException : Exception
    {
        public ActivationFailedException()
        { }
    }
}
