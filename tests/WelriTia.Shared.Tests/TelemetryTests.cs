/*
 * Checks that the telemetry processor masks registered sensitive words and user-profile folder
 * names in event properties before passing the item on. A private sink plays the next processor in
 * the chain and records what reaches it, so each test asserts on what was actually forwarded. The
 * word list is static on the processor, so words added in one test stay registered for the other.
 */
using System.Collections.Generic;
using Microsoft.ApplicationInsights.Channel;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.Extensibility;
using WelriTia.Shared.Services;
using Xunit;

namespace WelriTia.Shared.Tests
{
    public class TelemetryTests
    {
        /// <summary>
        /// Keeps every item it receives in order, so Assert.Single proves exactly one item was
        /// forwarded.
        /// </summary>
        private sealed class Sink : ITelemetryProcessor
        {
            public readonly List<Microsoft.ApplicationInsights.Channel.ITelemetry> Items = new();
            public void Process(Microsoft.ApplicationInsights.Channel.ITelemetry item) => Items.Add(item);
        }

        [Fact]
        public void SensitiveNamesAndProfileFoldersAreMaskedBeforeTheItemIsSent()
        {
            SensitiveProcessor.AddSensitiveWords("CustomerRevenue", "Status", "Tiny");
            var sink = new Sink();
            var processor = new SensitiveProcessor(sink);

            var evt = new EventTelemetry("ModelLoaded");
            // In the expected text, the 15-letter word keeps its first letter followed by 14
            // asterisks, and the profile folder becomes five asterisks rather than one per
            // character.
            evt.Properties["Detail"] = @"Measure CustomerRevenue failed in C:\Users\jane.doe\Documents\m.bim; Status unknown; Tiny";
            evt.Properties[Telemetry.SafeConsts.COMPATIBILITY_MODE] = "CustomerRevenue";
            processor.Process(evt);

            var sent = (EventTelemetry)Assert.Single(sink.Items);
            // The first character stays; the rest is masked. Whitelisted and short words stay readable.
            Assert.Equal(@"Measure C************** failed in C:\Users\*****\Documents\m.bim; Status unknown; Tiny", sent.Properties["Detail"]);
            // Values under a safe constant key pass through.
            Assert.Equal("CustomerRevenue", sent.Properties[Telemetry.SafeConsts.COMPATIBILITY_MODE]);
        }

        [Fact]
        public void ErrorReportsPassUnmasked()
        {
            SensitiveProcessor.AddSensitiveWords("CustomerRevenue");
            var sink = new Sink();
            // The event name is what exempts this item, because the same registered word is masked
            // under another event name in the test above.
            var report = new EventTelemetry("ErrorReport");
            report.Properties["Text"] = "CustomerRevenue";
            new SensitiveProcessor(sink).Process(report);
            Assert.Equal("CustomerRevenue", ((EventTelemetry)sink.Items[0]).Properties["Text"]);
        }
    }
}
