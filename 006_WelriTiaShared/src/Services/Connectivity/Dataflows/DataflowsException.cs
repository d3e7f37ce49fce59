/*
 * Exception subclass that adds nothing but a constructor taking a message.
 */
using System;

namespace WelriTia.Shared.Services.Connectivity.Dataflows
{
    class DataflowsException : Exception
    {
        public DataflowsException(string message) : base(message)
        {
        }
    }
}
