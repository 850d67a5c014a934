/*
 * Describes one progress update: whether to show, advance or hide the display, plus its text and
 * counters.
 */
using System;

namespace Torravio.Framework
{
    public class AXProgressEventArgs : EventArgs
    {
        public enum AXProgressTypeEnum
        {
            Show,
            Progress,
            Hide,
        }
        public string Caption;
        public string Description;
        public int Progress;
        public int MaxProgress;
        public AXProgressTypeEnum ActionType;
    }
}
