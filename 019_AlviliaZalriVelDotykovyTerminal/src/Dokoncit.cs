/*
 * An empty DevExpress user control whose designer-style setup only sets its name, DPI-based
 * scaling and a starting size of 859 by 558; it adds no child controls.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    public class Dokoncit : XtraUserControl
    {
        private IContainer components;

        public Dokoncit()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Name = "Dokoncit";
            Size = new Size(859, 558);
            ResumeLayout(false);
        }
    }
}
