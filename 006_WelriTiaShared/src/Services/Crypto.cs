/*
 * Provides a SHA-256 hex hash, per-user string encryption through Windows DPAPI with Base64
 * output, and GZip compression of strings or bytes with optional Base64 wrapping. Encrypt and
 * Decrypt share one entropy array and reverse each other, and each Zip has an Unzip counterpart;
 * all compression runs through the shared CopyTo loop.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace WelriTia.Shared.Services
{
    internal static class Crypto
    {
        /// <summary>
        /// Passed as the optional entropy to both Protect and Unprotect, so changing it makes
        /// strings encrypted earlier impossible to decrypt.
        /// </summary>
        private static readonly byte[] entropy = new byte[] { 0, 0, 0, 0, 0, 0, 0, 0 };
        private static readonly UTF8Encoding encoder = new();

        /// <summary>
        /// SHA-256 based hash function.
        /// </summary>
        public static string Hash(string input, bool shorten = true)
        {
            if (input == null) return null;

            var sha256Hash = Convert.ToHexString(SHA256.HashData(encoder.GetBytes(input))).ToLowerInvariant();

            // The full digest is 64 lowercase hex characters; Substring(16) drops the first 16 and
            // keeps the last 48.
            return shorten ? sha256Hash.Substring(16) : sha256Hash;
        }

        public static string Encrypt(string unencrypted)
        {
            // Null, empty or whitespace-only input yields an empty string rather than ciphertext,
            // and Decrypt maps that back to empty.
            if (string.IsNullOrWhiteSpace(unencrypted)) return string.Empty;

            // CurrentUser scope ties the ciphertext to the Windows user account that encrypted it.
            return Convert.ToBase64String(ProtectedData.Protect(encoder.GetBytes(unencrypted), entropy, DataProtectionScope.CurrentUser));
        }

        public static string Decrypt(string encrypted)
        {
            if (string.IsNullOrWhiteSpace(encrypted)) return string.Empty;

            // Input that is not valid Base64, or was protected under another user, throws instead
            // of returning a value.
            return encoder.GetString(ProtectedData.Unprotect(Convert.FromBase64String(encrypted), entropy, DataProtectionScope.CurrentUser));
        }

        public static void CopyTo(Stream src, Stream dest)
        {
            var buffer = new byte[4096];
            int bytesRead;

            while ((bytesRead = src.Read(buffer, 0, buffer.Length)) != 0)
            {
                dest.Write(buffer, 0, bytesRead);
            }
        }
        public static string Base64Zip(string str) => Convert.ToBase64String(Zip(str));
        public static string UnzipBase64(string str) => Unzip(Convert.FromBase64String(str));

        public static byte[] Zip(byte[] bytes)
        {
            using (var msi = new MemoryStream(bytes))
            using (var mso = new MemoryStream())
            {
                // The GZip stream is disposed before ToArray so its final compressed blocks and
                // footer are written into mso.
                using (var gs = new GZipStream(mso, CompressionMode.Compress))
                {
                    CopyTo(msi, gs);
                }

                return mso.ToArray();
            }
        }

        public static byte[] Zip(string str)
        {
            using (var msi = new MemoryStream(Encoding.UTF8.GetBytes(str)))
            using (var mso = new MemoryStream())
            {
                using (var gs = new GZipStream(mso, CompressionMode.Compress))
                {
                    CopyTo(msi, gs);
                }

                return mso.ToArray();
            }
        }

        public static string Unzip(byte[] bytes)
        {
            using (var msi = new MemoryStream(bytes))
            using (var mso = new MemoryStream())
            {
                using (var gs = new GZipStream(msi, CompressionMode.Decompress))
                {
                    CopyTo(gs, mso);
                }

                // The decompressed bytes are read as UTF-8, matching the encoding Zip(string)
                // uses.
                return Encoding.UTF8.GetString(mso.ToArray());
            }
        }

        public static byte[] UnzipB(byte[] bytes)
        {
            using (var msi = new MemoryStream(bytes))
            using (var mso = new MemoryStream())
            {
                using (var gs = new GZipStream(msi, CompressionMode.Decompress))
                {
                    CopyTo(gs, mso);
                }

                return mso.ToArray();
            }
        }
    }
}
