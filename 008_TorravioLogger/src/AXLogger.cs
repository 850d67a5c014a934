/*
 * Sends structured log events through Serilog, tagging each with a fresh GUID that is returned so
 * callers can quote it to find the entry. Until Init runs, events go to the logger given to the
 * constructor. Init builds an owned pipeline to the console, a daily JSON-lines file through
 * AXTextFormatter and a disk-buffered HTTP batch sink through TorravioHttpClient. Every level
 * method copies the LoggerContext fields onto the event, and Error and Fatal also add the caller's
 * member, file and line. Dispose releases only a pipeline Init created and leaves a silent logger
 * behind, so later calls are discarded rather than failing.
 */
using Serilog;
using Serilog.Events;
using Serilog.Sinks.Http;
using Serilog.Sinks.Http.BatchFormatters;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Torravio.Logger
{
    /// <summary>
    /// Every method returns the Id property given to the event. The Caller* parameters are filled
    /// in by the compiler at the call site and are not meant to be passed.
    /// </summary>
    public interface ILogger
    {
        void Init(string applicationName, string applicationVersion, string build, string platform, string framework, string deviceName, string systemUser);
        string Verbose(string title, string message, LoggerContext context);
        string Debug(string title, string message, LoggerContext context);
        string Information(string title, string message, LoggerContext context);
        string Warning(string title, string message, LoggerContext context);
        string Error(string title, string message, LoggerContext context, [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0);
        string Error(Exception ex, LoggerContext context, string title = "", string message = "", [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0);
        string Fatal(string title, string message, LoggerContext context, [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0);
        string Fatal(Exception ex, LoggerContext context, string title = "", string message = "", [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0);
    }

    /// <summary>
    /// The logging methods read its members without a null check, so a null context throws before
    /// anything is written. AditionalProperties travels as one property and is not spread into
    /// separate ones.
    /// </summary>
    public class LoggerContext
    {
        public string User { get; set; }
        public string Database { get; set; }
        public string DataVersion { get; set; }
        public Dictionary<string, object> AditionalProperties { get; set; }

        public LoggerContext(string user, string database, string dataVersion, Dictionary<string, object> additionalProperties = null)
        {
            User = user;
            Database = database;
            DataVersion = dataVersion;
            AditionalProperties = additionalProperties;
        }
    }


    public class AXLogger : ILogger, IDisposable
    {
        private Serilog.ILogger logger;
        /// <summary>
        /// True only while logger came from Init, so Dispose never disposes a logger supplied from
        /// outside, such as the global Serilog.Log.Logger.
        /// </summary>
        private bool ownsLogger;

        /// <summary>
        /// Captures the global Serilog logger as it is at this moment; a later reassignment of
        /// Serilog.Log.Logger is not picked up.
        /// </summary>
        public AXLogger() : this(Serilog.Log.Logger)
        {
        }

        public AXLogger(Serilog.ILogger logger)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// May be called again; each call swaps in a new pipeline, and the seven arguments become
        /// properties on every event that pipeline writes.
        /// </summary>
        public void Init(string applicationName, string applicationVersion, string build, string platform, string framework, string deviceName, string systemUser)
        {
            var LogstashUrl = "https://log-collector.example/api/logger/log";
            // The durable HTTP sink below sends each batch through this client.
            var customHttpClient = new TorravioHttpClient();

            // Minimum level Verbose lets everything reach the sinks; only the HTTP sink narrows to
            // Information and above, so Verbose and Debug stay on console and file. The file rolls
            // daily, and each day's file is capped at 104857600 bytes (100 MiB); with
            // rollOnFileSizeLimit false it stops growing there, and 30 files are kept. The HTTP
            // sink appends events to daily buffer files under Logs, posts up to 1000 of them every
            // 5 seconds as one JSON array, keeps at most 3 buffer files and flushes the rest when
            // the logger is disposed.
            var loggerConfiguration = new LoggerConfiguration()
                .MinimumLevel.Verbose()
                .Enrich.WithProperty("Application", applicationName)
                .Enrich.WithProperty("Platform", platform)
                .Enrich.WithProperty("Framework", framework)
                .Enrich.WithProperty("ApplicationVersion", applicationVersion)
                .Enrich.WithProperty("Build", build)
                .Enrich.WithProperty("DeviceName", deviceName)
                .Enrich.WithProperty("SystemUser", systemUser)
                .WriteTo.Console()
                .WriteTo.File(
                    new AXTextFormatter(),
                    path: "Logs/Log-.txt",
                    fileSizeLimitBytes: 104857600,
                    rollOnFileSizeLimit: false,
                    retainedFileCountLimit: 30,
                    rollingInterval: RollingInterval.Day
                )
                .WriteTo.DurableHttpUsingTimeRolledBuffers(
                    requestUri: LogstashUrl,
                    bufferBaseFileName: "Logs/buffer",
                    bufferRollingInterval: BufferRollingInterval.Day,
                    bufferFileSizeLimitBytes: 104857600,
                    bufferFileShared: false,
                    retainedBufferFileCountLimit: 3,
                    logEventsInBatchLimit: 1000,
                    period: TimeSpan.FromSeconds(5),
                    flushOnClose: true,
                    textFormatter: null,
                    batchFormatter: new ArrayBatchFormatter(),
                    restrictedToMinimumLevel: LogEventLevel.Information,
                    levelSwitch: null,
                    httpClient: customHttpClient
                );

            // Runs after the configuration is built, so a configuration error leaves the previous
            // logger working. It closes an earlier owned pipeline before the new one opens the
            // same Logs paths.
            Dispose();

            // Ownership is set only after CreateLogger returns, so a failed creation leaves the
            // silent logger from Dispose with nothing to dispose.
            logger = loggerConfiguration.CreateLogger();
            ownsLogger = true;
        }

        /// <summary>
        /// Repeated calls do nothing more: after the first, ownsLogger is false and logger is
        /// Serilog.Core.Logger.None.
        /// </summary>
        public void Dispose()
        {
            if (ownsLogger)
            {
                if (logger is IDisposable disposable)
                    disposable.Dispose();
            }

            ownsLogger = false;
            logger = Serilog.Core.Logger.None;
        }
        /// <summary>
        /// Level-generic form used by MSLogger. Caller information is added only for Error and
        /// Fatal, the two levels at or above Error. When called from MSLogger.Log without caller
        /// arguments, memberName becomes "Log" and filePath the path of MSLogger.cs, not the
        /// original caller.
        /// </summary>
        public string Write(LogEventLevel level, string title, string message, LoggerContext context, Exception exception = null, [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0)
        {
            string logId = Guid.NewGuid().ToString();
            var log = logger
                .ForContext("Id", logId)
                .ForContext("Title", title)
                .ForContext("User", context.User)
                .ForContext("Database", context.Database)
                .ForContext("DataVersion", context.DataVersion)
                .ForContext("AditionalProperties", context.AditionalProperties);

            if (level >= LogEventLevel.Error)
            {
                log = log
                    .ForContext("MemberName", memberName)
                    .ForContext("FilePath", filePath)
                    .ForContext("LineNumber", lineNumber);
            }
            // The text goes in as a property value, not as the template, so braces in it are never
            // parsed as placeholders. The :l format renders it without quotes; for example, the
            // message a {b} renders as a {b}.
            log.Write(level, exception, "{LogMessage:l}", message);

            return logId;
        }

        /// <summary>
        /// Attaches the same properties as Write at this level, without caller information.
        /// </summary>
        public string Verbose(string title, string message, LoggerContext context)
        {
            string logId = Guid.NewGuid().ToString();
            logger
                .ForContext("Id", logId)
                .ForContext("Title", title)
                .ForContext("User", context.User)
                .ForContext("Database", context.Database)
                .ForContext("DataVersion", context.DataVersion)
                .ForContext("AditionalProperties", context.AditionalProperties)
                .Verbose("{LogMessage:l}", message);

            return logId;
        }

        public string Debug(string title, string message, LoggerContext context)
        {
            string logId = Guid.NewGuid().ToString();
            logger
                .ForContext("Id", logId)
                .ForContext("Title",title)
                .ForContext("User", context.User)
                .ForContext("Database", context.Database)
                .ForContext("DataVersion", context.DataVersion)
                .ForContext("AditionalProperties", context.AditionalProperties)
                .Debug("{LogMessage:l}", message);

            return logId;
        }
        /// <summary>
        /// This is the lowest level that also reaches the HTTP sink once Init has run.
        /// </summary>
        public string Information(string title, string message, LoggerContext context)
        {
            string logId = Guid.NewGuid().ToString();
            logger
                .ForContext("Id", logId)
                .ForContext("Title", title)
                .ForContext("User", context.User)
                .ForContext("Database", context.Database)
                .ForContext("DataVersion", context.DataVersion)
                .ForContext("AditionalProperties", context.AditionalProperties)
                .Information("{LogMessage:l}", message);

            return logId;
        }
        public string Warning(string title, string message, LoggerContext context)
        {
            string logId = Guid.NewGuid().ToString();
            logger
                .ForContext("Id", logId)
                .ForContext("Title", title)
                .ForContext("User", context.User)
                .ForContext("Database", context.Database)
                .ForContext("DataVersion", context.DataVersion)
                .ForContext("AditionalProperties", context.AditionalProperties)
                .Warning("{LogMessage:l}", message);

            return logId;
        }
        /// <summary>
        /// Caller member, file and line describe the direct caller, so a wrapper calling this
        /// method reports its own location unless it forwards its Caller* values.
        /// </summary>
        public string Error(string title, string message, LoggerContext context, [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0)
        {
            string logId = Guid.NewGuid().ToString();
            logger
                .ForContext("Id", logId)
                .ForContext("MemberName", memberName)
                .ForContext("FilePath", filePath)
                .ForContext("LineNumber", lineNumber)
                .ForContext("Title", title)
                .ForContext("User", context.User)
                .ForContext("Database", context.Database)
                .ForContext("DataVersion", context.DataVersion)
                .ForContext("AditionalProperties", context.AditionalProperties)
                .Error("{LogMessage:l}", message);

            return logId;
        }
        /// <summary>
        /// Title and message default to empty, which gives an empty RenderedMessage unless a
        /// message is passed. The exception goes into the event's Exception, which AXTextFormatter
        /// writes as its ToString text, including the stack trace.
        /// </summary>
        public string Error(Exception ex, LoggerContext context, string title = "", string message = "", [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0)
        {
            string logId = Guid.NewGuid().ToString();
            logger
                .ForContext("Id", logId)
                .ForContext("MemberName", memberName)
                .ForContext("FilePath", filePath)
                .ForContext("LineNumber", lineNumber)
                .ForContext("Title", title)
                .ForContext("User", context.User)
                .ForContext("Database", context.Database)
                .ForContext("DataVersion", context.DataVersion)
                .ForContext("AditionalProperties", context.AditionalProperties)
                .Error(ex, "{LogMessage:l}", message);

            return logId;
        }
        /// <summary>
        /// Works like Error at Fatal level. Once Init has run, the HTTP sink holds the event in the
        /// disk buffer until the next 5-second send or until disposal flushes it.
        /// </summary>
        public string Fatal(string title, string message, LoggerContext context, [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0)
        {
            string logId = Guid.NewGuid().ToString();
            logger
                .ForContext("Id", logId)
                .ForContext("MemberName", memberName)
                .ForContext("FilePath", filePath)
                .ForContext("LineNumber", lineNumber)
                .ForContext("Title", title)
                .ForContext("User", context.User)
                .ForContext("Database", context.Database)
                .ForContext("DataVersion", context.DataVersion)
                .ForContext("AditionalProperties", context.AditionalProperties)
                .Fatal("{LogMessage:l}", message);

            return logId;
        }
        public string Fatal(Exception ex, LoggerContext context, string title = "", string message = "", [CallerMemberName] string memberName = "", [CallerFilePath] string filePath = "", [CallerLineNumber] int lineNumber = 0)
        {
            string logId = Guid.NewGuid().ToString();
            logger
                .ForContext("Id", logId)
                .ForContext("MemberName", memberName)
                .ForContext("FilePath", filePath)
                .ForContext("LineNumber", lineNumber)
                .ForContext("Title", title)
                .ForContext("User", context.User)
                .ForContext("Database", context.Database)
                .ForContext("DataVersion", context.DataVersion)
                .ForContext("AditionalProperties", context.AditionalProperties)
                .Fatal(ex, "{LogMessage:l}", message);

            return logId;
        }
    }
}
