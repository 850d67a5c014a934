/*
 * Tests AXLogger writing through a real Serilog logger whose sink formats each event with
 * AXTextFormatter into a StringWriter. The tests then inspect the JSON text that comes out.
 */
using System.Collections.Generic;
using System.IO;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using Torravio.Logger;
using Xunit;

namespace Torravio.Tests.Logger
{
    public class AXLoggerTests
    {
        private sealed class FormattingSink : ILogEventSink
        {
            public readonly StringWriter Output = new StringWriter();
            /// <summary>
            /// Each event is appended to Output, so several events would produce several lines.
            /// </summary>
            public void Emit(LogEvent logEvent) => new AXTextFormatter().Format(logEvent, Output);
        }

        [Fact]
        public void ErrorEntryIsWrittenAsOneJsonLineWithItsIdContextAndCaller()
        {
            var sink = new FormattingSink();
            // The minimum level is set to Verbose so no level is filtered out before the sink.
            var serilog = new LoggerConfiguration().MinimumLevel.Verbose().WriteTo.Sink(sink).CreateLogger();
            var context = new LoggerContext("novak", "Firma", "7", new Dictionary<string, object> { ["Doklad"] = "FV-1" });

            // Error returns the entry's id, which must appear in the written line.
            string id = new AXLogger(serilog).Error("Ukladani", "Doklad {1} nelze ulozit", context);

            string line = sink.Output.ToString();
            Assert.Single(line.Trim().Split('\n'));
            Assert.StartsWith("{\"Timestamp\":\"", line);
            Assert.Contains("\"Level\":\"Error\"", line);
            // The message is passed as a LogMessage property rendered with :l, so the "{1}" in the
            // text stays literal instead of being read as a template hole.
            Assert.Contains("\"MessageTemplate\":\"{LogMessage:l}\"", line);
            Assert.Contains("\"RenderedMessage\":\"Doklad {1} nelze ulozit\"", line);
            Assert.Contains($"\"Id\":\"{id}\"", line);
            Assert.Contains("\"User\":\"novak\"", line);
            // Error entries record the calling method's name, and Information entries carry none.
            Assert.Contains("\"MemberName\":\"ErrorEntryIsWrittenAsOneJsonLineWithItsIdContextAndCaller\"", line);
            Assert.Contains("\"Renderings\":{\"LogMessage\":[{\"Format\":\"l\",\"Rendering\":\"Doklad {1} nelze ulozit\"}]}", line);
        }

        [Fact]
        public void InformationEntryCarriesNoCallerLocation()
        {
            var sink = new FormattingSink();
            var serilog = new LoggerConfiguration().MinimumLevel.Verbose().WriteTo.Sink(sink).CreateLogger();

            new AXLogger(serilog).Information("Start", "ok", new LoggerContext("novak", "Firma", "7"));

            Assert.Contains("\"Level\":\"Information\"", sink.Output.ToString());
            Assert.DoesNotContain("MemberName", sink.Output.ToString());
        }
    }
}
