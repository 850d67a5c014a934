// Stand-in for DevExpress.XtraWaitForm (DevExpress isn't served): ProgressPanel is a panel with a caption,
// a description and a marquee bar; WaitForm is a small form holding what the code puts on it.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraWaitForm
{
    public enum ShowFormOnTopMode { Default, ObsoleteAboveParent, AboveAll, AboveParent }

    public class ProgressPanel : Panel
    {
        private readonly Label caption = new Label { Dock = DockStyle.Top, Height = 22, TextAlign = ContentAlignment.MiddleLeft };
        private readonly Label description = new Label { Dock = DockStyle.Top, Height = 18, TextAlign = ContentAlignment.MiddleLeft };
        private readonly ProgressBar bar = new ProgressBar { Dock = DockStyle.Top, Height = 8, Style = ProgressBarStyle.Marquee };

        public ProgressPanel()
        {
            Controls.Add(bar);
            Controls.Add(description);
            Controls.Add(caption);
            Caption = "Loading";
            // Only the Font of AppearanceCaption and AppearanceDescription reaches the labels, and
            // Appearance is not read at all; DevExpress also paints the colours these appearances
            // hold.
            AppearanceCaption.Changed += (s, e) => { if (AppearanceCaption.Font != null) caption.Font = AppearanceCaption.Font; };
            AppearanceDescription.Changed += (s, e) => { if (AppearanceDescription.Font != null) description.Font = AppearanceDescription.Font; };
        }

        public string Caption { get => caption.Text; set => caption.Text = value; }

        public string Description { get => description.Text; set => description.Text = value; }

        public bool ShowCaption { get => caption.Visible; set => caption.Visible = value; }

        public bool ShowDescription { get => description.Visible; set => description.Visible = value; }

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public AppearanceObject AppearanceCaption { get; } = new AppearanceObject();

        public AppearanceObject AppearanceDescription { get; } = new AppearanceObject();

        /// <summary>
        /// AutoWidth, the animation sizes, ContentAlignment, BorderStyle and WaitAnimationType are
        /// only stored here, and the bar is always a marquee, whereas DevExpress sizes, aligns and
        /// animates the panel by them.
        /// </summary>
        public bool AutoWidth { get; set; }

        public int BarAnimationElementThickness { get; set; }

        public int LineAnimationElementHeight { get; set; }

        public ContentAlignment ContentAlignment { get; set; }

        public Size ImageSize => new Size(0, 0);

        public new BorderStyles BorderStyle { get; set; }

        public Utils.Animation.WaitingAnimatorType WaitAnimationType { get; set; }
    }

    public class WaitForm : XtraForm
    {
        public WaitForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
        }

        public ShowFormOnTopMode ShowOnTopMode { get; set; }

        public virtual void SetCaption(string caption) { }

        public virtual void SetDescription(string description) { }

        public virtual void ProcessCommand(Enum cmd, object arg) { }
    }
}
