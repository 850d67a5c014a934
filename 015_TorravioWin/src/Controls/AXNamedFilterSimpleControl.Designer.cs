using DevExpress.XtraEditors;

namespace Torravio.Win.Controls {
    partial class AXNamedFilterSimpleControl {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            checkEdit1 = new CheckEdit();
            comboBoxEdit1 = new ComboBoxEdit();
            ((System.ComponentModel.ISupportInitialize)checkEdit1.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)comboBoxEdit1.Properties).BeginInit();
            SuspendLayout();
            // 
            // checkEdit1
            // 
            checkEdit1.AutoSizeInLayoutControl = true;
            checkEdit1.Dock = System.Windows.Forms.DockStyle.Left;
            checkEdit1.Location = new System.Drawing.Point(0, 0);
            checkEdit1.Name = "checkEdit1";
            checkEdit1.Properties.AutoWidth = true;
            checkEdit1.Properties.Caption = "název podmínky";
            checkEdit1.Size = new System.Drawing.Size(99, 19);
            checkEdit1.TabIndex = 0;
            // 
            // comboBoxEdit1
            // 
            comboBoxEdit1.Dock = System.Windows.Forms.DockStyle.Left;
            comboBoxEdit1.EditValue = "je rovno";
            comboBoxEdit1.Location = new System.Drawing.Point(99, 0);
            comboBoxEdit1.Name = "comboBoxEdit1";
            comboBoxEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            comboBoxEdit1.Properties.Items.AddRange(new object[] { "je rovno", "začína na" });
            comboBoxEdit1.Size = new System.Drawing.Size(106, 20);
            comboBoxEdit1.TabIndex = 1;
            // 
            // AXNamedFilterSimpleControl
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoSize = true;
            Controls.Add(comboBoxEdit1);
            Controls.Add(checkEdit1);
            Name = "AXNamedFilterSimpleControl";
            Size = new System.Drawing.Size(418, 21);
            ((System.ComponentModel.ISupportInitialize)checkEdit1.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)comboBoxEdit1.Properties).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private CheckEdit checkEdit1;
        private ComboBoxEdit comboBoxEdit1;
    }
}
