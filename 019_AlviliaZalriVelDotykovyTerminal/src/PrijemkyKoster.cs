/*
 * Shows the movement screen for receipts, narrowed through sethelper to receipts in which at least
 * one product movement has a product whose Typ2 code is "30" or "40".
 */
using Torravio.Framework;
using static Torravio.Framework.SupervisorCore;
using DevExpress.Data.Filtering;
using DevExpress.XtraBars.Docking2010.Views.WindowsUI;
using DevExpress.XtraEditors;
using Alvilia.Aplikace;
using Alvilia.Win;
using System.ComponentModel;
using System.Windows.Forms;
using System.Text.Json;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    public class PrijemkyKoster : Pohyby
    {
        private System.ComponentModel.IContainer components = null;

        public PrijemkyKoster()
        {
            InitializeComponent();

            // The predicate matches a receipt when any of its product movements has a product with
            // Typ2 code "30" or "40".
            this.sethelper<Prijemka>(x => x.PohybyProduktu.Any(y => y.Produkt.Typ2.Kod == "30" || y.Produkt.Typ2.Kod == "40"));
        }

        /// <summary>
        /// The component container is disposed only when it was created, and the base class then
        /// releases the rest.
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
            components = new System.ComponentModel.Container();
            AutoScaleMode = AutoScaleMode.Dpi;
        }
    }
}
