/*
 * Checks that the MCP registration snippets include the Authorization header only when the token
 * is non-empty. It also checks Crypto's encrypt and decrypt round trip, its empty result for blank
 * input, the zip and Base64 round trip, and both lengths of the SHA-256 hash.
 */
using WelriTia.Shared.Mcp;
using WelriTia.Shared.Services;
using Xunit;

namespace WelriTia.Shared.Tests
{
    public class SmallJobsTests
    {
        [Fact]
        public void McpSnippetCarriesTokenOnlyWhenSet()
        {
            // The Claude Code snippet must match exactly, with the token passed as a bearer
            // header.
            Assert.Equal("claude mcp add --transport http " + McpRegistrationSnippets.ServerName + " http://127.0.0.1:42100/mcp --header \"Authorization: Bearer abc\"",
                McpRegistrationSnippets.ClaudeCode("http://127.0.0.1:42100/mcp", "abc"));
            // An empty token must leave out the header entirely.
            Assert.DoesNotContain("Authorization", McpRegistrationSnippets.VsCode("http://127.0.0.1:42100/mcp", ""));
            Assert.Contains("\"Authorization\": \"Bearer abc\"", McpRegistrationSnippets.VsCode("http://127.0.0.1:42100/mcp", "abc"));
        }

        [Fact]
        public void CryptoRoundTripsAndHashes()
        {
            var secret = Crypto.Encrypt("p@ssw0rd");
            Assert.NotEqual("p@ssw0rd", secret);
            Assert.Equal("p@ssw0rd", Crypto.Decrypt(secret));
            // Input that is only whitespace encrypts to an empty string, not to ciphertext.
            Assert.Equal(string.Empty, Crypto.Encrypt("  "));
            Assert.Equal("Hello", Crypto.UnzipBase64(Crypto.Base64Zip("Hello")));
            // SHA-256 of "abc", shortened form drops the first 16 hex characters
            Assert.Equal("ba7816bf8f01cfea414140de5dae2223b00361a396177a9cb410ff61f20015ad", Crypto.Hash("abc", shorten: false));
            Assert.Equal("414140de5dae2223b00361a396177a9cb410ff61f20015ad", Crypto.Hash("abc"));
        }
    }
}
