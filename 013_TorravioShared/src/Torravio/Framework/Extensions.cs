/*
 * Adds logging helpers that wrap each entry in a scope carrying Title, Database, DataVersion and
 * User, taken from an optional user context. Missing parts of the context give null scope values.
 * The context overloads forward context.Logger together with the context itself.
 */
using System;
using System.Collections.Generic;
using Torravio.Shared.Model;
using Microsoft.Extensions.Logging;

namespace Torravio.Framework
{
    public static class Extensions
    {
        public static void LogError(this ILogger logger, Exception ex, IAxUserContextHolder? context = null)
        {
            var scope = new Dictionary<string, object?>
            {
                { "Title", "Error" },
                { "Database", context?.DatabaseContext?.Database },
                { "DataVersion", context?.DatabaseContext?.Version.ToString() },
                { "User", context?.UserContext?.User?.Name }
            };

            using (logger.BeginScope(scope))
            {
                logger.LogError(ex, ex.Message);
            }
        }
        public static void LogError(this IAxUserContextHolder context, Exception ex)
        {
            LogError(context.Logger, ex, context);
        }

        //logger extension
        public static void LogInfo(this ILogger? logger, string message, LogLevel level = LogLevel.Information, string? title = null, IAxUserContextHolder? context = null)
        {
            // A null logger makes the call do nothing, so callers may pass context.Logger without
            // checking it.
            if (logger == null)
                return;

            var scope = new Dictionary<string, object?>
            {
                { "Title", title },
                { "Database", context?.DatabaseContext?.Database },
                { "DataVersion", context?.DatabaseContext?.Version.ToString() },
                { "User", context?.UserContext?.User?.Name }
            };

            using (logger.BeginScope(scope))
            {
                logger.Log(level, message);
            }
        }
        /// <summary>
        /// Takes title before level, the reverse of the ILogger overload, so positional arguments
        /// must be swapped when switching between the two.
        /// </summary>
        public static void LogInfo(this IAxUserContextHolder context, string message, string? title = null, LogLevel level = LogLevel.Information)
        {
            LogInfo(context.Logger, message, level, title, context);
        }
    }
}
