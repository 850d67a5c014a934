/*
 * Hosts a DevExpress spreadsheet that fills the whole control. Cell edits are committed only when
 * the value changed. Import does not throw on an invalid document, and plain-text export separates
 * values with commas. The control also keeps a data component reference that callers can set and
 * read.
 */
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraSpreadsheet;
using DevExpress.XtraSpreadsheet.Import;
using Torravio.Framework.Application;

namespace Torravio.Win.Controls
{
    /// <summary>
    /// Kontrola pro zobrazení tabulek.
    /// </summary>
    public class AXSpredSheet : XtraUserControl
    {
        private IContainer components = null;
        private SpreadsheetControl spreadsheetControl1;

        public AXSpredSheet()
        {
            InitializeComponent();
        }
        AXDataComponent _AXComponent = null;
        /// <summary>
        /// Nastavuje AXDataComponent, se kterým je personální formulář propojen.
        /// </summary>
        public AXDataComponent AXComponent
        {
            get { return _AXComponent; }
            set
            {
                _AXComponent = value;
            }
        }

        /// <summary>
        /// The designer container is released only on an explicit dispose, not during finalization.
        /// </summary>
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
            this.spreadsheetControl1 = new SpreadsheetControl();
            this.SuspendLayout();
            // 
            // spreadsheetControl1
            // 
            this.spreadsheetControl1.AllowDrop = true;
            this.spreadsheetControl1.Dock = DockStyle.Fill;
            this.spreadsheetControl1.Location = new Point(0, 0);
            this.spreadsheetControl1.Name = "spreadsheetControl1";
            this.spreadsheetControl1.Options.Behavior.CellEditor.CommitMode = CellEditorCommitMode.ChangedOnly;
            this.spreadsheetControl1.Options.Export.Csv.Culture = new CultureInfo("");
            this.spreadsheetControl1.Options.Export.Txt.Culture = new CultureInfo("");
            this.spreadsheetControl1.Options.Export.Txt.ValueSeparator = ',';
            this.spreadsheetControl1.Options.Import.Csv.Culture = new CultureInfo("");
            this.spreadsheetControl1.Options.Import.ThrowExceptionOnInvalidDocument = false;
            this.spreadsheetControl1.Options.Import.Txt.Culture = new CultureInfo("");
            this.spreadsheetControl1.Size = new Size(833, 751);
            this.spreadsheetControl1.TabIndex = 0;
            this.spreadsheetControl1.Text = "spreadsheetControl1";
            // 
            // AXSpredSheet
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.spreadsheetControl1);
            this.Name = "AXSpredSheet";
            this.Size = new Size(833, 751);
            this.ResumeLayout(false);
        }
    }
}
