using System;

namespace DaxLib.Packaging;

/// <summary>
/// A package or manifest that cannot be read or written.
/// </summary>
public class PackagingException : Exception
{
    public PackagingException(string message) : base(message) { }

    public PackagingException(string message, Exception innerException) : base(message, innerException) { }
}
