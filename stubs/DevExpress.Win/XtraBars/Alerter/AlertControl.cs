// Stand-in for DevExpress.XtraBars.Alerter (DevExpress isn't served): an alert shows as a small form at
// the corner of the screen that closes by itself.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars.Alerter
{
    public class AlertControl : Component
    {
        public AlertControl() { }

        public AlertControl(IContainer container) => container?.Add(this);

        public int AutoFormDelay { get; set; } = 5000;

        public void Show(Form owner, string caption, string text) => Show(owner, caption, text, "", null, null);

        /// <summary>
        /// The hot-tracked text and the tag are dropped, while DevExpress shows the text as a
        /// clickable link in the alert window.
        /// </summary>
        public void Show(Form owner, string caption, string text, string hotTrackedText, Image image, object tag)
        {
            var form = new Form
            {
                Text = caption, FormBorderStyle = FormBorderStyle.FixedToolWindow, ShowInTaskbar = false, TopMost = true,
                StartPosition = FormStartPosition.Manual, Size = new Size(320, 120)
            };
            form.Controls.Add(new Label { Text = text, Dock = DockStyle.Fill, Padding = new Padding(8), Image = image, ImageAlign = ContentAlignment.MiddleLeft });
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            form.Location = new Point(area.Right - form.Width - 8, area.Bottom - form.Height - 8);
            var timer = new Timer { Interval = AutoFormDelay };
            timer.Tick += (s, e) => { timer.Dispose(); form.Close(); };
            form.Show(owner);
            timer.Start();
        }
    }
}
