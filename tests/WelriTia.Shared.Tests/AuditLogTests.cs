/*
 * Exercises the JSON Lines audit log in a fresh temporary folder with an injected fixed clock.
 * Events go to one file per UTC day, and saved scripts are written under a scripts folder for that
 * day together with their SHA-256 hash. The first write also removes day files and script folders
 * that fall outside the retention window. Each test builds the log with a folder, a retention
 * number and a clock delegate, and calls Flush before the log is disposed so the files can be read
 * back.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;
using WelriTia.Shared.Audit;
using Xunit;

namespace WelriTia.Shared.Tests
{
    public class AuditLogTests
    {
        /// <summary>
        /// The clock is fixed at the last second of a UTC day, so both the expected file name and
        /// the timestamp depend on the log using the UTC date.
        /// </summary>
        private static readonly DateTime Now = new DateTime(2026, 3, 10, 23, 59, 59, DateTimeKind.Utc);

        /// <summary>
        /// Date parsing is turned off so that ts comes back as the exact string written, not a
        /// reformatted DateTime.
        /// </summary>
        private static JObject Parse(string line) =>
            JObject.Load(new Newtonsoft.Json.JsonTextReader(new StringReader(line)) { DateParseHandling = Newtonsoft.Json.DateParseHandling.None });

        /// <summary>
        /// A unique folder per test keeps test runs from sharing files.
        /// </summary>
        private static string NewFolder() => Path.Combine(Path.GetTempPath(), "ai-audit-test-" + Guid.NewGuid().ToString("N"));

        [Fact]
        public void WriteAppendsOneJsonLinePerEventToTheDayFile()
        {
            var folder = NewFolder();
            using (var log = new JsonlAiAuditLog(folder, 30, utcNow: () => Now))
            {
                log.Write(new AiAuditEvent("chat.turn", AiAuditSurface.Chat).Session("s1"));
                log.Write(new AiAuditEvent("mcp.call", AiAuditSurface.Mcp).Session(""));
                log.Flush();
            }
            // Empty lines are filtered out, so a trailing newline after the last record does not
            // count as a line.
            var lines = File.ReadAllLines(Path.Combine(folder, "ai-audit-2026-03-10.jsonl")).Where(l => l.Length > 0).ToArray();
            Assert.Equal(2, lines.Length);
            var first = Parse(lines[0]);
            // The timestamp is written in ISO 8601 form, with milliseconds and a Z suffix.
            Assert.Equal("2026-03-10T23:59:59.000Z", (string)first["ts"]);
            Assert.Equal("chat.turn", (string)first["event"]);
            Assert.Equal("chat", (string)first["surface"]);
            Assert.Equal("s1", (string)first["sessionId"]);
            // An empty session id means no session: the key is left out.
            Assert.Null(Parse(lines[1])["sessionId"]);
        }

        [Fact]
        public void SaveScriptStoresTheBytesUnderTheirHash()
        {
            var folder = NewFolder();
            using var log = new JsonlAiAuditLog(folder, 30, utcNow: () => Now);
            // The script holds a non-ASCII character, so the hash check below also covers how the
            // text is encoded to bytes.
            var saved = log.SaveScript("Info(\"é\");");
            var bytes = File.ReadAllBytes(saved.Path);
            Assert.StartsWith(Path.Combine(folder, "scripts", "2026-03-10"), saved.Path);
            // The first byte is the script's own first character, so no byte-order mark comes
            // before it.
            Assert.Equal(0x49, bytes[0]); // no byte-order mark
            using var sha = SHA256.Create();
            // The expected hash is the lowercase hex SHA-256 of the bytes actually written to
            // disk.
            Assert.Equal(BitConverter.ToString(sha.ComputeHash(bytes)).Replace("-", "").ToLowerInvariant(), saved.Sha256);
        }

        [Fact]
        public void FirstWriteSweepsFilesOlderThanTheRetentionWindow()
        {
            var folder = NewFolder();
            // Two script folders and two day files sit on either side of the retention boundary. A
            // file whose name part is not a date checks that names which cannot be parsed are
            // skipped.
            Directory.CreateDirectory(Path.Combine(folder, "scripts", "2026-02-07"));
            Directory.CreateDirectory(Path.Combine(folder, "scripts", "2026-02-08"));
            File.WriteAllText(Path.Combine(folder, "ai-audit-2026-02-07.jsonl"), "{}\n");
            File.WriteAllText(Path.Combine(folder, "ai-audit-2026-02-08.jsonl"), "{}\n");
            File.WriteAllText(Path.Combine(folder, "ai-audit-notadate.jsonl"), "{}\n");
            using (var log = new JsonlAiAuditLog(folder, 30, utcNow: () => Now))
            {
                // Writing one event is enough to start the sweep, and no separate cleanup call is
                // made.
                log.Write(new AiAuditEvent("chat.turn", AiAuditSurface.Chat));
                log.Flush();
            }
            // 31 days before is deleted, 30 days before is kept, names that are no date stay.
            Assert.False(File.Exists(Path.Combine(folder, "ai-audit-2026-02-07.jsonl")));
            Assert.False(Directory.Exists(Path.Combine(folder, "scripts", "2026-02-07")));
            Assert.True(File.Exists(Path.Combine(folder, "ai-audit-2026-02-08.jsonl")));
            Assert.True(Directory.Exists(Path.Combine(folder, "scripts", "2026-02-08")));
            Assert.True(File.Exists(Path.Combine(folder, "ai-audit-notadate.jsonl")));
        }
    }
}
