/*
 * Collects the client's cryptographic helpers: checking an RSA signature against the embedded
 * public key, a repeatable hash of a string, a Base64 SHA-256 digest, passphrase-based AES
 * encryption and decryption, and a random-character generator. ActivationManager relies on
 * VerifyData to reject activation keys whose JSON does not match their signature. Encrypt and
 * Decrypt share one byte layout and must change together.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.IO;

namespace WelriTia.Licensing.Client
{
    public static class StringCipher
    {
        // 1024 Bit key corresponding to 172 base64 chars
        const string publicKey = 
            "<RSAKeyValue><Modulus>lg7sV08x/Zxl6vqGF6KDVXXQmU9qR3WeQ1smbiC6tQ3e6cyhzqqCbRnHG" +
            "pU+CZ7TCt40W7lIekadrKlky8WxB9gwC6EHt0TqCAx3NUNkPxu9mNvSAgQqy+eMF1+PqekXK6ean3" +
            "fCvxlHVcIgLOlav/4UuHwuBc2Ers7ZMUKHea0=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";
            
        /// <summary>
        /// The message is hashed as UTF-16LE bytes, the same encoding ActivationManager uses to
        /// decode it, and checked as SHA-1 with PKCS#1 v1.5 padding; a signature that is not valid
        /// Base64 throws FormatException instead of returning false.
        /// </summary>
        public static bool VerifyData(string message, string signature)
        {
            var messageBytes = Encoding.Unicode.GetBytes(message);
            var signatureBytes = Convert.FromBase64String(signature);

            using var provider = new RSACryptoServiceProvider();
            provider.FromXmlString(publicKey);
            return provider.VerifyData(messageBytes, signatureBytes, HashAlgorithmName.SHA1, RSASignaturePadding.Pkcs1);
        }

        /// <summary>
        /// Two multiply-by-33-and-XOR hashes run over the even and the odd characters, upper-cased
        /// so letter case does not change the result, and uint arithmetic wraps silently. Unlike
        /// string.GetHashCode, the value is the same in every process. For a one-character string
        /// the loop breaks before touching hash2, which keeps its seed.
        /// </summary>
        public static uint GetDeterministicHashCode(string str)
        {
            uint hash, hash2 = hash = 352654597;
            int len = str.Length;

            for (int i = 0; i < len; i += 2)
            {
                hash = ((hash << 5) + hash) ^ char.ToUpper(str[i]);
                if (i == len - 1) break;
                hash2 = ((hash2 << 5) + hash2) ^ char.ToUpper(str[i + 1]);
            }

            return (hash + (hash2 * 1566083941));
        }

        /// <summary>
        /// The digest of the UTF-16LE bytes is 32 bytes long, so the Base64 result is always 44
        /// characters.
        /// </summary>
        public static string CreateSHA256(string input)
        {
            using var sha256 = SHA256.Create();
            var inputBytes = Encoding.Unicode.GetBytes(input);
            var hash = sha256.ComputeHash(inputBytes);

            return Convert.ToBase64String(hash);
        }

        /// <summary>
        /// Keysize serves as the AES block size, the key length (16 bytes) and the salt and IV
        /// lengths.
        /// </summary>
        const int Keysize = 128;
        const int DerivationIterations = 1000;
        /// <summary>
        /// Output layout is salt, then IV, then ciphertext, all Base64-encoded; salt and IV are
        /// random, so encrypting the same text twice gives different strings. A 5-byte plaintext
        /// pads to 16 bytes, giving 16 + 16 + 16 = 48 bytes and 64 Base64 characters.
        /// </summary>
        public static string Encrypt(string plainText, string passPhrase)
        {
            var saltStringBytes = Generate128BitsOfRandomEntropy();
            var ivStringBytes = Generate128BitsOfRandomEntropy();
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            using (var password = new Rfc2898DeriveBytes(passPhrase, saltStringBytes, DerivationIterations))
            {
                var keyBytes = password.GetBytes(Keysize / 8);
                using var symmetricKey = Aes.Create();
                symmetricKey.BlockSize = Keysize;
                symmetricKey.Mode = CipherMode.CBC;
                symmetricKey.Padding = PaddingMode.PKCS7;
                using var encryptor = symmetricKey.CreateEncryptor(keyBytes, ivStringBytes);
                using var memoryStream = new MemoryStream();
                using var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
                cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
                cryptoStream.FlushFinalBlock();
                var cipherTextBytes = saltStringBytes.ToArray().Concat(ivStringBytes.ToArray()).ToArray().Concat(memoryStream.ToArray()).ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                return Convert.ToBase64String(cipherTextBytes);
            }
        }

        public static string Decrypt(string cipherText, string passPhrase)
        {
            var bytes = Convert.FromBase64String(cipherText);
            var saltStringBytes = bytes.Take(Keysize / 8).ToArray();
            var ivStringBytes = bytes.Skip(Keysize / 8).Take(Keysize / 8).ToArray();
            // Offsets mirror Encrypt's layout: bytes 0-15 are the salt, bytes 16-31 the IV and the
            // rest the ciphertext.
            var cipherTextBytes = bytes.Skip((Keysize / 8) * 2).Take(bytes.Length - ((Keysize / 8) * 2)).ToArray();

            using (var password = new Rfc2898DeriveBytes(passPhrase, saltStringBytes, DerivationIterations))
            {
                var keyBytes = password.GetBytes(Keysize / 8);
                using var symmetricKey = Aes.Create();
                symmetricKey.BlockSize = Keysize;
                symmetricKey.Mode = CipherMode.CBC;
                symmetricKey.Padding = PaddingMode.PKCS7;
                using var decryptor = symmetricKey.CreateDecryptor(keyBytes, ivStringBytes);
                using var memoryStream = new MemoryStream(cipherTextBytes);
                using var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
                // The buffer is as long as the ciphertext, which padding makes at least as long as
                // the plaintext; the loop repeats because Read may return fewer bytes than asked,
                // and stops at 0.
                var plainTextBytes = new byte[cipherTextBytes.Length];
                int decryptedByteCount = 0;
                while(decryptedByteCount < plainTextBytes.Length)
                {
                    int bytesDecrypted = cryptoStream.Read(plainTextBytes, decryptedByteCount, plainTextBytes.Length - decryptedByteCount);
                    if(bytesDecrypted == 0) break;
                    decryptedByteCount += bytesDecrypted;
                }
                memoryStream.Close();
                cryptoStream.Close();
                return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
            }
        }

        private static byte[] Generate128BitsOfRandomEntropy()
        {
            var randomBytes = new byte[16]; // 16 Bytes will give us 128 bits.
            RandomNumberGenerator.Create().GetBytes(randomBytes);
            return randomBytes;
        }

        public static string GetRandomString(int length)
        {
            var sb = new StringBuilder();
            var random = new Random();

            for (int i = 0; i < length; i++)
            {
                // Random.Next excludes its upper bound, so characters run from code 35 to 89, that
                // is '#' through 'Y'.
                sb.Append((char) random.Next(35, 90));
            }

            return sb.ToString();
        }
    }

}
