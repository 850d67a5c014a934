/*
 * Adapts Microsoft.Extensions.Logging calls onto AXLogger. MSLogger.Log formats the message, then
 * reads the provider's scopes: Title, User, Database and DataVersion fill LoggerContext, and every
 * other scope key becomes an additional property. Scope state lives in the provider's scope
 * provider, so MSLogger instances that share one provider see the same scopes within an async
 * flow.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Torravio.Logger
{
    public class MSLoggerProvider : ILoggerProvider
    {
        private readonly ConcurrentDictionary<string, MSLogger> _loggers = new();
        public IExternalScopeProvider _scopeProvider { get; private set; } = new LoggerExternalScopeProvider();
        public Microsoft.Extensions.Logging.ILogger CreateLogger(string categoryName)
        {
            return null;
        }

        public void Dispose()
        {
            _loggers.Clear();
        }
        /// <summary>
        /// Scopes are visited outermost first, and the return only ends the loop for the current
        /// scope. A key present in several scopes therefore yields the innermost value. Values come
        /// back as strings, and a null value stays null.
        /// </summary>
        public string GetScopeValue(string key)
        {
            if (_scopeProvider == null)
                return null;

            string value = null;

            _scopeProvider.ForEachScope<object>((scope, state) =>
            {
                if (scope is IEnumerable<KeyValuePair<string, object>> kvps)
                {
                    foreach (var kvp in kvps)
                    {
                        if (kvp.Key == key)
                        {
                            value = kvp.Value?.ToString();
                            return;
                        }
                    }
                }
            }, null);

            return value;
        }
        /// <summary>
        /// Only scope states that enumerate string/object pairs count, such as a
        /// Dictionary&lt;string, object&gt; or a message-template scope; a plain string scope is
        /// skipped. Inner scopes overwrite keys from outer ones.
        /// </summary>
        public Dictionary<string, object> GetScopeValues()
        {
            if (_scopeProvider == null)
                return null;

            var values = new Dictionary<string, object>();

            _scopeProvider.ForEachScope<object>((scope, state) =>
            {
                if (scope is IEnumerable<KeyValuePair<string, object>> kvps)
                {
                    foreach (var kvp in kvps)
                    {
                        values[kvp.Key] = kvp.Value;
                    }
                }
            }, null);

            return values;
        }
    }
    public class MSLogger : Microsoft.Extensions.Logging.ILogger, IDisposable
    {
        private readonly string _name;
        private readonly MSLoggerProvider _provider;
        public readonly AXLogger _logger;

        /// <summary>
        /// Builds its own AXLogger and runs Init on it, so this logger owns a Serilog pipeline that
        /// its Dispose releases.
        /// </summary>
        public MSLogger(string name, MSLoggerProvider provider, string applicationName, string applicationVersion, string build, string platform, string framework, string deviceName, string systemUser)
            : this(name, provider, new AXLogger())
        {
            _logger.Init(applicationName, applicationVersion, build, platform, framework, deviceName, systemUser);
        }

        public MSLogger(string name, MSLoggerProvider provider, AXLogger logger)
        {
            _name = name ?? throw new ArgumentNullException(nameof(name));
            _provider = provider ?? throw new ArgumentNullException(nameof(provider));
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// An injected AXLogger that never ran Init is not disposed here, only made silent.
        /// </summary>
        public void Dispose()
        {
            _logger.Dispose();
        }
        public IDisposable BeginScope<TState>(TState state)
            => _provider._scopeProvider?.Push(state) ?? null;
        public bool IsEnabled(LogLevel logLevel)
            => logLevel != LogLevel.None;

        public void Log<TState>(
            LogLevel logLevel,
            EventId eventId,
            TState state,
            Exception exception,
            Func<TState, Exception, string> formatter)
        {
            if (!IsEnabled(logLevel))
                return;

            if (formatter == null)
                throw new ArgumentNullException(nameof(formatter));

            var message = formatter(state, exception);

            // Title comes from a scope, else from the event id's name, else from this logger's
            // name. With no scopes and a default EventId, a logger named Orders logs with the
            // title Orders.
            var dict = _provider.GetScopeValues();
            var title = _provider.GetScopeValue("Title") ?? (eventId.Name ?? _name);
            var user = _provider.GetScopeValue("User");
            var database = _provider.GetScopeValue("Database");
            var dataVersion = _provider.GetScopeValue("DataVersion");

            // The four keys are removed so they appear only as context fields and not again among
            // the additional properties. A message-template scope's "{OriginalFormat}" entry is
            // not removed and is passed on.
            dict.Remove("DataVersion");
            dict.Remove("Title");
            dict.Remove("User");
            dict.Remove("Database");

            // None never gets here; the discard arm sends any other value to Error.
            var axLevel = logLevel switch
            {
                Microsoft.Extensions.Logging.LogLevel.Trace => Serilog.Events.LogEventLevel.Verbose,
                Microsoft.Extensions.Logging.LogLevel.Debug => Serilog.Events.LogEventLevel.Debug,
                Microsoft.Extensions.Logging.LogLevel.Information => Serilog.Events.LogEventLevel.Information,
                Microsoft.Extensions.Logging.LogLevel.Warning => Serilog.Events.LogEventLevel.Warning,
                Microsoft.Extensions.Logging.LogLevel.Error => Serilog.Events.LogEventLevel.Error,
                Microsoft.Extensions.Logging.LogLevel.Critical => Serilog.Events.LogEventLevel.Fatal,
                _ => Serilog.Events.LogEventLevel.Error
            };
            
            // An empty formatted message falls back to the exception's message, then to the title.
            _logger.Write(axLevel, title, !string.IsNullOrEmpty(message) ? message : exception?.Message ?? title, new LoggerContext(user, database, dataVersion, dict), exception);
        }
    }
}
