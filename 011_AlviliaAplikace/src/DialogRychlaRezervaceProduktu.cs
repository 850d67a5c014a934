/*
 * A dialog that creates a reservation: a received order (ObjednavkaDosla) holding one product
 * requirement. Init builds the input controls and loads the product chosen by ProduktOid.
 * OnLoading then fills in the default warehouse and a price from the document series named by
 * kodradyOD. The two lookups copy name, contact and warehouse details into text fields. The save
 * button checks the inputs, builds and saves the order in a separate DatovyProstor, and can print
 * it or send it by email before closing.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    public class DialogRychlaRezervaceProduktu : FormKlasik
    {
        private AXButtonDataField ButtonZapsat;
        private AXLookUpControl skladLookup;
        private AXLookUpControl LookupSubjekt;
        private AXSpinControl SpinPocetVyrobku;
        private AXTextDataField txtboxKodProduktu;
        private AXTextDataField txtboxNazevProduktu;
        private AXTextDataField txtboxNazevSkladu;
        private AXTextDataField txtboxPoznamka;
        private AXTextDataField txtboxEmail;
        private AXTextDataField txtboxTelefon;
        private AXTextDataField txtboxCena;
        private AXTextDataField txtboxnazevSubjektu;
        private AXCheckBoxControl checkboxEmail;
        private AXCheckBoxControl checkboxTisk;
        /// <summary>
        /// Read only in Init, so it must be set before Init runs. If it is zero or negative, no
        /// product is loaded and every save is refused as incomplete.
        /// </summary>
        public int ProduktOid;
        private Produkt produkt;
        /// <summary>
        /// Code of the document series for the received order. It is used both for the price and
        /// warehouse defaults in nastavcenu and for finding the series when saving.
        /// </summary>
        public String kodradyOD;

        public DialogRychlaRezervaceProduktu(AXFormTask task = null) : base(task) { }

        /// <summary>
        /// Builds every control, wires the change handlers and loads the product. The product is
        /// loaded last, so ProduktOid is only needed by the end of this method.
        /// </summary>
        protected override void Init()
        {
            base.Init();
            ButtonZapsat = new AXButtonDataField(this) { Name = "ButtonZapsat" };
            this.ButtonZapsat.Caption = "Uložit";
            this.ButtonZapsat.Clicked += new EventHandler(this.ButtonZapsat_Clicked);
            this.Add((System.ComponentModel.IComponent)this.ButtonZapsat);

            LookupSubjekt = new AXLookUpControl(this, nameof(LookupSubjekt));
            LookupSubjekt.Caption = "Subjekt";
            LookupSubjekt.LookupClassinfo = DataSpace.Session.GetClassInfo<Subjekt>();
            LookupSubjekt.DataMemberInfo = new AXMemberInfo(typeof(Subjekt));
            LookupSubjekt.AlwaysEditable = true;
            LookupSubjekt.DataChanged += LookupSubjekt_DataChanged;
            this.Add(LookupSubjekt);

            this.txtboxnazevSubjektu = new AXTextDataField(this, nameof(txtboxnazevSubjektu)) { Caption = "Nazev subjektu", Data = "" };
            this.Add(this.txtboxnazevSubjektu);

            this.txtboxEmail = new AXTextDataField(this, nameof(txtboxEmail)) { Caption = "Kontaktní email", Data = "" };
            this.Add(this.txtboxEmail);

            this.txtboxTelefon = new AXTextDataField(this, nameof(txtboxTelefon)) { Caption = "Kontaktní telefon", Data = "" };
            this.Add(this.txtboxTelefon);
            
            this.txtboxKodProduktu = new AXTextDataField(this, nameof(txtboxKodProduktu)) { Caption = "Produkt kód", Data = "" };
            this.Add(this.txtboxKodProduktu);

            this.txtboxNazevProduktu = new AXTextDataField(this, nameof(txtboxNazevProduktu)) { Caption = "Produkt název", Data = "" };
            this.Add(this.txtboxNazevProduktu);

            this.skladLookup = new AXLookUpControl(this, nameof(skladLookup));
            skladLookup.Caption = "Sklad";
            this.skladLookup.LookupClassinfo = this.DataSpace.Session.GetClassInfo<Sklad>();
            this.skladLookup.DataMemberInfo = new AXMemberInfo(typeof(Sklad));
            skladLookup.DataChanged += SkladLookup_DataChanged;
            this.skladLookup.AlwaysEditable = true;
            this.Add(this.skladLookup);

            this.txtboxNazevSkladu = new AXTextDataField(this, nameof(txtboxNazevSkladu)) { Caption = "Sklad název", Data = "" };
            this.Add(this.txtboxNazevSkladu);

            this.SpinPocetVyrobku = new AXSpinControl(this, "PocetVyrobkuSpin");
            this.SpinPocetVyrobku.Caption = "Počet";
            this.SpinPocetVyrobku.Mask = "n0";
            this.SpinPocetVyrobku.AlwaysEditable = true;
            // Defaults the quantity to one, because the save check refuses quantities that are not
            // positive.
            this.SpinPocetVyrobku.Data = 1;

            this.txtboxPoznamka = new AXTextDataField(this, nameof(txtboxPoznamka)) { Caption = "Poznámka", Data = "" };
            this.txtboxPoznamka.AlwaysEditable = true;
            this.Add(this.txtboxPoznamka);

            this.txtboxCena = new AXTextDataField(this, nameof(txtboxCena)) { Caption = "Cena" };
            // The field is typed as decimal so its Data passes the "is decimal" pattern in the
            // save check. The initial 0m keeps that check true even if the user never enters a
            // price.
            this.txtboxCena.SetDataType(typeof(decimal));
            this.txtboxCena.Data = 0m;
            this.txtboxCena.AlwaysEditable = true;
            this.Add(this.txtboxCena);

            this.checkboxEmail = new AXCheckBoxControl(this, nameof(checkboxEmail)) { Caption = "Odeslat emailem" };
            checkboxEmail.AlwaysEditable = true;
            this.checkboxEmail.Data = false;
            this.Add(this.checkboxEmail);

            this.checkboxTisk = new AXCheckBoxControl(this, nameof(checkboxTisk)) { Caption = "Vytisknout" };
            checkboxTisk.AlwaysEditable = true;
            this.checkboxTisk.Data = false;
            this.Add(this.checkboxTisk);

            this.Add(this.SpinPocetVyrobku);

            if (ProduktOid > 0)
            {
                produkt = DataSpace.Session.Query<Produkt>().FirstOrDefault(x => x.Oid == ProduktOid);
                txtboxKodProduktu.Data = produkt.Kod;
                txtboxNazevProduktu.Data = produkt.Nazev;
            }
        }

        /// <summary>
        /// Fills in the default warehouse and the price for the loaded product. It returns without
        /// doing anything when there is no product, no current accounting year or no session. It
        /// runs only from OnLoading, so picking another subject later does not recompute the price.
        /// </summary>
        void nastavcenu()
        {
            if (produkt != null)
            {
                var rok = UcetniRok.AktualniRok;
                var session = this.DataSpace.Session;
                if (rok != null && session != null)
                {
                    // The series comes from the current accounting year here. The save handler
                    // instead uses the year for today's date, so the two lookups can give
                    // different series near a year boundary.
                    var rada = RadaDokladu.DejRadu(typeof(ObjednavkaDosla), rok, kodradyOD, session);

                    {
                        // A warehouse set on the series' default template overwrites any warehouse
                        // already chosen. A null at any step of the chain leaves the current value
                        // unchanged.
                        var sklad = rada?.SablonaDefault?.SkladHodnota;
                        if (sklad != null)
                            this.skladLookup.Data = sklad;
                    }

                    if (LookupSubjekt.Data is Subjekt subjekt)
                    {
                        // The subject's own price list wins. The template's price list is used
                        // only when the subject has none, and if neither exists the price stays
                        // untouched.
                        if ((subjekt?.Cenik ?? rada?.SablonaDefault?.CenikHodnota) is Cenik cenik)
                        {
                            this.txtboxCena.Data = Cenik.DejCenuProduktuProSubjekt(session, produkt, subjekt, cenik, DateTime.Today);
                            // The caption shows whether the price list includes VAT ("s DPH") or
                            // excludes it ("bez DPH"), so the user knows how to read the price.
                            this.txtboxCena.Caption = "Cena " + (cenik.CenySDani ? "s DPH" : "bez DPH");
                        }
                    }
                    else
                    {
                        // With no subject selected, a generic item price from the template's price
                        // list is used instead of a subject-specific one.
                        if (rada?.SablonaDefault?.CenikHodnota is Cenik cenik)
                        {
                            this.txtboxCena.Data = Cenik.DejCenuPolozky(session, produkt, cenik, DateTime.Today);
                            this.txtboxCena.Caption = "Cena " + (cenik.CenySDani ? "s DPH" : "bez DPH");
                        }
                    }

                }
            }
        }

        public override void OnLoading()
        {
            base.OnLoading();
            nastavcenu();
        }

        /// <summary>
        /// Copies the display name, email and phone of the chosen subject into the editable text
        /// fields. The three checks are independent, so a subject that is not a Firma, Osoba or
        /// Pobocka leaves the previous values in place.
        /// </summary>
        void LookupSubjekt_DataChanged(object sender, EventArgs e)
        {
            if (LookupSubjekt.Data is Firma firma)
            {
                this.txtboxnazevSubjektu.Data = firma.Nazev;
                this.txtboxEmail.Data = firma.VychoziEmail?.Email;
                this.txtboxTelefon.Data = firma.VychoziTelefon?.Cislo;
            }
            if (LookupSubjekt.Data is Osoba osoba)
            {
                this.txtboxnazevSubjektu.Data = osoba.CeleJmeno;
                this.txtboxTelefon.Data = osoba.SoukromaVazba?.Telefon1?.Cislo;
                this.txtboxEmail.Data = osoba.SoukromaVazba?.Email?.Email;
            }
            if (LookupSubjekt.Data is Pobocka pobocka)
            {
                this.txtboxnazevSubjektu.Data = pobocka.ThisString;
                this.txtboxTelefon.Data = pobocka.VychoziTelefon?.Cislo;
                this.txtboxEmail.Data = pobocka.VychoziEmail?.Email;
            }
        }

        /// <summary>
        /// Mirrors the chosen warehouse's name. Clearing the lookup does not clear the name field.
        /// </summary>
        private void SkladLookup_DataChanged(object sender, EventArgs e)
        {
            if (skladLookup.Data is Sklad sklad)
            {
                txtboxNazevSkladu.Data = sklad.Nazev;
            }
        }

        /// <summary>
        /// The handler is async void, so everything, including the awaited email step, sits inside
        /// try/catch. Any failure is therefore shown to the user instead of escaping the event.
        /// </summary>
        private async void ButtonZapsat_Clicked(object sender, EventArgs e)
        {
            try
            {
                // All of these must hold at once: a loaded product, a selected subject and
                // warehouse, an int quantity above zero, a decimal price and a string note. An
                // empty note is allowed, because the field starts as an empty string.
                if (produkt != null &&
                    LookupSubjekt.Data is Subjekt subjekt &&
                    skladLookup.Data is Sklad sklad &&
                    SpinPocetVyrobku.Data is int mnozstvi &&
                    mnozstvi > 0 &&
                    txtboxCena.Data is decimal cena &&
                    txtboxPoznamka.Data is string Vkomentar
                    )
                {

                    SupervisorCore.ShowWaitWindow("Ukládám rezervační doklad ... ");

                    // The order is built in its own data space, separate from the form's session
                    // that the lookups read from.
                    using (var uow = new DatovyProstor())
                    {
                        var Protokol = "";
                        var rada = RadaDokladu.DejRadu(typeof(ObjednavkaDosla), UcetniRok.DejRokProDatum(DateTime.Today, uow), kodradyOD, uow);

                        // A series is rejected if it is missing or if its document type does not
                        // create ObjednavkaDosla. Problems are collected into Protokol rather than
                        // thrown.
                        if (rada == null || rada.TypDokladu?.ObjectDataType != typeof(ObjednavkaDosla))
                            Protokol += $"Nenalezena řada pro OD s kódem {kodradyOD}{Environment.NewLine}";
                        else
                        {
                            var od = Doklad.Poridit(rada) as ObjednavkaDosla;

                            if (od == null)
                                Protokol += $"Objednávku nejde vytvořit (neočekávána chyba){Environment.NewLine}";
                            else
                            {
                                // The subject, product and warehouse are fetched again by Oid into
                                // uow.Session. This makes the new order reference objects from its
                                // own session, not from the form's session.
                                od.Subjekt = uow.Session.GetObjectByKey<Subjekt>(subjekt.Oid);

                                // Name, email and phone replace the order's values only when they
                                // are not blank. Otherwise whatever Doklad.Poridit filled in from
                                // the series stays.
                                if (txtboxnazevSubjektu.Data is string jm && !string.IsNullOrWhiteSpace(jm))
                                    od.PravniSubjektJmeno = jm;

                                if (txtboxEmail.Data is string email && !string.IsNullOrWhiteSpace(email))
                                    od.ProvozovnaKontaktniEmail = email;

                                if (txtboxTelefon.Data is string telefon && !string.IsNullOrWhiteSpace(telefon))
                                    od.ProvozovnaKontaktniTelefon = telefon;
                                od.Popis = txtboxPoznamka.Data?.ToString();

                                // The single product requirement carries the confirmed quantity,
                                // the note, the entered price as revenue, and a discount of zero.
                                var po = new PozadavekNaProdukt(uow);
                                od.PozadavkyNaProdukt.Add(po);
                                po.Produkt = uow.Session.GetObjectByKey<Produkt>(produkt.Oid);
                                po.Sklad = uow.Session.GetObjectByKey<Sklad>(sklad.Oid);
                                po.PotvrzeneMnozstvi = mnozstvi;
                                po.Poznamka = Vkomentar;
                                po.CenaVynos = cena;
                                po.Sleva = 0;

                                // Printing and emailing happen only after a successful save. If
                                // the save fails, the data space's exception message is appended
                                // to Protokol.
                                if (uow.Save(true))
                                {
                                    if (checkboxTisk?.Checked ?? false)
                                    {
                                        SupervisorCore.ShowWaitWindow("Probíha tisk ... ");
                                        od?.Vytisknout();
                                    }

                                    if (checkboxEmail?.Checked ?? false)
                                    {
                                        SupervisorCore.ShowWaitWindow("Generuji přílohu a odesílám emailem ... ");
                                        // Runs the platform action "odeslidoc" with the report
                                        // returned by AplikaceHelper.DejReport for this order.
                                        await SupervisorCore.PlatformSuperVisor.RunAction("odeslidoc", od, AplikaceHelper.DejReport(od, null));
                                    }
                                }
                                else Protokol += $"OD nejde uložit{Environment.NewLine}{uow.Exception?.Message}" + Environment.NewLine;
                            }
                        }
                        // Collected problems are shown once, and the dialog is closed afterwards
                        // even when the order could not be created.
                        if (!String.IsNullOrWhiteSpace(Protokol))
                        {
                            SupervisorCore.ShowDialogMessage(Protokol, "");
                        }
                        Close(true, false);
                    }
                }
                else SupervisorCore.ShowDialogMessage("Nekompletní zadání", "");
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                // Runs on every path, including the incomplete-input branch and exceptions, so the
                // wait window never stays open.
                SupervisorCore.HideWaitForm();
            }

        }

        /// <summary>
        /// Fixed window title ("Rezervační objednávka").
        /// </summary>
        public override string GetCaption()
        {
            return "Rezervační objednávka";
        }
    }
}
