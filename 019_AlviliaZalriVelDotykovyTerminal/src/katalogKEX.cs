/*
 * Catalog variant that calls the inherited ApplyFilerKEX once its own minimal initialization is
 * done.
 */
namespace Alvilia.ZalriVel.DotykovyTerminal
{
    public class katalogKEX : Katalog
    {
        private System.ComponentModel.IContainer components = null;

        public katalogKEX() : base()
        {
            InitializeComponent();

            // Runs after InitializeComponent, when the base catalog and this control have both
            // been set up.
            ApplyFilerKEX();
            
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
            components = new System.ComponentModel.Container();
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        }
    }


}
