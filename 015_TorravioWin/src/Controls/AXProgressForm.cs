/*
 * A DevExpress wait form that shows a progress panel with a caption and a description, widens
 * itself to fit that text and centers itself over its owner form. The constructor remembers the
 * designer's client height, picks fonts relative to Supervisor.DefaultFont depending on whether
 * touch UI mode is on, and then sizes the form. SetCaption and SetDescription pass the text to the
 * base form and to the panel, then call UpdateSize, which measures both strings, sets ClientSize
 * and recenters. OnShown recenters once more after the form becomes visible.
 */
using DevExpress.Utils;
using DevExpress.Utils.Animation;
using DevExpress.XtraEditors;
using DevExpress.XtraWaitForm;
using Torravio.Framework;
using System;

using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.LookAndFeel;

namespace Torravio.Win.Controls
{
    public class AXProgressForm : WaitForm
    {
        private IContainer components;
        private ProgressPanel progressPanel1;
        /// <summary>
        /// Client height taken right after InitializeComponent and before any resize. Touch mode
        /// derives its height from this value, so calling UpdateSize repeatedly does not keep
        /// adding to the height.
        /// </summary>
        private int baseClientHeight;

        public AXProgressForm()
        {
            InitializeComponent();
            baseClientHeight = ClientSize.Height;

            this.StartPosition = FormStartPosition.CenterParent;

            // In touch mode the caption is 4 points larger and the description 2 points smaller
            // than the default font. Otherwise the offsets are +1 and -1.
            if (WindowsFormsSettings.TouchUIMode == TouchUIMode.True)
            {
                progressPanel1.AppearanceCaption.Font = new Font(Supervisor.DefaultFont.FontFamily, Supervisor.DefaultFont.Size+4);
                progressPanel1.AppearanceDescription.Font = new System.Drawing.Font(Supervisor.DefaultFont.FontFamily,Supervisor.DefaultFont.Size - 2);
            }
            else
            {
                progressPanel1.AppearanceCaption.Font = new Font(Supervisor.DefaultFont.FontFamily, Supervisor.DefaultFont.Size + 1);
                progressPanel1.AppearanceDescription.Font = new System.Drawing.Font(Supervisor.DefaultFont.FontFamily, Supervisor.DefaultFont.Size - 1);
            }
            UpdateSize();
        }
     
     public override void SetCaption(string caption)
     {
         base.SetCaption(caption);
            progressPanel1.Caption = caption;
            UpdateSize();
        }

        /// <summary>
        /// Width is the wider of the two measured strings, rounded down plus 1, added to the panel
        /// image width and fixed side space. For example, a caption measuring 150.4 and a
        /// description measuring 90 give maxw 151, so the non-touch width is 10 + 20 +
        /// ImageSize.Width + 151.
        /// </summary>
        public void UpdateSize()
        {
            if (DevExpress.XtraEditors.WindowsFormsSettings.TouchUIMode == DevExpress.LookAndFeel.TouchUIMode.True)
            {
                // Touch mode also thickens the line animation from the designer's 6 to 10.
                progressPanel1.LineAnimationElementHeight = 10;
                var g = CreateGraphics();
                var sizeTitle=g.MeasureString(progressPanel1.Caption, progressPanel1.AppearanceCaption.Font);
                var sizeMsg= g.MeasureString(progressPanel1.Description, progressPanel1.AppearanceDescription.Font);
                var maxw = (int)Math.Max(sizeTitle.Width, sizeMsg.Width) + 1;
                // Touch mode adds 40 px of side space instead of 20 and makes the window 50 px
                // taller than its initial height.
                ClientSize = new System.Drawing.Size(10 + 40 + progressPanel1.ImageSize.Width + maxw, baseClientHeight + 50);
            }
            else
            {
                var g = CreateGraphics();
                var sizeTitle = g.MeasureString(progressPanel1.Caption, progressPanel1.AppearanceCaption.Font);
                var sizeMsg = g.MeasureString(progressPanel1.Description, progressPanel1.AppearanceDescription.Font);
                var maxw = (int)Math.Max(sizeTitle.Width, sizeMsg.Width) + 1;
                // Outside touch mode only the width changes and the current height is kept.
                ClientSize = new System.Drawing.Size(10 + 20 + progressPanel1.ImageSize.Width + maxw, ClientSize.Height);
            }
            
           
            // Resizing moves the right and bottom edges, so the form is recentered after every
            // size change.
            CenterToOwner();



        }
        public override void SetDescription(string description)
        {
            base.SetDescription(description);
            progressPanel1.Description = description;
            UpdateSize();
        }
      
