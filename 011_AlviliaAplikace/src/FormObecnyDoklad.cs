/*
 * Provides the edit form for a general accounting document, with a CSV import action and the
 * settlement of a VAT return into accounting entries. The import button is created with the menu,
 * enabled only while the document is being created or edited, and its click opens the import
 * dialog on the current document. When the form is opened with a nonzero OidPriznaniKDph, PoNacti
 * calls ZuctujPriznaniKDPH after loading; that method deletes the document's existing entries and
 * rebuilds them as three numbered entry groups from the return's settlement cursor. On success the
 * return is linked to the document and the parameter is reset to zero, so the rebuild is not
 * repeated.
 */
using System;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    public class FormObecnyDoklad : Forms.FormDoklad<ObecnyUcetniDoklad>
    {
        /// <summary>
        /// Kept in a field so that PriAktualizaciMenu can switch the button on and off; it stays
        /// null until GenerujMenu has run.
        /// </summary>
        AXMenuButton import;

        public FormObecnyDoklad(AXFormTask task = null)
            : base(task)
        {
            // The standard settle button is hidden on this form; VAT-return settlement here is
            // driven by the OidPriznaniKDph parameter when the data loads.
            ZobrazovatTlacitkoZuctovat = false;
        }

        /// <summary>
        /// Key of the VAT return to settle into this document. Zero means no settlement, and
        /// ZuctujPriznaniKDPH sets it back to zero after a successful run.
        /// </summary>
        [Parameter]
        public int OidPriznaniKDph { get; set; }

        #region AXForm
        /// <summary>
        /// Nastaví menu formuláře s tlačítky
        /// </summary>
        public override void GenerujMenu()
        {
            base.GenerujMenu();
            // The button is created after the base menu, and its reference is stored for the
            // enable logic in PriAktualizaciMenu.
            this.import = PridejTlacitkoAkce("ImportObecnehoDoklau", tlacitkoImportObecnehoDokladu_Clicked);
            this.import.ImageName = "Import";
            this.import.Caption = "Import z csv";
        }

        /// <summary>
        /// Metoda je zavolána vždy, když chci upozornit na nutnost provést update
        /// záložky menu. Metoda je volána formulářem
        /// </summary>
        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();
            // The null check covers calls made before GenerujMenu has created the button. Import
            // is offered only in the create and edit states, because it changes the document.
            if (this.import is not null)
                this.import.Enabled = StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava;
           
        }
        #endregion

        /// <summary>
        /// Handler clicku na import obecne agenty
        /// </summary>
        private void tlacitkoImportObecnehoDokladu_Clicked(object sender, EventArgs e)
        { 
            // The state is checked again on click, so the import runs only on a document that can
            // be changed, even if the button state lags behind.
            if (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava)
            {
                ObecnyUcetniDoklad ucetniDoklad = Doklad;
                if ( ucetniDoklad is not null)
                {
                    // The dialog gets the current document object through ucetniDoklad; the using
                    // block disposes it once the modal ShowDialog returns.
                    using (var dialog = new DialogImportObecnehoDokladu(null))
                    {
                        dialog.IsNested = true;
                        dialog.ShowOKButton = true;
                        dialog.ucetniDoklad = ucetniDoklad;
                        dialog.ShowDialog();
                    }
                }
            }
        }

        /// <summary>
        /// Metoda volaná po načtení dat dokladu 
        /// </summary>
        public override void PoNacti()
        {
            base.PoNacti();
           
            // Settlement writes entries into the document, so it runs only when the loaded
            // document is being created or edited; ZuctujPriznaniKDPH itself does nothing while
            // OidPriznaniKDph is zero.
            if (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava)
            {
                ZuctujPriznaniKDPH();
            }
        }

        /// <summary>
        /// Rebuilds the document's entries from the VAT return named by OidPriznaniKDph. Group 1
        /// posts the return's Md amounts against the linking account, group 2 does the same for its
        /// Dal amounts, and group 3 moves both totals to the levy account and adds a rounding line
        /// when needed. Each early return shows a message, and any exception is reported through
        /// the catch block.
        /// </summary>
        public void ZuctujPriznaniKDPH()
        {
            if (OidPriznaniKDph != 0)
            {
                var doklad = Doklad;
                if (doklad is not null)
                {
                    try
                    {
                        // Existing entries are deleted first so a rerun replaces the settlement
                        // instead of adding to it. This also happens when the checks below stop
                        // the method, which leaves the document without entries.
                        if (doklad.UcetniZapisy.Count > 0)
                            doklad.Session.Delete(doklad.UcetniZapisy);
                        PriznaniKDPH pdph = doklad.Session.GetObjectByKey<PriznaniKDPH>(OidPriznaniKDph);
                        var pdhpology = pdph.dejCursorZuctovani();
                        // These counts decide which groups are built: group 1 only when some line
                        // has a nonzero ZuctovatMd, group 2 only when some line has a nonzero
                        // ZuctovatDal.
                        var radkyMd = pdhpology.Where(x => x.ZuctovatMd != 0).Count();
                        var radkyDal = pdhpology.Where(x => x.ZuctovatDal != 0).Count();
                        
                        if (radkyMd == 0 && radkyDal == 0)
                        {
                            SupervisorCore.ShowDialogMessage("Žádné řádky přiznání k zúčtování", "", AXDialogButtons.OK);
                            return;
                        }
                        else
                        {
                            var space = doklad.DatovyProstor;
                            // FirstOrDefault yields null when no currency has the
                            // national-currency key; that value is then copied onto every entry
                            // and onto the saldo item.
                            Mena idNarodniMeny = space.Query<Mena>().Where(x => x.Oid == Mena.OidNarodniMeny).FirstOrDefault();
                            // Worked example: Rok 2024 and MesicDo 3 give 1 March 2024, plus one
                            // month gives 1 April, minus one day gives 31 March 2024. The result
                            // is used as the document date and the date of every entry.
                            DateTime datum = new DateTime(pdph.Rok, pdph.MesicDo, 1).AddMonths(1).AddDays(-1);//posledni den vykazovaneho obdobi

                            // Every required account is checked before the wait window opens at
                            // the ShowWaitWindow call. This lets these early returns skip
                            // HideWaitForm.
                            string KodProtiucetSpojovaci = SupervisorKlasikCore.Nastaveni.KodUctuDPHspojovaci;
                            if (string.IsNullOrWhiteSpace(KodProtiucetSpojovaci)) { SupervisorCore.ShowDialogMessage("V parametrech nezadáno - Zúčtování DPH spojovací účet", "", AXDialogButtons.OK); return; }
                            var spojovaciUcet = space.Query<Ucet>().Where(x => x.Kod == KodProtiucetSpojovaci).FirstOrDefault();
                            if (spojovaciUcet is null) { SupervisorCore.ShowDialogMessage($"Chybí spojovací účet {KodProtiucetSpojovaci}", "", AXDialogButtons.OK); return; }
                            // Both names refer to the same linking account: group 1 debits it,
                            // group 2 credits it, and group 3 clears it again.
                            Ucet ucetCelkova = spojovaciUcet;
                            Ucet ucetKcDph = spojovaciUcet;

                            string KodUcetOdvod = SupervisorKlasikCore.Nastaveni.KodUctuDPHodvod;
                            if (string.IsNullOrWhiteSpace(KodUcetOdvod)) { SupervisorCore.ShowDialogMessage("V parametrech nezadáno - Zúčtování DPH účet odvodu daně", "", AXDialogButtons.OK); return; }
                            var odvozuJakoPovinnost = space.Query<Ucet>().Where(x => x.Kod == KodUcetOdvod).FirstOrDefault();
                            if (odvozuJakoPovinnost is null) { SupervisorCore.ShowDialogMessage($"Chybí účet odvodu DPH {KodUcetOdvod}", "", AXDialogButtons.OK); return; }

                            string KodUcetZaokrouhleni = SupervisorKlasikCore.Nastaveni.KodUctuDPHzaokrouhleni;
                            if (string.IsNullOrWhiteSpace(KodUcetZaokrouhleni)) { SupervisorCore.ShowDialogMessage("V parametrech nezadáno - Zúčtování DPH účet zaokrouhlení", "", AXDialogButtons.OK); return; }
                            var zaouhrouhleni = space.Query<Ucet>().Where(x => x.Kod == KodUcetZaokrouhleni).FirstOrDefault();
                            if (zaouhrouhleni is null) { SupervisorCore.ShowDialogMessage($"Chybí účet zaokrouhlení DPH {KodUcetZaokrouhleni}", "", AXDialogButtons.OK); return; }

                            DateTime datumUcto = datum;
                            // The accounting month is taken from the year of the document's
                            // series. Only the date parts of DatumOd and DatumDo are compared, so
                            // a month whose bounds carry a time of day still matches the period's
                            // last day.
                            UcetniMesic UcetniMesic = doklad.Rada.UcetniRok.UcetniMesice.Where(x => x.DatumOd.Date <= datumUcto && x.DatumDo.Date >= datumUcto).FirstOrDefault();
                            if (UcetniMesic == null)
                            {
                                SupervisorCore.ShowDialogMessage($@"Nesoulad obdodí řady a zadaného data ke dni{Environment.NewLine}Pro řadu {doklad.Rada.ThisString} je přípustné datum {doklad.Rada.UcetniRok.DatumOd} - {doklad.Rada.UcetniRok.DatumDo}", "", AXDialogButtons.OK);
                                return;
                            }


                            

                            SupervisorCore.ShowWaitWindow("vytvářím doklad zúčtování DPH ...", null);

                            // The document's own date and description are overwritten by the
                            // settlement. The saldo item text further down copies this Popis.
                            doklad.Datum = datumUcto;
                            doklad.Popis = $"Přiznání k DPH - {pdph.ThisString}";

                            Mena mena = idNarodniMeny;

                            
                            decimal celkovaUcto=0, kcDphUcto=0;
                            
                            if(radkyMd>0)
                            {
                                int zapis = 1;
                                int radek = 0;
                                
                                UcetniZapis uz1 = null;
                                UcetniZapis uz11 = null;
                                Ucet ucet = ucetCelkova;

                                uz11 = new UcetniZapis(space);
                                uz11.Zapis = zapis;
                                uz11.Radek = 0;
                                doklad.UcetniZapisy.Add(uz11);
                                uz11.Datum = datumUcto;
                                uz11.UcetniMesic = UcetniMesic;
                                uz11.Strana = StranaObratuUctuEnum.MD;
                                uz11.Ucet = ucet;
                                uz11.Mena = mena;
                                uz11.KurzMeny = 1;
                                foreach (var radekPriznani in pdhpology.Where(x => x.ZuctovatMd != 0).OrderBy(x=>x.RadekPriznani))
                                {
                                    uz1 = new UcetniZapis(space);
                                    uz1.Zapis = zapis;
                                    radek++;
                                    uz1.Radek = radek;
                                    uz1.Datum = datumUcto;
                                    uz1.Mena = mena;
                                    uz1.UcetniMesic = UcetniMesic;
                                    uz1.Strana = StranaObratuUctuEnum.Dal;
                                    doklad.UcetniZapisy.Add(uz1);

                                    // Validation is switched off only while the account is
                                    // assigned and switched back on before the amounts are set;
                                    // the group 2 loop assigns its accounts without this.
                                    uz1.CanBeValidated = false;
                                    // The account is loaded again by its Oid through the
                                    // document's session rather than taken directly from the
                                    // cursor row.
                                    uz1.Ucet = space.Session.GetObjectByKey<Ucet>(radekPriznani.Ucet.Oid);
                                    uz1.CanBeValidated = true;
                                    uz1.Castka = radekPriznani.ZuctovatMd;
                                    uz1.CastkaKC = radekPriznani.ZuctovatMd;
                                    // The note combines the line's type, its return line number
                                    // and its own note, for example "X ř.5, text".
                                    uz1.Poznamka = String.Format("{0} ř.{1}, {2}", radekPriznani.Druh, radekPriznani.RadekPriznani, radekPriznani.Poznamka);
                                }
                                // The code here never sets the header's Castka directly; the value
                                // it holds once all group rows are in the document becomes the
                                // total carried into group 3.
                                celkovaUcto = uz11.Castka;
                            }

                            if(radkyDal>0)
                            {
                                // Group 2 has number 2 and mirrors group 1: a Dal header on the
                                // linking account, followed by MD lines for each return line with
                                // a nonzero ZuctovatDal.
                                int zapis = 2;
                                int radek = 0;

                                UcetniZapis uz1 = null;
                                UcetniZapis uz2 = null;
                                Ucet ucet = ucetKcDph;

                                uz2 = new UcetniZapis(space);
                                uz2.Zapis = zapis;
                                uz2.Radek = 0;
                                doklad.UcetniZapisy.Add(uz2);
                                uz2.Datum = datumUcto;
                                uz2.UcetniMesic = UcetniMesic;
                                uz2.Strana = StranaObratuUctuEnum.Dal;
                                uz2.Ucet = ucet;
                                uz2.Mena = mena;
                                uz2.KurzMeny = 1;
                                foreach (var radekPriznani in pdhpology.Where(x => x.ZuctovatDal != 0).OrderBy(x => x.RadekPriznani))
                                {
                                    uz1 = new UcetniZapis(space);
                                    uz1.Zapis = zapis;
                                    radek++;
                                    uz1.Radek = radek;
                                    uz1.Datum = datumUcto;
                                    uz1.Mena = mena;
                                    uz1.UcetniMesic = UcetniMesic;
                                    uz1.Strana = StranaObratuUctuEnum.MD;
                                    doklad.UcetniZapisy.Add(uz1);
                                    uz1.Ucet = space.Session.GetObjectByKey<Ucet>(radekPriznani.Ucet.Oid);
                                    uz1.Castka = radekPriznani.ZuctovatDal;
                                    uz1.CastkaKC = radekPriznani.ZuctovatDal;
                                    doklad.UcetniZapisy.Add(uz1);
                                    uz1.Poznamka = String.Format("{0},{1}",radekPriznani.Druh, radekPriznani.Poznamka);
                                }
                                // As in group 1, the header's amount after its rows are added
                                // becomes the deduction total used in group 3.
                                kcDphUcto = uz2.Castka;
                            }

                            // Group 3 has number 3 and is always built, even when one of the first
                            // two groups was skipped; the missing group's total then stays 0.
                            int zCelkem = 3;
                            UcetniZapis uz;
                            //part 3
                            {
                                int radek = 0;
                                UcetniZapis uz1 = null;

                                uz = new UcetniZapis(space);
                                uz.Zapis = zCelkem;
                                uz.Radek = 0;
                                doklad.UcetniZapisy.Add(uz);
                                uz.Datum = datumUcto;
                                uz.UcetniMesic = UcetniMesic;
                                uz.Strana = StranaObratuUctuEnum.MD;
                                uz.Ucet = odvozuJakoPovinnost;
                                uz.Mena = mena;
                                uz.KurzMeny = 1;
                                uz.Poznamka = "Odvod DPH (povinnost po odpočtu)";

                                PolozkaSaldokonta polozkaSaldokonta = null;
                                // A saldo item is attached only when the levy account is a saldo
                                // account. Otherwise the header has no PolozkaSalda, and
                                // CastkaPredpis is never set.
                                if (odvozuJakoPovinnost.JeSaldokontni)
                                {
                                    // The key depends only on the period, so a rerun for the same
                                    // return finds and reuses the existing item. Example: Rok
                                    // 2024, MesicOd 1 and MesicDo 3 give "DPH2024/1-3".
                                    string kodZavazku = $"DPH{pdph.Rok}/{pdph.MesicOd}-{pdph.MesicDo}";
                                    polozkaSaldokonta = space.Session.Query<PolozkaSaldokonta>().Where(x => x.Druh == DruhPolozkySaldaEnum.Jiný_závazek && x.Polozka == kodZavazku).FirstOrDefault();
                                    if (polozkaSaldokonta is null)
                                    {
                                        polozkaSaldokonta = new PolozkaSaldokonta(space);
                                        polozkaSaldokonta.Polozka = kodZavazku;
                                        polozkaSaldokonta.Druh = DruhPolozkySaldaEnum.Jiný_závazek;
                                        polozkaSaldokonta.Mena = mena;
                                        polozkaSaldokonta.KurzMeny = 1;
                                        polozkaSaldokonta.DatumZapisu = datumUcto;
                                        // A newly created item falls due 25 days after the
                                        // period's last day, for example 25 April 2024 for a
                                        // period ending 31 March 2024.
                                        polozkaSaldokonta.DatumSplatnosti = datumUcto.AddDays(25);
                                        polozkaSaldokonta.VariabilniSymbol = SupervisorKlasikCore.FirmaMajiteleLicence.Ico;
                                        polozkaSaldokonta.Text = doklad.Popis;
                                        polozkaSaldokonta.ZpusobUhrady = polozkaSaldokonta.Session.Query<ZpusobUhrady>().Where(x => x.Kod == "PRE").FirstOrDefault();
                                    }

                                    // When the record with Kod "DPH" exists, it fills the payee
                                    // and account only where the item has none yet. Its three
                                    // payment symbols always overwrite the item's symbols,
                                    // including the VariabilniSymbol set from the company data
                                    // when the item was created.
                                    ZakonnaSrazkaZeMzdy zsmDPH = polozkaSaldokonta.Session.Query<ZakonnaSrazkaZeMzdy>().Where(x => x.Kod == "DPH").FirstOrDefault();
                                    if (zsmDPH != null)
                                    {
                                        if (polozkaSaldokonta.Subjekt is null)
                                            polozkaSaldokonta.Subjekt = zsmDPH.Prijemce;
                                        if (String.IsNullOrWhiteSpace(polozkaSaldokonta.CisloBU))
                                            polozkaSaldokonta.CisloBU = zsmDPH.BU?.CisloBUKomplet;
                                        polozkaSaldokonta.VariabilniSymbol = zsmDPH.VariabilniSymbol;
                                        polozkaSaldokonta.KonstantniSymbol = zsmDPH.KonstantniSymbol;
                                        polozkaSaldokonta.SpecifickySymbol = zsmDPH.SpecifickySymbol;
                                    }
                                    polozkaSaldokonta.Ucet = odvozuJakoPovinnost;
                                    uz.PolozkaSalda = polozkaSaldokonta;
                                    uz.VlastniPohybSalda = true;
                                }

                                // The amount the levy is expected to equal is taken as r62 minus
                                // r63 of the return. It serves only for the rounding check below.
                                decimal povinnost = pdph.r62 - pdph.r63;
                                uz1 = new UcetniZapis(space);
                                uz1.Zapis = zCelkem; 
                                radek++;
                                uz1.Radek = radek;
                                uz1.Datum = datumUcto;
                                uz1.Mena = mena;
                                uz1.UcetniMesic = UcetniMesic;
                                uz1.Strana = StranaObratuUctuEnum.Dal;
                                doklad.UcetniZapisy.Add(uz1);
                                uz1.Ucet = ucetCelkova;
                                // The Povinnost line credits the linking account with the group 1
                                // total, so that total is cleared out of the linking account.
                                uz1.Castka = celkovaUcto;
                                uz1.CastkaKC = celkovaUcto;
                                uz1.Poznamka = "Povinnost";

                                uz1 = new UcetniZapis(space);
                                uz1.Zapis = zCelkem; 
                                radek++;
                                uz1.Radek = radek;
                                uz1.Datum = datumUcto;
                                uz1.Mena = mena;
                                uz1.UcetniMesic = UcetniMesic;
                                uz1.Strana = StranaObratuUctuEnum.MD;
                                doklad.UcetniZapisy.Add(uz1);
                                uz1.Ucet = ucetKcDph;
                                // The Odpočet line sits on the MD side with the group 2 total
                                // negated, which again lands on the linking account.
                                uz1.Castka = -kcDphUcto;
                                uz1.CastkaKC = -kcDphUcto;
                                uz1.Poznamka = "Odpočet";

                                // Worked example: totals 10000 and 3000 give 7000. With povinnost
                                // 7002 the difference is -2, which is nonzero, so a rounding line
                                // of 7002 - 7000 = 2 is posted on MD. When the figures agree, no
                                // rounding line is created.
                                decimal vypocetZaokrouhleni = celkovaUcto - kcDphUcto;
                                decimal zaouhrouhleniUcet = vypocetZaokrouhleni - povinnost;
                                if(zaouhrouhleniUcet!=0)
                                {
                                    Ucet ucetZaokrouhleni = zaouhrouhleni;
                                    uz1 = new UcetniZapis(space);
                                    uz1.Zapis = zCelkem; 
                                    radek++;
                                    uz1.Radek = radek;
                                    uz1.Datum = datumUcto;
                                    uz1.Mena = mena;
                                    uz1.UcetniMesic = UcetniMesic;
                                    uz1.Strana = StranaObratuUctuEnum.MD;
                                    doklad.UcetniZapisy.Add(uz1);
                                    uz1.Ucet = ucetZaokrouhleni;
                                    uz1.Castka = povinnost-vypocetZaokrouhleni;
                                    uz1.CastkaKC = povinnost - vypocetZaokrouhleni;
                                    uz1.Poznamka = "Zaokrouhlení";
                                }

                                if (polozkaSaldokonta != null)
                                {
                                    // The saldo item's prescribed amount is copied from the group
                                    // 3 header after all of its lines are in place.
                                    polozkaSaldokonta.CastkaPredpis = uz.Castka;
                                }

                                // The return is linked to this document, and the parameter is
                                // cleared so that a later load of the form does not rebuild the
                                // entries again.
                                pdph.UcetniDoklad = doklad;
                                OidPriznaniKDph = 0;
                                SupervisorCore.HideWaitForm();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The wait window is hidden here as well as on the success path.
                        SupervisorCore.HideWaitForm();
                        SupervisorCore.ShowDialogMessage("Neočekávaná chyba při zúčtování DPH:" + Environment.NewLine + ex.Message, "", AXDialogButtons.OK);
                    }
                }
            }

        }
    }
}
