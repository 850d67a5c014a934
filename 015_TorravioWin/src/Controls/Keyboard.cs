using System;
using System.Windows.Forms;

namespace Torravio.Win.Controls
{
    /// <summary>
    /// The keys pressed anywhere in the program's windows, whichever control has the focus: editors and
    /// lists show links while the left Control key is down, and layouts move between fields on the arrow
    /// keys. It listens to the messages of the program's message loop. Written from its callers.
    /// </summary>
    public static class Keyboard
    {
        public delegate void KeyPressedEventHandler(Keys key);

        /// <summary>Window messages of the mouse the editors watch for.</summary>
        public enum MouseMessages
        {
            WM_MOUSEMOVE = 0x0200,
            WM_LBUTTONDOWN = 0x0201,
            WM_LBUTTONUP = 0x0202,
            WM_RBUTTONDOWN = 0x0204,
            WM_RBUTTONUP = 0x0205,
            WM_MOUSEWHEEL = 0x020A,
        }

        const int WM_KEYDOWN = 0x0100;
        const int WM_KEYUP = 0x0101;
        const int WM_SYSKEYDOWN = 0x0104;
        const int WM_SYSKEYUP = 0x0105;

        static Keyboard()
        {
            Application.AddMessageFilter(new KeyMessageFilter());
        }

        public static event KeyPressedEventHandler KeyDown;

        public static event KeyPressedEventHandler KeyUp;

        /// <summary>The last key pressed; it keeps its value until another key is pressed.</summary>
        public static Keys LastPressedKey { get; private set; }

        /// <summary>
        /// The key of a key message, telling left from right for Control, Shift and Alt (the right
        /// Control and Alt keys are extended keys, the right Shift key has its own scan code).
        /// </summary>
        static Keys KeyOf(Message m)
        {
            var key = (Keys)(m.WParam.ToInt64() & 0xFFFF);
            long lParam = m.LParam.ToInt64();
            bool extended = (lParam & 0x01000000) != 0;
            switch (key)
            {
                // Windows marks the right Control key extended (scan code 0x1D); Mono's X11 driver puts the X key code
                // there and sets the flag while any Control key is down, so there Control counts as the left one.
                case Keys.ControlKey: return extended && ((lParam >> 16) & 0xFF) == 0x1D ? Keys.RControlKey : Keys.LControlKey;
                case Keys.Menu: return extended ? Keys.RMenu : Keys.LMenu;
                case Keys.ShiftKey: return ((lParam >> 16) & 0xFF) == 0x36 ? Keys.RShiftKey : Keys.LShiftKey;
                default: return key;
            }
        }

        class KeyMessageFilter : IMessageFilter
        {
            public bool PreFilterMessage(ref Message m)
            {
                if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN)
                {
                    var key = KeyOf(m);
                    LastPressedKey = key;
                    KeyDown?.Invoke(key);
                }
                else if (m.Msg == WM_KEYUP || m.Msg == WM_SYSKEYUP)
                {
                    KeyUp?.Invoke(KeyOf(m));
                }
                // The message goes on to its control.
                return false;
            }
        }
    }
}
