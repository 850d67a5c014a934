/*
 * Lets the user overwrite the personal data of one subject and of its documents in memory, with a
 * fixed replacement text. Init builds a name field and two rows of checkboxes, all ticked by
 * default; the button's click handler does all the work. The handler reads each checkbox, rewrites
 * the subject's own fields and contacts, then queries the documents that belong to the subject and
 * rewrites their fields. Every value passes through CimPrepsatUdajeGDPR, and the outcome or error
 * is shown in a message dialog. The Subjekt property must be set before the button is clicked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using DevExpress.Spreadsheet;
using Alvilia.Komunikace;
using System.Text.Json;
namespace Alvilia.Aplikace
{
    /// <summary>
    /// Dialog nested in another form. The chkKar* boxes decide which fields of the subject itself
    /// are rewritten, and the chkDok* boxes decide which fields on its documents are rewritten.
    /// </summary>
    public class DialogAnonymizaceUdaju : FormKlasik
    {
        AXTextDataField txtNazevSubjektu;
        AXButtonDataField ButtonVykonat;
        AXCheckBoxControl chkKarJmeno;
        AXCheckBoxControl chkKarUlice;
        AXCheckBoxControl chkKarTelefon;
        AXCheckBoxControl chkKarEmail;
        AXCheckBoxControl chkKarIcDic;
        AXCheckBoxControl chkKarBU;
        AXCheckBoxControl chkKarSmlouva;

        AXCheckBoxControl chkDokJmeno;
        AXCheckBoxControl chkDokUlice;
        AXCheckBoxControl chkDokTelefon;
        AXCheckBoxControl chkDokEmail;
        AXCheckBoxControl chkDokIcDic;
        AXCheckBoxControl chkDokBU;
        AXCheckBoxControl chkDokSmlouva;

        /// <summary>
        /// Replacement for non-blank strings. It is also quoted in the success message, so changing
        /// it changes both.
        /// </summary>
        public string textVymaz = "xxxxx";
        public List<int> listOid;

        private Subjekt _subjekt;
        /// <summary>
        /// The setter also refreshes the name field when Init has already created it. Init covers
        /// the opposite order, so the subject may be assigned before or after Init.
        /// </summary>
        public Subjekt Subjekt
        {
            get => _subjekt;
            set
            {
                
                if(txtNazevSubjektu != null)
                    txtNazevSubjektu.Data = value?.ToString();

                _subjekt = value;
            }
        }
        public DialogAnonymizaceUdaju(AXFormTask task = null) : base(task) {}

        protected override void Init()
        {
            base.Init();

            txtNazevSubjektu = new AXTextDataField(this, nameof(txtNazevSubjektu)) { Caption = "Název subjektu" };
            Add(txtNazevSubjektu);
            if (Subjekt != null)
            {
                // Init shows ThisString here, while the setter shows ToString().
                txtNazevSubjektu.Data = Subjekt.ThisString;
            }

            // Every box starts ticked, so by default the click handler rewrites every category it
            // handles.
            chkKarJmeno = new AXCheckBoxControl(this, nameof(chkKarJmeno)) { Caption = "Jméno", Data = true, Enabled= true };
            Add(chkKarJmeno);

            chkKarUlice = new AXCheckBoxControl(this, nameof(chkKarUlice)) { Caption = "Ulice", Data = true };
            Add(chkKarUlice);

            chkKarTelefon = new AXCheckBoxControl(this, nameof(chkKarTelefon)) { Caption = "Telefonní čísla", Data = true };
            Add(chkKarTelefon);

            chkKarEmail = new AXCheckBoxControl(this, nameof(chkKarEmail)) { Caption = "Emaily", Data = true };
            Add(chkKarEmail);

            chkKarIcDic = new AXCheckBoxControl(this, nameof(chkKarIcDic)) { Caption = "IČ, DIČ", Data = true };
            Add(chkKarIcDic);

            chkKarBU = new AXCheckBoxControl(this, nameof(chkKarBU)) { Caption = "Bankovní účty", Data = true };
            Add(chkKarBU);

            chkKarSmlouva = new AXCheckBoxControl(this, nameof(chkKarSmlouva)) { Caption = "Smlouva", Data = true };
            Add(chkKarSmlouva);

            chkDokJmeno = new AXCheckBoxControl(this, nameof(chkDokJmeno)) { Caption = "Jméno", Data = true };
            Add(chkDokJmeno);

            chkDokUlice = new AXCheckBoxControl(this, nameof(chkDokUlice)) { Caption = "Ulice", Data = true };
            Add(chkDokUlice);

            chkDokTelefon = new AXCheckBoxControl(this, nameof(chkDokTelefon)) { Caption = "Telefonní čísla", Data = true };
            Add(chkDokTelefon);

            chkDokEmail = new AXCheckBoxControl(this, nameof(chkDokEmail)) { Caption = "Emaily", Data = true };
            Add(chkDokEmail);

            chkDokIcDic = new AXCheckBoxControl(this, nameof(chkDokIcDic)) { Caption = "IČ, DIČ", Data = true };
            Add(chkDokIcDic);

            chkDokBU = new AXCheckBoxControl(this, nameof(chkDokBU)) { Caption = "Bankovní účty", Data = true };
            Add(chkDokBU);

            chkDokSmlouva = new AXCheckBoxControl(this, nameof(chkDokSmlouva)) { Caption = "Smlouva", Data = true };
            Add(chkDokSmlouva);

            ButtonVykonat = new AXButtonDataField(this, null) { Name = "ButtonDoplnit", Caption = "Vykonat" };
            Add(ButtonVykonat);
            // The click handler reads the checkbox values at click time, so changes made after
            // Init still count.
            ButtonVykonat.Clicked += ButtonVykonat_Clicked;


            this.IsNested=true;
        }

        /// <summary>
        /// Returns the "erased" form of a value typed as T. A non-blank string becomes textVymaz,
        /// for example "Novák" to "xxxxx". An int becomes 0 and a DateTime becomes
        /// DateTime.MinValue. An empty or whitespace string matches T, skips every branch and comes
        /// back unchanged. A value that is not a T, including null, returns default(T), so a null
        /// string stays null.
        /// </summary>
        private T CimPrepsatUdajeGDPR<T>(object udaj)
        {
            int cislo = 0;
            DateTime datumVymazu = DateTime.MinValue;
            if (udaj is T)
            {
                if (udaj is string && !string.IsNullOrWhiteSpace((string)udaj))
                {
                    udaj = textVymaz;
                }
                else if (udaj is int)
                {
                    udaj = cislo;
                }
                else if (udaj is DateTime)
                {
                    udaj = datumVymazu;
                }

                return (T)udaj;
            }
            else
                return default(T);

        }

        /// <summary>
        /// Works directly on the live subject and document objects, so nothing is undone if an
        /// exception stops the run partway. Fields already rewritten stay rewritten, which is why
        /// the error text advises against saving.
        /// </summary>
        private void ButtonVykonat_Clicked(object sender, EventArgs e)
        {
            // 1 Anonymizace na kartě subjektu

            string vysledek = "";

            try
            {
                
                // With no subject assigned, the first member access, such as Smlouva or Kontakty,
                // throws. The exception is caught and reported as an error.
                Subjekt subjekt = Subjekt;

                // Jména
                if ((bool)chkKarJmeno.Data)
                {
                    // Only Firma and Osoba names are handled. Another Subjekt type keeps its name
                    // even with the box ticked. For Osoba, the birth date is cleared together with
                    // the names.
                    if (subjekt is Firma fs) // Je firma
                    {
                        fs.Nazev = CimPrepsatUdajeGDPR<string>(fs.Nazev);
                        fs.Nazev1 = CimPrepsatUdajeGDPR<string>(fs.Nazev1);
                    }
                    else if(subjekt is Osoba os) // Je osoba
                    {
                        os.Jmeno = CimPrepsatUdajeGDPR<string>(os.Jmeno);
                        os.Prijmeni = CimPrepsatUdajeGDPR<string>(os.Prijmeni);
                        os.DatumNarozeni = CimPrepsatUdajeGDPR<DateTime>(os.DatumNarozeni);
                    }
                }

                // IČ, DIČ
                if ((bool)chkKarIcDic.Data && subjekt is Firma)
                {
                    Firma firma = (Firma)subjekt;
                    firma.Dic = CimPrepsatUdajeGDPR<string>(firma.Dic);
                    firma.Ico = CimPrepsatUdajeGDPR<string>(firma.Ico);
                }

                // Smlouva
                if ((bool)chkKarSmlouva.Data)
                {
                    subjekt.Smlouva = CimPrepsatUdajeGDPR<string>(subjekt.Smlouva);
                }

                // Bankovní účty
                if ((bool)chkKarBU.Data)
                {
                    // Both the account number and the IBAN are rewritten for every account in the
                    // collection.
                    foreach (var bu in subjekt.BankovniUcty)
                    {
                        bu.Cislo = CimPrepsatUdajeGDPR<string>(bu.Cislo);
                        bu.IBAN = CimPrepsatUdajeGDPR<string>(bu.IBAN);
                    }
                }

                // The loop always runs; each contact kind is checked against its own box. Postal
                // addresses, e-mail addresses and telephones are handled, and any other contact
                // type is left as is. The street box also covers the salutation and both addressee
                // lines.
                foreach (var kontakt in subjekt.Kontakty)
                {
                    if (kontakt is PostovniAdresa pa)
                    {
                        if ((bool)chkKarUlice.Data)
                        {
                            pa.Osloveni = CimPrepsatUdajeGDPR<string>(pa.Osloveni);
                            pa.Adresat1 = CimPrepsatUdajeGDPR<string>(pa.Adresat1);
                            pa.Adresat2 = CimPrepsatUdajeGDPR<string>(pa.Adresat2);
                            pa.Ulice = CimPrepsatUdajeGDPR<string>(pa.Ulice);
                            pa.CisloOrientacni = CimPrepsatUdajeGDPR<string>(pa.CisloOrientacni);
                            pa.CisloPopisne = CimPrepsatUdajeGDPR<string>(pa.CisloPopisne);
                        }
                    }
                    else if (kontakt is ElektronickaAdresa ea)
                    {
                        if ((bool)chkKarEmail.Data)
                        {
                            ea.Email = CimPrepsatUdajeGDPR<string>(ea.Email);
                        }
                    }
                    else if(kontakt is Telefon telefon)
                    {
                        if ((bool)chkKarTelefon.Data)
                        {
                            telefon.Cislo = CimPrepsatUdajeGDPR<string>(telefon.Cislo);
                        }
                    }

                }

                // Doklady

                if ((bool)chkDokJmeno.Data || (bool)chkDokUlice.Data || (bool)chkDokTelefon.Data || (bool)chkDokEmail.Data || (bool)chkDokIcDic.Data || (bool)chkDokSmlouva.Data || (bool)chkDokBU.Data)
                {
                    // Selects the documents whose Subjekt has the same Oid as the current subject.
                    var doklady = subjekt.DatovyProstor
                        .Query<Doklad>()
                        .Where(x => x.Subjekt.Oid == subjekt.Oid);

                    foreach (var doklad in doklady)
                    {

                        if ((bool)chkDokJmeno.Data)
                        {
                            doklad.PravniSubjektJmeno = CimPrepsatUdajeGDPR<string>(doklad.PravniSubjektJmeno);
                            doklad.PravniSubjektJmeno2 = CimPrepsatUdajeGDPR<string>(doklad.PravniSubjektJmeno2);
                        }

                        if ((bool)chkDokUlice.Data)
                        {
                            var ulice = doklad.SubjektSidlo;
                            // A document without a registered-office address is skipped for this
                            // category.
                            if (ulice != null)
                            {
                                ulice.Adresat1 = CimPrepsatUdajeGDPR<string>(ulice.Adresat1);
                                ulice.Adresat2 = CimPrepsatUdajeGDPR<string>(ulice.Adresat2);
                                ulice.Ulice = CimPrepsatUdajeGDPR<string>(ulice.Ulice);
                                ulice.CisloPopisne = CimPrepsatUdajeGDPR<string>(ulice.CisloPopisne);
                                ulice.CisloOrientacni = CimPrepsatUdajeGDPR<string>(ulice.CisloOrientacni);
                            }
                        }

                        if ((bool)chkDokTelefon.Data)
                        {
                            doklad.ProvozovnaKontaktniTelefon = CimPrepsatUdajeGDPR<string>(doklad.ProvozovnaKontaktniTelefon);
                        }

                        if ((bool)chkDokEmail.Data)
                        {
                            doklad.ProvozovnaKontaktniEmail = CimPrepsatUdajeGDPR<string>(doklad.ProvozovnaKontaktniEmail);
                        }

                        if ((bool)chkDokTelefon.Data)
                        {
                            doklad.ProvozovnaKontaktniTelefon = CimPrepsatUdajeGDPR<string>(doklad.ProvozovnaKontaktniTelefon);
                        }

                        if ((bool)chkDokIcDic.Data)
                        {
                            doklad.Ico = CimPrepsatUdajeGDPR<string>(doklad.Ico);
                            doklad.DIC = CimPrepsatUdajeGDPR<string>(doklad.DIC);
                        }

                        if ((bool)chkDokBU.Data)
                        {
                            // Only FakturaDosla and ZalohaDosla carry a bank account number here.
                            // Other document types keep theirs.
                            if (doklad is FakturaDosla fd)
                            {
                                fd.CisloBU = CimPrepsatUdajeGDPR<string>(fd.CisloBU);
                            }
                            else if (doklad is ZalohaDosla zd)
                            {
                                zd.CisloBU = CimPrepsatUdajeGDPR<string>(zd.CisloBU);
                            }
                        }
                    }
                }

                // The text tells the user the values are overwritten only in memory and become
                // permanent after the card is saved.
                vysledek = $"Zvolené osobní údaje {Environment.NewLine}byly přepsány hodnotou {textVymaz}.{Environment.NewLine}K trvalé anonymizaci dojde až po uložení karty.";
            }
            catch (Exception ex)
            {
                // Only the exception message is shown. The objects may already be partly changed
                // at this point.
                vysledek = $"Chyba v průběhu anonymizace:{Environment.NewLine}{ex.Message}{Environment.NewLine}Doporučujeme neukládat kartu.o uložení karty.";
            }

            // Reached on both paths, so the user always sees either the success text or the error
            // text.
            SupervisorCore.ShowDialogMessage(vysledek, "");
        }


        /// <summary>
        /// Title shown for the dialog.
        /// </summary>
        public override string GetCaption()
        {
            return "Anonymizace osobních údajů";
        }
    }
}
