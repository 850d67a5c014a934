/*
 * Bank document book that adds one action to the inherited menu. The action opens the bank
 * turnover import dialog modally and disposes it once it closes, reading nothing back from it.
 */
using System;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraTab;
using DevExpress.XtraGrid.Columns;
using DevExpress.Utils;
using Alvilia.Aplikace.Core;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class FormKnihaBankovnichDokladu : FormKniha<BankovniDoklad>
    {

        private AXMenuButton TlacitkoImport;

        public FormKnihaBankovnichDokladu(AXFormTask task = null) : base(task) { }

        public override void GenerujMenu()
        {
            base.GenerujMenu();
            // Added after the base menu is built, so the button is appended to it; the image is
            // set to scale and the button is enabled explicitly.
            TlacitkoImport = PridejTlacitkoAkce("Načíst obraty účtu", ImportObratu_Clicked, "MoveDown");
            TlacitkoImport.ImageVisibility = Torravio.Framework.Application.AXControl.AXImageVisibilityEnum.Scaleable;
            TlacitkoImport.Enabled = true;
        }

        void ImportObratu_Clicked(object sender, EventArgs e)
        {
            using (DialogImportBankovnichObratu dialog = new DialogImportBankovnichObratu(null))
            {
                dialog.ShowDialog();
            }
        }

    }
}
