/*
 * Provides the Soubor card task and its form. The form adds Stáhnout and Nahrát toolbar buttons,
 * plus an Otevřít button only when document access is set to Lokalni, each inserted before the
 * edit button. The handlers pass the focused file to DokumentyHelper or Soubor.Nahrat.
 */
using DevExpress.Data.Filtering;
using System;
using Torravio.Framework;
using Torravio.Framework.Application;
using Sys = System;
using Collections = System.Collections.Generic;
using Linq = System.Linq;
using X = DevExpress.Xpo;
using GenericList = System.Collections.Generic.List<object>;
using Alvilia.Aplikace.Forms;
using Microsoft.Win32;

namespace Alvilia.Aplikace
{
    public class KartaSouboru : Uloha
    {

        protected override object GetFormInternal()
        {
            return new KartaSouboruForm();
        }

        public KartaSouboru()
        {
            Caption = "Soubor";
        }
    }

    public class KartaSouboruForm : FormKarta<Soubor>
    {
        public KartaSouboruForm() : base(null)
        {
        }

        public override void GenerujMenu()
        {
            base.GenerujMenu();
            // In any other access mode the open button is never created, so its handler runs only
            // in Lokalni mode.
            if (SupervisorKlasikCore.Nastaveni.TypPristupuKDokumentum == Alvilia.Aplikace.TypUlozisteEnum.Lokalni)
            {
                var otevrit = new AXMenuButton(this, "otevrit") { Caption = "Otevřít", ImageName= "Open", Enabled = true };
                otevrit.Clicked += otevrit_Clicked;
                ToolbarEditace.InsertBefore(otevrit, EditovatMenuButton);
            }
                
            var stahnout = new AXMenuButton(this, "stahnout") { Caption = "Stáhnout", ImageName= "Download", BeginGroup = true, Enabled = true };
            stahnout.Clicked += stahnout_Clicked;
            ToolbarEditace.InsertBefore(stahnout, EditovatMenuButton);
            var nahrat = new AXMenuButton(this, "nahrat") { Caption = "Nahrát", ImageName= "Up", Enabled = true };
            nahrat.Clicked += nahrat_Clicked;
            ToolbarEditace.InsertBefore(nahrat, EditovatMenuButton);
        }

        private void nahrat_Clicked(object sender, EventArgs e)
        {
            // The first argument is null here, unlike the Slozka menu, which passes only the
            // focused object.
            Soubor.Nahrat(null, this.FocusedDataObject);
        }

        private void otevrit_Clicked(object sender, EventArgs e)
        {
            // The value read from the current user's Shell Folders key becomes cDownload; a
            // missing value yields the empty-string default.
            var cDownload = Registry.GetValue(@"HKEY_CURRENT_USER\Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders", "{374DE290-123F-4565-9164-39C4925E467B}", string.Empty).ToString();
            // With no focused file the version argument is null.
            DokumentyHelper.OtevriSoubor(FocusedDataObject?.AktualniVerze, false, cDownload);
        }

        private void stahnout_Clicked(object sender, EventArgs e)
        {
            DokumentyHelper.StahniDokument(FocusedDataObject);
        }

        
    }

}
