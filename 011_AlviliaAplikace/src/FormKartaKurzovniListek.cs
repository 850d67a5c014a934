/*
 * A card for one KurzovniListek record with an action button captioned "Načíst z ČNB". GenerujMenu
 * adds the button, and PriAktualizaciMenu then limits it to the create and edit states. The click
 * handler removes currency rows that have no Mena, builds an index of currencies keyed by Kod, and
 * awaits BLKurzy.NactiKurzCNB with the sheet's DatumOd.
 */
using System;
using Torravio.Framework;
using Torravio.Framework.Application;
using System.Dynamic;
using System.Linq;
using System.Net.Http;
using System.Net.Mail;
using System.Net.Mime;
using System.Runtime.CompilerServices;

using DevExpress.Spreadsheet;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using Alvilia.Aplikace.Forms;
using MimeKit;

namespace Alvilia.Aplikace
{
    ///<summary>Karta - FormKartaKurzovniListek</summary>
    public class FormKartaKurzovniListek : FormKarta<KurzovniListek>
    {
        #region Menu
        private AXMenuButton tlacitkoNactiListek;

        #endregion

        #region Data
        #endregion

        public FormKartaKurzovniListek(AXFormTask task = null) : base(task)
        {

        }

        protected override void Init()
        {
            base.Init();



        }

        #region Menu

        public override void GenerujMenu()
        {
            base.GenerujMenu();
            this.tlacitkoNactiListek = PridejTlacitkoAkce("tlacitkoNactiListek", this.tlacitkoNactiListek_Clicked);
            this.tlacitkoNactiListek.Enabled = true;
            this.tlacitkoNactiListek.Caption = "Načíst z ČNB";
            this.tlacitkoNactiListek.ImageName = "MoveDown";
        }

        private async void tlacitkoNactiListek_Clicked(object sender, EventArgs e)
        {
            if (FocusedDataObject != null)
            {
                var kurzovniListek = FocusedDataObject;

                // The index is built over the sheet's own DatovyProstor with Kod as the key
                // selector, and is then handed to the load call.
                var meny = new UniqueCaseInsensitiveIndex<Mena>(kurzovniListek.DatovyProstor, x => x.Kod);

                //-- smaž prázdné mena na kurzovním lístku

                foreach (var kurzListekMena in kurzovniListek.Meny.Where(x => x.Mena == null).ToList())
                {
                    kurzListekMena.Delete();
                }

                // The using block disposes the client only after the awaited load has finished.
                using (HttpClient klient = new HttpClient())
                {
                    await BLKurzy.NactiKurzCNB(kurzovniListek.DatumOd, kurzovniListek, meny, klient, true);
                }

            }

        }

        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();
            // The null check covers calls made before GenerujMenu has created the button. This
            // overrides the Enabled = true set there, so the button works only while a record is
            // being created or edited.
            if (tlacitkoNactiListek != null)
                tlacitkoNactiListek.Enabled = this.StavEditace == TypPraceSDatyEnum.Zalozeni || this.StavEditace == TypPraceSDatyEnum.Oprava;
        }

        #endregion

    }
}