        /// <summary>
        /// Only forwards to the base implementation.
        /// </summary>
        public override void ProcessCommand(Enum cmd, object arg)
        {
            base.ProcessCommand(cmd, arg);
        }


        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
                CenterToOwner();
        }

        private void CenterToOwner()
        {
            // Without an owner, or with a minimized owner, the current location is kept.
            if (Owner == null || Owner.WindowState == FormWindowState.Minimized)
                return;

            var ownerBounds = Owner.Bounds;

            // center
            var x = ownerBounds.Left + Math.Max(0, (ownerBounds.Width - this.Width) / 2);
            // Math.Max(0, …) keeps a form larger than its owner aligned to the owner's top-left
            // corner instead of starting outside it. For example, an owner at (100, 50) sized
            // 800x600 and a form of 300x100 give (350, 300).
            var y = ownerBounds.Top + Math.Max(0, (ownerBounds.Height - this.Height) / 2);

            Location = new System.Drawing.Point(x, y);
        }

        private void progressPanel1_Click(object sender, EventArgs e)
        {

        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer setup. The fonts set here are replaced by the constructor. The form is
        /// AutoSize, 80% opaque, double-buffered and shown above all windows.
        /// </summary>
        private void InitializeComponent()
        {
            this.progressPanel1 = new DevExpress.XtraWaitForm.ProgressPanel();
            this.SuspendLayout();
            // 
            // progressPanel1
            // 
            this.progressPanel1.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.progressPanel1.Appearance.Options.UseBackColor = true;
            this.progressPanel1.AppearanceCaption.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.progressPanel1.AppearanceCaption.Options.UseFont = true;
            this.progressPanel1.AppearanceCaption.Options.UseTextOptions = true;
            this.progressPanel1.AppearanceCaption.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.progressPanel1.AppearanceDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.progressPanel1.AppearanceDescription.Options.UseFont = true;
            this.progressPanel1.AppearanceDescription.Options.UseTextOptions = true;
            this.progressPanel1.AppearanceDescription.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.progressPanel1.BarAnimationElementThickness = 2;
            this.progressPanel1.Caption = "pracuji ...";
            this.progressPanel1.ContentAlignment = System.Drawing.ContentAlignment.MiddleCenter;
            this.progressPanel1.Description = "";
            this.progressPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.progressPanel1.LineAnimationElementHeight = 6;
            this.progressPanel1.Location = new System.Drawing.Point(5, 5);
            this.progressPanel1.Name = "progressPanel1";
            this.progressPanel1.Padding = new System.Windows.Forms.Padding(10, 0, 0, 0);
            this.progressPanel1.Size = new System.Drawing.Size(212, 64);
            this.progressPanel1.TabIndex = 2;
            this.progressPanel1.Text = "progressPanel1";
            this.progressPanel1.WaitAnimationType = DevExpress.Utils.Animation.WaitingAnimatorType.Line;
            this.progressPanel1.Click += new System.EventHandler(this.progressPanel1_Click);
            // 
            // AXProgressForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(222, 74);
            this.Controls.Add(this.progressPanel1);
            this.DoubleBuffered = true;
            this.Name = "AXProgressForm";
            this.Opacity = 0.8D;
            this.Padding = new System.Windows.Forms.Padding(5);
            this.ShowOnTopMode = DevExpress.XtraWaitForm.ShowFormOnTopMode.AboveAll;
            this.Text = "Form1";
            this.ResumeLayout(false);
        }

    }
}
