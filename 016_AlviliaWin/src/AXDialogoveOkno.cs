/*
 * A base dialog form with no maximize or minimize box, DPI scaling and 16/32 pixel default glyph
 * sizes set by the designer code. When it loads centred on screen without an owner,
 * SupervisorKlasikWin repositions it before the base load runs. FromControl is a plain
 * auto-property for callers.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using System.Drawing;
using System.Windows.Forms;

namespace Alvilia.Win
{
    /// <summary>
    /// Klasické Aplexové dialogové okno
    /// </summary>
    public class AXDialogoveOkno : XtraForm
    {
        private System.ComponentModel.IContainer components;
        private BarAndDockingController barAndDockingController1;
        /// <summary>
        /// Konstruktor
        /// </summary>
        public AXDialogoveOkno()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Okno z kterého bylo okno otevřeno
        /// </summary>
        public Control FromControl
        {
            get;
            set;
        }
        /// <summary>
        /// <see cref="Form.OnLoad(System.EventArgs)"/>
        /// </summary>
        protected override void OnLoad(System.EventArgs e)
        {
            // Dialogs with an Owner, or with any other start position, keep standard WinForms
            // placement.
            if (this.StartPosition == FormStartPosition.CenterScreen && Owner == null)
                SupervisorKlasikWin.CenterOnOwnerScreen(this, null); //aby se okno nacházelo na monitoru kde jsou i ostatní okna aplikace
            // The base load runs after repositioning, so Load handlers see the final position.
            base.OnLoad(e);
        }


        #region Component Designer generated code
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AXDialogoveOkno));
            this.barAndDockingController1 = new DevExpress.XtraBars.BarAndDockingController(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).BeginInit();
            this.SuspendLayout();
            // 
            // barAndDockingController1
            // 
            this.barAndDockingController1.PropertiesBar.DefaultGlyphSize = new System.Drawing.Size(16, 16);
            this.barAndDockingController1.PropertiesBar.DefaultLargeGlyphSize = new System.Drawing.Size(32, 32);
            // 
            // AXDialogoveOkno
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(483, 401);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AXDialogoveOkno1";
            this.Text = "Dialog";
            ((System.ComponentModel.ISupportInitialize)(this.barAndDockingController1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
