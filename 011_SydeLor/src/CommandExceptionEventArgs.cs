/*
 * Event data pairing a command string with an exception; both are read-only and set once in the
 * constructor.
 */
using System;

namespace SydeLor
{
    public class CommandExceptionEventArgs : EventArgs
    {
        public string Command { get; }
        public Exception Exception { get; }

        public CommandExceptionEventArgs(string command, Exception exception)
        {
            Command = command;
            Exception = exception;
        }
    }
}
