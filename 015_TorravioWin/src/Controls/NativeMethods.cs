using System;
using System.Windows.Forms;

namespace Torravio.Win.Controls
{
    /// <summary>
    /// Key presses the time span editors synthesize (a keypad decimal key is followed by a Right Arrow or a
    /// space). Written from its callers: a key goes to the focused control on its press; the release flag
    /// (KEYEVENTF_KEYUP, 0x0002) sends nothing more.
    /// </summary>
    internal static class NativeMethods
    {
        private const uint KEYEVENTF_KEYUP = 0x0002;

        public static void KeybdEvent(byte virtualKey, byte scanCode, uint flags, UIntPtr extraInfo)
        {
            if ((flags & KEYEVENTF_KEYUP) != 0)
                return;
            Keys key = (Keys)virtualKey;
            SendKeys.Send(key == Keys.Space ? " " : "{" + key.ToString().ToUpperInvariant() + "}");
        }
    }
}
