/*
 * Turns each Serilog event into one line of JSON for the file sink. Format builds the whole object
 * in a StringWriter and writes it to the output only when it is complete, so a failure midway
 * never leaves a half-written line; the failure goes to Serilog's SelfLog and the event is
 * dropped. FormatContent writes the fixed fields first, then the optional exception and trace
 * fields. After those come a Properties object and, for template tokens that carry a format, a
 * Renderings object.
 */
using Serilog.Events;
using Serilog.Formatting;
using Serilog.Formatting.Json;
using Serilog.Parsing;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Torravio.Logger
{
    public class AXTextFormatter : ITextFormatter
    {
        /// <summary>
        /// Writes property values as JSON; a structured value that has a type name carries it under
        /// a "_typeTag" key.
        /// </summary>
        internal static readonly JsonValueFormatter ValueFormatter = new JsonValueFormatter(typeTagName: "_typeTag");

        public void Format(LogEvent logEvent, TextWriter output)
        {
            try
            {
                var buffer = new StringWriter();

                FormatContent(logEvent, buffer);

                output.WriteLine(buffer.ToString());
            }
            catch (Exception ex)
            {
                LogNonFormattableEvent(logEvent, ex);
            }
        }

        private void FormatContent(LogEvent logEvent, TextWriter output)
        {
            if (logEvent == null) throw new ArgumentNullException(nameof(logEvent));
            if (output == null) throw new ArgumentNullException(nameof(output));

            output.Write("{\"Timestamp\":\"");
            // DateTimeOffset.DateTime drops the offset, so the round-trip "o" string has no zone
            // suffix and shows the clock time in the event's own offset.
            output.Write(logEvent.Timestamp.DateTime.ToString("o"));
            output.Write("\",\"Level\":\"");
            // Writes the enum name, such as Information or Fatal.
            output.Write(logEvent.Level);
            output.Write("\",\"MessageTemplate\":");
            JsonValueFormatter.WriteQuotedJsonString(logEvent.MessageTemplate.Text, output);

            output.Write(",\"RenderedMessage\":");
            JsonValueFormatter.WriteQuotedJsonString(logEvent.MessageTemplate.Render(logEvent.Properties), output);

            if (logEvent.Exception != null)
            {
                output.Write(",\"Exception\":");
                JsonValueFormatter.WriteQuotedJsonString(logEvent.Exception.ToString(), output);
            }

            if (logEvent.TraceId != null)
            {
                output.Write(",\"TraceId\":");
                JsonValueFormatter.WriteQuotedJsonString(logEvent.TraceId.ToString(), output);
            }

            if (logEvent.SpanId != null)
            {
                output.Write(",\"SpanId\":");
                JsonValueFormatter.WriteQuotedJsonString(logEvent.SpanId.ToString(), output);
            }

            // An event without properties gets no Properties key at all.
            if (logEvent.Properties.Count != 0)
                WriteProperties(logEvent.Properties, output);

            // Every event from AXLogger has the template {LogMessage:l}, so this finds one token
            // with Format "l" and yields Renderings
            // {"LogMessage":[{"Format":"l","Rendering":"<message>"}]}.
            var tokensWithFormat = logEvent.MessageTemplate.Tokens
                .OfType<PropertyToken>()
                .Where(pt => pt.Format != null);

            if (tokensWithFormat.Any())
                WriteRenderings(tokensWithFormat.GroupBy(pt => pt.PropertyName), logEvent.Properties, output);

            output.Write('}');
        }

        private static void WriteProperties(IReadOnlyDictionary<string, LogEventPropertyValue> properties, TextWriter output)
        {
            output.Write(",\"Properties\":{");

            // The delimiter is empty before the first entry and a comma after it, which keeps the
            // JSON free of leading or trailing commas.
            var precedingDelimiter = "";
            foreach (var property in properties)
            {
                output.Write(precedingDelimiter);
                precedingDelimiter = ",";

                JsonValueFormatter.WriteQuotedJsonString(property.Key, output);
                output.Write(':');
                ValueFormatter.Format(property.Value, output);
            }

            output.Write('}');
        }

        private static void WriteRenderings(IEnumerable<IGrouping<string, PropertyToken>> tokensWithFormat, IReadOnlyDictionary<string, LogEventPropertyValue> properties, TextWriter output)
        {
            output.Write(",\"Renderings\":{");

            var delim1 = "";
            foreach (var ptoken in tokensWithFormat)
            {
                output.Write(delim1);
                delim1 = ",";

                JsonValueFormatter.WriteQuotedJsonString(ptoken.Key, output);
                output.Write(":[");

                var delim2 = "";
                // A property used several times with formats gets one array element per token, in
                // template order.
                foreach (var format in ptoken)
                {
                    output.Write(delim2);
                    delim2 = ",";

                    output.Write("{\"Format\":");
                    JsonValueFormatter.WriteQuotedJsonString(format.Format ?? "\"\"", output);

                    output.Write(",\"Rendering\":");
                    var sw = new StringWriter();
                    // Renders the token as it would appear in the message, applying its format.
                    format.Render(properties, sw);
                    JsonValueFormatter.WriteQuotedJsonString(sw.ToString(), output);

                    output.Write('}');
                }

                output.Write(']');
            }

            output.Write('}');
        }

        /// <summary>
        /// SelfLog writes nowhere unless the host enables it, so a dropped event is otherwise
        /// silent.
        /// </summary>
        private static void LogNonFormattableEvent(LogEvent logEvent, Exception e)
        {
            Serilog.Debugging.SelfLog.WriteLine(
                "Event at {0} with message template {1} could not be formatted into JSON and will be dropped: {2}",
                logEvent.Timestamp.ToString("o"),
                logEvent.MessageTemplate.Text,
                e);
        }
    }
}
