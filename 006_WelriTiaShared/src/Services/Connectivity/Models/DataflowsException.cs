/*
 * An exception for dataflow failures that carries only a message.
 */
using System;

namespace WelriTia.Shared.Services.Connectivity.Models
{
    internal class DataflowsException : Exception
    {
        public DataflowsException(string message) : base(message)
        {
        }
    }
}
