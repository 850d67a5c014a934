/*
 * Shows one asset's inventory number, name, current person and current location, and lets the user
 * pick a new person, a new location or both, with a note and an effective date. Saving creates a
 * ZmenaMajetku change document with one line in its own DatovyProstor. The caller must assign
 * MajetekOid before Init runs and kodradyZmeny before the user saves. Init builds the controls and
 * loads the asset from DataSpace.Session. The two lookup handlers copy the chosen name into a
 * display field. The click handler validates the input, builds and saves the document, reports any
 * errors and closes the dialog.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using System;
using System.Linq;
namespace Alvilia.Aplikace
{

    /// <summary>
    /// Dialog pro rychlou změnu umístění majetku
    /// </summary>
    public class DialogRychlaZmenaUmisteniMajetku : FormKlasik
    {
        private AXButtonDataField ButtonZapsat;
        private AXLookUpControl mistoLookup;
        private AXLookUpControl LookupOsoba;
        private AXTextDataField txtboxKodMajetku;
        private AXTextDataField txtboxNazevMajetku;
        private AXTextDataField txtboxOsobaNyni;
        private AXTextDataField txtboxMistoNyni;
        private AXTextDataField txtboxNazevUmisteniNove;
        private AXTextDataField txtboxNazevOsobaNova;
        private AXTextDataField txtboxPoznamka;
        private AXDateTimeDataField datetimecontrolKeDni;

        /// <summary>
        /// Read only once, at the end of Init; zero or a negative value skips loading, so majetek
        /// stays null and saving ends with "Nekompletní zadání".
        /// </summary>
        public int MajetekOid;

        public DialogRychlaZmenaUmisteniMajetku(AXFormTask task = null) : base(task)
        {
        }

        /// <summary>
        /// Belongs to DataSpace.Session; the click handler only uses its Oid and JeDrobny and
        /// fetches its own copy by key for the document line.
        /// </summary>
        private Majetek majetek;
        /// <summary>
        /// Series code passed to RadaDokladu.DejRadu; when no matching series exists, the click
        /// handler reports it and closes without saving anything.
        /// </summary>
        public string kodradyZmeny;

        protected override void Init()
        {
            base.Init();

            // ===== BĚŽNÉ HODNOTY =====

            txtboxKodMajetku = new AXTextDataField(this, "txtboxKodMajetku");
            txtboxKodMajetku.Caption = "Inventární číslo";
            txtboxKodMajetku.Data = "";
            this.Add(txtboxKodMajetku);

            txtboxNazevMajetku = new AXTextDataField(this, "txtboxNazevMajetku");
            txtboxNazevMajetku.Caption = "Název majetku";
            txtboxNazevMajetku.Data = "";
            this.Add(txtboxNazevMajetku);

            txtboxOsobaNyni = new AXTextDataField(this, "txtboxOsobaNyni");
            txtboxOsobaNyni.Caption = "Na osobě";
            txtboxOsobaNyni.Data = "";
            this.Add(txtboxOsobaNyni);

            txtboxMistoNyni = new AXTextDataField(this, "txtboxMistoNyni");
            txtboxMistoNyni.Caption = "Na místě";
            txtboxMistoNyni.Data = "";
            this.Add(txtboxMistoNyni);

            // ===== NOVÉ HODNOTY =====

            LookupOsoba = new AXLookUpControl(this, "LookupOsoba");
            LookupOsoba.Caption = "Osoba";
            // Both the class info and the member info point to Osoba, and the handlers below only
            // act when Data is actually an Osoba.
            LookupOsoba.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(Osoba));
            LookupOsoba.DataMemberInfo = new AXMemberInfo(typeof(Osoba));
            LookupOsoba.AlwaysEditable = true;
            LookupOsoba.DataChanged += LookupOsoba_DataChanged;
            this.Add(LookupOsoba);

            // Display only: LookupOsoba_DataChanged fills it, and saving never reads it.
            txtboxNazevOsobaNova = new AXTextDataField(this, "txtboxNazevOsobaNova");
            txtboxNazevOsobaNova.Caption = "Na osobu";
            txtboxNazevOsobaNova.Data = "";
            this.Add(txtboxNazevOsobaNova);


            mistoLookup = new AXLookUpControl(this, "mistoLookup");
            mistoLookup.Caption = "Umístění";
            mistoLookup.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(UmisteniMajetku));
            mistoLookup.DataMemberInfo = new AXMemberInfo(typeof(UmisteniMajetku));
            mistoLookup.DataChanged += mistoLookup_DataChanged;
            mistoLookup.AlwaysEditable = true;
            this.Add(mistoLookup);

            txtboxNazevUmisteniNove = new AXTextDataField(this, "txtboxNazevUmisteni");
            txtboxNazevUmisteniNove.Caption = "Na umístění";
            txtboxNazevUmisteniNove.Data = "";
            this.Add(txtboxNazevUmisteniNove);


            txtboxPoznamka = new AXTextDataField(this, "txtboxPoznamka");
            txtboxPoznamka.Caption = "Poznámka";
            txtboxPoznamka.Data = "";
            txtboxPoznamka.AlwaysEditable = true; 
            this.Add(txtboxPoznamka);

            datetimecontrolKeDni = new AXDateTimeDataField(this, "datetimecontrolKeDni");
            // Defaults to today; on save a Data value that is not a DateTime also falls back to
            // today.
            datetimecontrolKeDni.Data = DateTime.Today;
            datetimecontrolKeDni.Caption = "Změna od dne";
            datetimecontrolKeDni.AlwaysEditable = true;
            datetimecontrolKeDni.Enabled = true;
            this.Add(datetimecontrolKeDni);




            // ===== TLAČÍTKO =====

            ButtonZapsat = new AXButtonDataField(this) { Name = "ButtonZapsat" };
            ButtonZapsat.Caption = "Uložit";
            ButtonZapsat.Clicked += ButtonZapsat_Clicked; ;
            this.Add(ButtonZapsat);


            // Runs after every control exists, because it writes the current values into their
            // Data.
            if (MajetekOid > 0)
            {
                // FirstOrDefault yields null for an unknown Oid, which leaves the four fields
                // empty.
                majetek = DataSpace.Session.Query<Majetek>().FirstOrDefault(x => x.Oid == MajetekOid);
                if (majetek != null)
                {
                    txtboxKodMajetku.Data = majetek.Cislo;
                    txtboxNazevMajetku.Data = majetek.Nazev;
                    txtboxOsobaNyni.Data = majetek.NaOsobeJmeno;
                    // An asset without a location leaves the field null instead of throwing.
                    txtboxMistoNyni.Data = majetek.NaMiste?.Nazev;



                }



            }
        }

        /// <summary>
        /// When the lookup is cleared or holds no Osoba, the previously shown name stays in
        /// txtboxNazevOsobaNova.
        /// </summary>
        private void LookupOsoba_DataChanged(object sender, EventArgs e)
        {
            if (LookupOsoba.Data is Osoba os)
            {
                txtboxNazevOsobaNova.Data = os.CeleJmeno;
            }
        }

        /// <summary>
        /// Like the person lookup, a cleared selection keeps the old name in
        /// txtboxNazevUmisteniNove.
        /// </summary>
        private void mistoLookup_DataChanged(object sender, EventArgs e)
        {
            if (mistoLookup.Data is UmisteniMajetku um)
            {
                txtboxNazevUmisteniNove.Data = um.Nazev;
            }
        }

        private void ButtonZapsat_Clicked(object sender, EventArgs e)
        {
            try
            {


                if (majetek != null)
                {
                    // At least one target must be chosen; the other may stay empty, and the
                    // matching property of the line is then left unset.
                    if ( (LookupOsoba.Data is Osoba) || (mistoLookup.Data  is UmisteniMajetku))
                    {
                        // The finally block hides it again, including after a validation message
                        // or an exception.
                        SupervisorCore.ShowWaitWindow("Ukládám doklad ... ");

                        // The document is built and saved in a data space separate from
                        // DataSpace.Session, which the dialog uses, and that data space is
                        // disposed when the using block ends.
                        using (var datovyProstor = new DatovyProstor())
                        {
                            var chybovaHlaska = "";
                            // The accounting year is found for today's date, whatever date is
                            // chosen in datetimecontrolKeDni.
                            var rada = RadaDokladu.DejRadu(typeof(Aplikace.ZmenaMajetku), UcetniRok.DejRokProDatum(DateTime.Today, datovyProstor), kodradyZmeny, datovyProstor);
                            // Rejects both a missing series and a series whose document type holds
                            // a type other than ZmenaMajetku.
                            if (rada == null || rada.TypDokladu?.ObjectDataType != typeof(Aplikace.ZmenaMajetku))
                            {
                                chybovaHlaska += $"Nenalezena řada pro změnový doklad s kódem {kodradyZmeny}{Environment.NewLine}";
                            }
                            else
                            {
                                var doklad = Doklad.Poridit(rada);
                                // The pattern check both guards the type and binds zmenaMajetku,
                                // so a null from Poridit also lands in the error branch.
                                if (!(doklad is Aplikace.ZmenaMajetku zmenaMajetku))
                                {
                                    chybovaHlaska += $"Změnový doklad nejde vytvořit (neočekávána chyba){Environment.NewLine}";
                                }
                                else
                                {
                                    var datumDokladu = DateTime.Today;
                                    if (datetimecontrolKeDni.Data is DateTime datumZapis)
                                    {
                                        datumDokladu = datumZapis;
                                    }

                                    // Copies the asset's JeDrobny flag onto the document, true or
                                    // false.
                                    if (majetek.JeDrobny)
                                    {
                                        zmenaMajetku.JeDrobny = true;
                                    }
                                    else
                                    {
                                        zmenaMajetku.JeDrobny = false;
                                    }

                                    zmenaMajetku.Popis = (txtboxPoznamka.Data)?.ToString();


                                    // The line is created in datovyProstor and linked to the
                                    // document before its properties are set.
                                    var radek = new RadekZmenaMajetku(datovyProstor);
                                    zmenaMajetku.Radky.Add(radek);
                                    // XPO objects from different sessions cannot be mixed, so the
                                    // asset, person and location are each fetched again by Oid in
                                    // datovyProstor.
                                    radek.Majetek = datovyProstor.Session.GetObjectByKey<Majetek>(majetek.Oid);
                                    // Takes the first change kind whose Kod is "49"; if none
                                    // exists, DruhZmeny stays null.
                                    radek.DruhZmeny = datovyProstor.Session.Query<DruhZmenyMajetku>().FirstOrDefault(x => x.Kod == "49");
                                    var osoba = LookupOsoba.Data as Osoba;
                                    if (osoba != null)
                                    {
                                        radek.Osoba = datovyProstor.Session.GetObjectByKey<Osoba>(osoba.Oid);
                                    }
                                    var umisteniNove = mistoLookup.Data as UmisteniMajetku;
                                    if (umisteniNove != null)
                                    {
                                        radek.Umisteni = datovyProstor.Session.GetObjectByKey<UmisteniMajetku>(umisteniNove.Oid);
                                    }
                                    radek.DatumZmeny = datumDokladu;

                                    // On failure the data space's exception message, if any, is
                                    // appended to the collected errors.
                                    if (!datovyProstor.Save(true))
                                    {
                                        chybovaHlaska += $"Doklad změny nejde uložit{Environment.NewLine}{datovyProstor.Exception?.Message}" + Environment.NewLine;
                                    }
                                }
                            }
                            // Errors from every branch collect in one string and are shown
                            // together.
                            if (!String.IsNullOrWhiteSpace(chybovaHlaska))
                            {
                                SupervisorCore.ShowDialogMessage(chybovaHlaska);
                            }
                            // Closes in every case, even after an error, which discards the user's
                            // input.
                            this.Close();
                        }



                    }
                    else
                    {
                        // Reached when neither a person nor a location is selected.
                        SupervisorCore.ShowDialogMessage("Nekompletní zadání");
                    }

                }
                else
                {
                    // Reached when the asset was not loaded in Init.
                    SupervisorCore.ShowDialogMessage("Nekompletní zadání");
                }



            }
            catch (Exception ex)
            {
                // An exception thrown before Close keeps the dialog open with its input.
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }


        }

        public override string GetCaption()
        {
            return "Změna umístění majetku";
        }
    }
}
