namespace Dax.Optimizer.Client.Core.Security;

using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Encrypt and decrypt content using the Data Protection API (DPAPI).
/// </summary>
/// <remarks>
/// This is more secure than compiling your own encryption/decryption algorithms.
/// </remarks>
internal static class Cryptography
{
    /// <summary>
    /// Default entropy when none is provided.
    /// NOTE: You probably DO NOT want to use the default entropy!
    /// </summary>
    private static readonly byte[] DefaultEntropy = Encoding.Unicode.GetBytes(string.Concat(Environment.UserName, "|", "1eb7d12a-7e2d-4fff-84c0-05bbe83289dc"));

    /// <summary>
    /// Encrypt the content using DPAPI and the entropy value.
    /// </summary>
    /// <param name="userData">The data to protect.</param>
    /// <param name="entropy">Optional entropy. Defaults to the DefaultEntropy.</param>
    /// <returns>The protected content.</returns>
    public static byte[] Protect(byte[] userData, byte[]? entropy = null)
    {
        // DPAPI exists only on Windows; elsewhere both methods throw instead of storing data in
        // clear.
        if (OperatingSystem.IsWindows())
        {
            // CurrentUser scope means only the same Windows user can decrypt; the entropy must
            // match on Unprotect or decryption fails.
            return ProtectedData.Protect(userData, entropy ?? DefaultEntropy, DataProtectionScope.CurrentUser);
        }

        throw new PlatformNotSupportedException();
    }

    /// <summary>
    /// Decrypt the content using DPAPI and the provided entropy value.
    /// </summary>
    /// <param name="encryptedData">The data to unprotect.</param>
    /// <param name="entropy">Optional entropy. Defaults to the DefaultEntropy.</param>
    /// <returns>The clear text content.</returns>
    public static byte[] Unprotect(byte[] encryptedData, byte[]? entropy = null)
    {
        // Entropy must equal the value used by Protect, so the default includes the user name and
        // changes if the name changes.
        if (OperatingSystem.IsWindows())
        {
            return ProtectedData.Unprotect(encryptedData, entropy ?? DefaultEntropy, DataProtectionScope.CurrentUser);
        }

        throw new PlatformNotSupportedException();
    }
}
