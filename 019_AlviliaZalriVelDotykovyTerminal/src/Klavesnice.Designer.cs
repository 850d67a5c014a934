using DevExpress.XtraLayout;
using System.Drawing;
using System.Windows.Forms;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    partial class Klavesnice
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            keyboardlayout = new LayoutControlGroup();
            ((System.ComponentModel.ISupportInitialize)layoutControl1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)keyboardlayout).BeginInit();
            SuspendLayout();
            // 
            // layoutControl1
            // 
            layoutControl1.Dock = DockStyle.Fill;
            layoutControl1.Location = new System.Drawing.Point(0, 0);
            layoutControl1.Name = "layoutControl1";
            layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new Rectangle(1184, 168, 450, 400);
            layoutControl1.Root = keyboardlayout;
            layoutControl1.Size = new System.Drawing.Size(1760, 515);
            layoutControl1.TabIndex = 0;
            layoutControl1.Text = "``";
            // 
            // keyboardlayout
            // 
            keyboardlayout.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            keyboardlayout.GroupBordersVisible = false;
            keyboardlayout.LayoutMode = DevExpress.XtraLayout.Utils.LayoutMode.Table;
            keyboardlayout.Location = new System.Drawing.Point(0, 0);
            keyboardlayout.Name = "Root";
            keyboardlayout.Padding = new DevExpress.XtraLayout.Utils.Padding(0, 0, 0, 0);
            keyboardlayout.Size = new System.Drawing.Size(1760, 515);

            keyboardlayout.TextVisible = false;
            // 
            // Klavesnice
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            Controls.Add(layoutControl1);
            Name = "Klavesnice";
            Size = new System.Drawing.Size(1760, 515);
            ((System.ComponentModel.ISupportInitialize)layoutControl1).EndInit();
            ((System.ComponentModel.ISupportInitialize)keyboardlayout).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private LayoutControl layoutControl1;
        private LayoutControlGroup keyboardlayout;
    }
}
