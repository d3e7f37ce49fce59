/*
 * Holds a git command's arguments as one string, joined by single spaces.
 */
using System;
using System.Collections.Generic;

namespace GitCliWrapper;

public class GitEventArgs : EventArgs
{
    public string Arguments { get; }
    internal GitEventArgs(IEnumerable<string> arguments)
    {
        Arguments = string.Join(" ", arguments);
    }
}
