/*
 * Sets up a product catalogue screen whose product filter accepts nothing, with the on-screen
 * keyboard and the search box turned off.
 */
using Torravio.Framework;
using static Torravio.Framework.SupervisorCore;
using DevExpress.Data.Filtering;
using DevExpress.XtraBars.Docking2010.Views.WindowsUI;
using Alvilia.Aplikace;
using Alvilia.Win;
using System.ComponentModel;
using System.Windows.Forms;


namespace Alvilia.ZalriVel.DotykovyTerminal
{
    public class ProduktyKategorie : Katalog
    {
        private IContainer components = null;

        /// <summary>
        /// The expression returns false for every product, so this filter never matches a product.
        /// </summary>
        public override System.Linq.Expressions.Expression<Func<Produkt, bool>> Filtr { get => x => false; }
        public override bool ZobrazovatKlavesnici => false;

        public ProduktyKategorie()
        {
            InitializeComponent();
            // Turns off the catalogue's search box; the keyboard is already suppressed by
            // ZobrazovatKlavesnici.
            Hledacek = false;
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
            AutoScaleMode = AutoScaleMode.Dpi;
        }
    }
}
