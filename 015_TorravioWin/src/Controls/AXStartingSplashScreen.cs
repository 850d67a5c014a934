/*
 * Splash form showing one progress panel that fills the window. The form sizes itself to its
 * content and is drawn with double buffering.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraSplashScreen;
using DevExpress.XtraWaitForm;

namespace Torravio.Win.Controls
{
    public class AXStartingSplashScreen : SplashScreen
    {
        private IContainer components = null;
        private ProgressPanel progressPanel1;

        public AXStartingSplashScreen()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Commands are passed unchanged to the base splash screen, with no handling of its own.
        /// </summary>
        public override void ProcessCommand(Enum cmd, object arg)
        {
            base.ProcessCommand(cmd, arg);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.progressPanel1 = new ProgressPanel();
            this.SuspendLayout();
            // 
            // progressPanel1
            // 
            this.progressPanel1.Appearance.BackColor = Color.Transparent;
            this.progressPanel1.Appearance.Options.UseBackColor = true;
            this.progressPanel1.AppearanceCaption.Font = new Font("Microsoft Sans Serif", 12F);
            this.progressPanel1.AppearanceCaption.Options.UseFont = true;
            this.progressPanel1.AppearanceDescription.Font = new Font("Microsoft Sans Serif", 8.25F);
            this.progressPanel1.AppearanceDescription.Options.UseFont = true;
            this.progressPanel1.Dock = DockStyle.Fill;
            this.progressPanel1.Location = new Point(0, 0);
            this.progressPanel1.Name = "progressPanel1";
            this.progressPanel1.Padding = new Padding(20);
            this.progressPanel1.Size = new Size(323, 124);
            this.progressPanel1.TabIndex = 0;
            this.progressPanel1.Text = "progressPanel1";
            // 
            // AXStartingSplashScreen
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.ClientSize = new Size(323, 124);
            this.Controls.Add(this.progressPanel1);
            this.DoubleBuffered = true;
            this.Name = "AXStartingSplashScreen";
            this.Text = "Form1";
            this.ResumeLayout(false);
        }

    }
}
