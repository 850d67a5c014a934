/*
 * Collects a task's protocol as lines of text and records whether it succeeded; lines are kept in
 * the order they are appended.
 */
using System.Collections.Generic;
using System.Text;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Tato trida obsahuje pomocne metody pro prace s protokolem
    /// </summary>
    public class AXTaskResult
    {
        private StringBuilder _sb = new StringBuilder();

        public void AppendLineToProtocol(string line)
        {
            _sb.AppendLine(line);
        }

        public void AppendLinesToProtocol(List<string> lines)
        {
            // A null list throws, while a null entry still adds an empty line.
            lines.ForEach(x => _sb.AppendLine(x));
        }

        /// <summary>
        /// Builds a new string on each read, so appending "a" then "b" returns "a", newline, "b",
        /// newline.
        /// </summary>
        public string Protocol { get { return _sb.ToString(); } }
        public bool IsSuccess { get; set; }
    }
}
