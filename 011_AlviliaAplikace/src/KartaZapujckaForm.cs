/*
 * Card form for a loan (Zapujcka) that adds four menu actions: lend, return all, cancel rows and
 * direct sale. PriAktualizaciMenu switches those actions on and off by the edit state and the loan
 * state. After a load, PoNacti fills the loan from two parameters: a list of product keys and an
 * optional reservation. When a child form hands a value back, OnPoPredaniHodnoty may open a
 * handover protocol. While a completion-dialog result is stored, it also prints or shows the
 * loan's documents and then clears that result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Data;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors;
using System.Collections;
using DevExpress.XtraEditors.Controls;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Karta zápůjčky.
    /// </summary>
    public class KartaZapujckaForm : FormZakazka<Zapujcka>
    {
        /// <summary>
        /// The buttons stay null until GenerujMenu creates them, which is why PriAktualizaciMenu
        /// checks each one for null.
        /// </summary>
        Torravio.Framework.Application.AXMenuButton buttonZapujcit;
        Torravio.Framework.Application.AXMenuButton buttonVratit;
        Torravio.Framework.Application.AXMenuButton buttonVytvorProdejku;
        Torravio.Framework.Application.AXMenuButton buttonStorno;


        /// <summary>
        /// Backing field of KliceProduktuKNacteni; null means no products are added after loading.
        /// </summary>
        private IEnumerable<int> _KliceProduktuKNacteni;
        /// <summary>
        /// Completion-dialog result; when it has a value, OnPoPredaniHodnoty prints and shows
        /// documents from it and then resets it to null, so it acts only once.
        /// </summary>
        private VysledekDialoguDokonceniZApujcky? vysledekDialoguDokonceni;
        #region Konstruktory

        /// <summary>
        /// Vytvoří novou instanci. Tento konstruktor je povinný, 
        /// jelikož je používán pro načítání z formulářové sestavy
        /// a dynamickými tisky.
        /// </summary>
        /// <param name="task">Úloha vyvolávající  formulář formuláře</param>
        public KartaZapujckaForm(AXFormTask task = null)
            : base(task)
        {
        }

        /// <summary>
        /// Při inicializaci formuláře.
        /// </summary>
        protected override void Init()
        {
            base.Init();
        }
        #endregion

        #region Parameters

        /// <summary>
        /// Product keys that PoNacti passes to Zapujcka.DoplnProdukty on the focused loan; null
        /// skips that step.
        /// </summary>
        [Parameter]
        public IEnumerable<int> KliceProduktuKNacteni
        {
            get { return _KliceProduktuKNacteni; }
            set { _KliceProduktuKNacteni = value; }
        }

        #endregion

        #region Menu


        public override void GenerujMenu()
        {
            base.GenerujMenu();

            // Lending starts disabled; PriAktualizaciMenu enables it only for a loan in Rezervace
            // or Nabídka outside view mode.
            buttonZapujcit = PridejTlacitkoAkce("buttonZapujcit", zapujcit_clicked, "MoveUp");
            buttonZapujcit.Caption = "Zapůjčit";
            buttonZapujcit.Enabled = false;

            // Its enabled state is set only in PriAktualizaciMenu: on outside view mode for a loan
            // that is Zapůjčeno.
            buttonVratit = PridejTlacitkoAkce("buttonVratit", vratit_clicked, "MoveDown");
            buttonVratit.Caption = "Vrátit vše";
            
            buttonStorno = PridejTlacitkoAkce("buttonStorno", buttonStorno_clicked, "RemoveItem");
            buttonStorno.Caption = "Stornuj doklad";
            buttonStorno.ImageName = "Cancel";

            buttonVytvorProdejku = PridejTlacitkoAkce("buttonVytvorProdejku", vytvoritProdejku_clicked, "Currency");
            buttonVytvorProdejku.Caption = "Přímý prodej";
            buttonVytvorProdejku.Enabled = true;
        }

        /// <summary>
        /// Works only while an existing loan is edited (Oprava) and sets Stornovano on every row of
        /// the focused loan; the method itself does not save.
        /// </summary>
        private void buttonStorno_clicked(object sender, EventArgs e)
        {
            if (StavEditace == TypPraceSDatyEnum.Oprava)
            {
                if (FocusedDataObject is Zapujcka zapujcka)
                {
                    foreach (var radek in zapujcka.Radky)
                    {
                        radek.Stornovano = true;
                    }
                }
            }
        }

        /// <summary>
        /// Reservation to create after loading; a null ProduktOid or SerieOid leaves that row field
        /// unset, while both dates are copied as they are, null included.
        /// </summary>
        public struct RezervacePoNacteni
        {
            public DateTime? DatumOd { get; set; }

            public DateTime? DatumDo { get; set; }
            public int? ProduktOid { get; set; }

            public int? SerieOid { get; set; }
        }

        /// <summary>
        /// When set, NactiRezervace turns the loaded loan into a reservation with one new row; null
        /// leaves the loan unchanged.
        /// </summary>
        [Parameter]
        public RezervacePoNacteni? RezervovatPoNacteni { get; set; }

        private void vratit_clicked(object sender, EventArgs e)
        {
            if (StavEditace == TypPraceSDatyEnum.Oprava)
            {
                Opravit();
            }

            if (StavEditace != TypPraceSDatyEnum.Zobrazeni)
            {
                if (FocusedDataObject is Zapujcka zapujcka)
                {
                    if (zapujcka.StavZapujcky == StavZapujckyEnum.Zapůjčeno)
                    {
                        var now = DateTime.Now;
                        // Current time cut to whole minutes: at 14:37:52.8 this gives today
                        // 14:37:00, since only the date, the hours and the minutes are added back.
                        var dodatecneDatumVraceni = now.Date.AddHours(now.Hour).AddMinutes(now.Minute);

                        // Rows that already have a return date keep it; only open rows receive the
                        // new time, and the rows are not saved here.
                        foreach (var item in zapujcka.Radky.Where(x => x.DatumVratky == null))
                        {
                            item.DatumVratky = dodatecneDatumVraceni;
                        }
                    }
                }

            }
        }


        public override bool UlozitAZavrit()
        {
            return base.UlozitAZavrit();
        }

        protected override void PoUlozit()
        {
            base.PoUlozit();
        }

        /// <summary>
        /// sender is the form that passed a value back; when it is not a FormDoklad it becomes
        /// null, and that null is passed on to DejFormDetailu.
        /// </summary>
        protected override void OnPoPredaniHodnoty(object sender, EventArgs e)
        {
            var posledniFormDokladu = (sender as FormDoklad);
            var vratitZapujcku = false;

            var zapujcka = FocusedDataObject as Zapujcka;

            if (zapujcka != null)
            {
                // A return is due when the loan is Zapůjčeno and at least one row has no return
                // date, no handover-protocol row and is not the unreturned remainder of a partial
                // return.
                if (zapujcka.Radky.Any(x =>
                    x.DatumVratky == null && x.RadekProtokoluPredani == null && x.JeNevracenyZbytekCastecneVratky() == false) && zapujcka.StavZapujcky == StavZapujckyEnum.Zapůjčeno)
                {
                    vratitZapujcku = true;
                }

                // Only for loans handed over with a protocol: the number is unlocked, a new
                // ProtokolPredaniZapujcky detail is created from the child form, linked to this
                // loan and shown.
                if (vratitZapujcku && zapujcka.PredaniSProtokolem)
                {
                    zapujcka.OdblokujCislo(false);

                    var formKarta = ChovaniAplikace.DejFormDetailu(
                            posledniFormDokladu,
                            typeof(ProtokolPredaniZapujcky)) as FormKarta;


                    if (formKarta != null)
                    {
                        formKarta.Poridit();

                        if (formKarta.FocusedDataObject is ProtokolPredaniZapujcky formPrevodka)
                        {
                            // The loan is fetched again by Oid in the protocol's own session, so
                            // the reference belongs to that session rather than to this form's.
                            formPrevodka.Zapujcka = formPrevodka.Session.GetObjectByKey<Zapujcka>(zapujcka.Oid);
                        }

                        formKarta.Show();
                    }
                }

                if (vysledekDialoguDokonceni is not null)
                {
                    var cv = vysledekDialoguDokonceni.Value;

                    // First document of kind DL_prodej; null when the loan has none, and then no
                    // receipt or invoice is printed.
                    var doklad = zapujcka.DokladyZapujcky.FirstOrDefault(x => x.DruhDokladu == DruhDokladuZapujckyEnum.DL_prodej)?.Doklad;

                    // TisknoutParagon is a copy count, so zero or less skips printing. A report
                    // key above zero is looked up by Oid in CacheSerializaci. A key that is not
                    // found there gives a null name, the same as having no key.
                    if (cv.TisknoutParagon > 0 && doklad is not null)
                    {
                        if (cv.KlicSestavyParagonu > 0)
                            doklad.Vytisknout(cv.TisknoutParagon, Serializace.CacheSerializaci.FirstOrDefault(x => x.Oid == cv.KlicSestavyParagonu)?.Nazev);
                        else
                            doklad.Vytisknout(cv.TisknoutParagon, null);
                    }

                    // The invoice is printed only when the sales document is a DodaciList with a
                    // Faktura and PocetKopiiFV is above zero, and its report is chosen the same
                    // way as for the receipt.
                    if (doklad is DodaciList dodaciList)
                    {
                        var fv = dodaciList.Faktura;
                        if (fv is not null && cv.PocetKopiiFV > 0)
                        {
                            if (cv.KlicSestavyFV > 0)
                                fv.Vytisknout(cv.PocetKopiiFV, Serializace.CacheSerializaci.FirstOrDefault(x => x.Oid == cv.KlicSestavyFV)?.Nazev);
                            else
                                fv.Vytisknout(cv.PocetKopiiFV, null);
                        }
                    }

                    // Prints the first Vratka_jistiny document with the default Vytisknout call; a
                    // missing record or a missing document skips it.
                    if (cv.TisknoutVratkuJistiny)
                    {
                        var vratkaJistiny = zapujcka.DokladyZapujcky.FirstOrDefault(x => x.DruhDokladu == DruhDokladuZapujckyEnum.Vratka_jistiny);

                        if (vratkaJistiny is not null)
                        {
                            vratkaJistiny.Doklad?.Vytisknout();
                        }
                    }

                    // Opens that same deposit-return document for viewing, but only when it is a
                    // PokladniDoklad.
                    if (cv.ZobrazitDokladJistiny)
                    {
                        var jistinaPokladniDoklad = zapujcka.DokladyZapujcky.FirstOrDefault(x => x.DruhDokladu == DruhDokladuZapujckyEnum.Vratka_jistiny)
                            ?.Doklad as PokladniDoklad;

                        if (jistinaPokladniDoklad is not null)
                            ChovaniAplikace.ZobrazData(typeof(PokladniDoklad), jistinaPokladniDoklad.Oid);
                    }

                    vysledekDialoguDokonceni = null;

                }
            }

            // The base handler runs after the protocol and printing steps.
            base.OnPoPredaniHodnoty(sender, e);
        }


        /// <summary>
        /// In Oprava it calls Opravit first. Then, in Oprava or Zalozeni, a loan in Rezervace or
        /// Nabídka gets StavRezervace set to Zápůjčka and its start date set to now. Loans in any
        /// other state are left unchanged.
        /// </summary>
        private void zapujcit_clicked(object sender, EventArgs e)
        {
            if (StavEditace == TypPraceSDatyEnum.Oprava)
                Opravit();

            if (StavEditace == TypPraceSDatyEnum.Oprava || StavEditace == TypPraceSDatyEnum.Zalozeni)
            {
                if (FocusedDataObject is Zapujcka zapujcka)
                {
                    if (zapujcka.StavZapujcky == StavZapujckyEnum.Rezervace || zapujcka.StavZapujcky == StavZapujckyEnum.Nabídka)
                    {
                        zapujcka.StavRezervace = Zapujcka.StavRezervaceEnum.Zápůjčka;
                        zapujcka.DatumZahajeni = DateTime.Now;
                    }
                }
            }
        }

        /// <summary>
        /// Opens a new sales delivery note as a detail of this form. It passes this loan's Oid as
        /// KlicZapujckyKNacteni and then shows the form. Nothing happens when the returned form is
        /// not a FormDokladDodListu.
        /// </summary>
        private void vytvoritProdejku_clicked(object sender, EventArgs e)
        {
            var form = ChovaniAplikace.DejFormDetailu(
                            this,
                            typeof(DodaciList)
                            ) as IAXInteractive;

            

            if (form is FormDokladDodListu prodejka)
            {
                prodejka.KlicZapujckyKNacteni = this.Doklad.Oid;

                RadaDokladu rada = null;
                // A series is looked up only for a SablonaZapujcka template, by its
                // KodRadyProdejkaHodnota in the current accounting year; with no series found,
                // Poridit() uses its default.
                if (this.Doklad?.Sablona != null && this.Doklad.Sablona is SablonaZapujcka)
                {
                    string kod = ((SablonaZapujcka)this.Doklad.Sablona).KodRadyProdejkaHodnota;
                    rada = RadaDokladu.DejRadu(typeof(DodaciList), UcetniRok.AktualniRok, kod, (Session)DataSpace);
                }

                if (rada == null)
                {
                    prodejka.Poridit();
                }
                else
                {
                    prodejka.Poridit( rada);
                }
                

                prodejka.Show();
        }
        }

        #endregion
        /// <summary>
        /// Lend, return and cancel are reset on every menu refresh; the direct-sale button keeps
        /// the enabled state set in GenerujMenu.
        /// </summary>
        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();

            if (buttonVratit != null)
                buttonVratit.Enabled = StavEditace != TypPraceSDatyEnum.Zobrazeni && Data is Zapujcka z && z.StavZapujcky == StavZapujckyEnum.Zapůjčeno;
            if (buttonZapujcit != null)
                buttonZapujcit.Enabled = StavEditace != TypPraceSDatyEnum.Zobrazeni && Data is Zapujcka z1 && (z1.StavZapujcky == StavZapujckyEnum.Rezervace || z1.StavZapujcky == StavZapujckyEnum.Nabídka);

            if(buttonStorno is not null)
            {
                buttonStorno.Enabled = StavEditace == TypPraceSDatyEnum.Oprava;
            }
        }
        protected override void PredUlozit()
        {
            base.PredUlozit();
        }
        /// <summary>
        /// Products are added before the reservation, so the reservation row comes after any loaded
        /// product rows.
        /// </summary>
        public override void PoNacti()
        {
            base.PoNacti();
            DoplnProdukty();
            NactiRezervace();
        }
        /// <summary>
        /// Each call while RezervovatPoNacteni is set adds one more row to the loan, created in the
        /// loan's session. Product and series are read by key in that row's session.
        /// </summary>
        void NactiRezervace()
        {
            if (FocusedDataObject is Zapujcka o)
            {
                if (RezervovatPoNacteni is not null)
                {
                    o.StavRezervace = Zapujcka.StavRezervaceEnum.Rezervace;
                    o.DatumRezervaceOd = RezervovatPoNacteni.Value.DatumOd;
                    o.DatumRezervaceDo = RezervovatPoNacteni.Value.DatumDo;

                    var radek = new RadekZapujcky(o.Session);
                    o.Radky.Add(radek);

                    if (RezervovatPoNacteni.Value.ProduktOid is not null)
                    {
                        radek.Produkt = radek.Session.GetObjectByKey<Produkt>(RezervovatPoNacteni.Value.ProduktOid);
                    }

                    if (RezervovatPoNacteni.Value.SerieOid is not null)
                    {
                        radek.Serie = radek.Session.GetObjectByKey<Serie>(RezervovatPoNacteni.Value.SerieOid);
                    }
                }
            }
        }
        /// <summary>
        /// Reads Collection.FocusedObject and returns without change when it is not a Zapujcka.
        /// </summary>
        void DoplnProdukty()
        {
            if (KliceProduktuKNacteni is not null)
            {
                Zapujcka zapujcka = Collection.FocusedObject as Zapujcka;
                if (zapujcka == null)
                    return;
                zapujcka.DoplnProdukty(KliceProduktuKNacteni);
            }
        }
    }
}
