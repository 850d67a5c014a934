/*
 * Appends timestamped, tab-separated diagnostic lines about AXView instances to one UTF-8 log file
 * per process run in the temp folder. The static constructor fixes the path and writes a header
 * line; Write and WriteOnce then append under a shared lock, and any IO failure is swallowed.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;

namespace Torravio.Framework
{
    public static class AXViewDiagnostics
    {
        private static readonly object FileLock = new object();
        private static readonly ConcurrentDictionary<string, byte> WrittenEvents = new ConcurrentDictionary<string, byte>();
        /// <summary>
        /// Captured once at type initialization, so every line of a run lands in the same file
        /// name.
        /// </summary>
        private static readonly string StartedAt = DateTime.Now.ToString("yyyyMMdd-HHmmss");

        static AXViewDiagnostics()
        {
            try
            {
                var process = System.Diagnostics.Process.GetCurrentProcess();
                LogFilePath = Path.Combine(Path.GetTempPath(), $"Torravio-AXView-{process.Id}-{StartedAt}.log");
                File.WriteAllText(LogFilePath, $"AXView diagnostics started {DateTime.Now:O}; process={process.ProcessName}; pid={process.Id}{Environment.NewLine}", Encoding.UTF8);
            }
            catch (Exception)
            {
                // Diagnostics cannot disable the application runtime.
            }
        }

        public static string LogFilePath { get; }

        public static void Write(AXView view, string eventName, string details = null)
        {
            // The identity hash code, printed as eight hex digits, tells views apart even when
            // their class overrides GetHashCode.
            var viewId = view == null ? "-" : RuntimeHelpers.GetHashCode(view).ToString("X8");
            var viewType = view?.ObjectClassInfo?.ClassType?.FullName ?? "-";
            var line = $"{DateTime.Now:O}\tT{Environment.CurrentManagedThreadId}\tV{viewId}\t{eventName}\tType={viewType}; {details}";
            // LogFilePath stays null if the static constructor failed, and logging then does
            // nothing.
            if (string.IsNullOrEmpty(LogFilePath)) return;
            try
            {
                lock (FileLock)
                    File.AppendAllText(LogFilePath, line + Environment.NewLine, Encoding.UTF8);
            }
            catch (Exception)
            {
                // Diagnostics cannot disable the application runtime.
            }
        }

        public static void WriteOnce(AXView view, string eventName, string eventKey, string details = null)
        {
            var viewId = view == null ? "-" : RuntimeHelpers.GetHashCode(view).ToString("X8");
            // Only the first call for a given view, event name and key adds to the set and logs;
            // later duplicates return early.
            if (!WrittenEvents.TryAdd($"{viewId}:{eventName}:{eventKey}", 0))
                return;

            Write(view, eventName, details);
        }
    }
}
