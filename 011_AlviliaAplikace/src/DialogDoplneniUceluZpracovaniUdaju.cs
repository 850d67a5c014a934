/*
 * Lets the user choose four processing purposes (purchase or sales, customer or representative)
 * and which document types count. For each subject in listOid that exists and has the GDPR flag
 * set, it creates or widens the subject's purpose records from the dates of its earliest and
 * latest matching documents. Init builds the controls and preselects each purpose from the code
 * stored in the settings. The Doplnit click handler does all edits in one new DatovyProstor, saves
 * once at the end, and only after a successful save writes the chosen purpose codes back to the
 * settings. listOid and PocetVybarnychSubjektu must be set before the button is clicked.
 */
using System.Collections.Generic;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
    public class DialogDoplneniUceluZpracovaniUdaju : FormKlasik
    {
        private AXButtonDataField ButtonDoplnit;
        private AXTextDataField txtPocetSubjektu;
        private AXLookUpControl HledacekUcelyNakupZakaznik;
        private AXLookUpControl HledacekUcelyNakupZastupce;
        private AXLookUpControl HledacekUcelyProdejZakaznik;
        private AXLookUpControl HledacekUcelyProdejZastupce;
        private AXCheckBoxControl chkNA;
        private AXCheckBoxControl chkOD;
        private AXCheckBoxControl chkDL;
        private AXCheckBoxControl chkZV;
        private AXCheckBoxControl chkFV;
        private AXCheckBoxControl chkOV;
        private AXCheckBoxControl chkPR;
        private AXCheckBoxControl chkFD;
        private AXCheckBoxControl chkZD;

        /// <summary>
        /// Backing value for PocetVybarnychSubjektu; it is only displayed and used as the
        /// denominator of the progress text, while the loop itself runs over listOid.
        /// </summary>
        private int _pocetVybarnychSubjektu;

        /// <summary>
        /// Oids of the subjects to process, iterated by the click handler; if it is null the
        /// foreach throws, and the catch block reports it through ShowException.
        /// </summary>
        public List<int> listOid;
        public DialogDoplneniUceluZpracovaniUdaju(Torravio.Framework.AXFormTask task = null)
            : base(task)
        {
        }

        /// <summary>
        /// Count shown to the user. A value set before Init is stored only, because the text field
        /// does not exist yet; Init then copies it into the field. For example, setting 5 before
        /// Init and 7 afterwards shows 5 and then "7".
        /// </summary>
        public int PocetVybarnychSubjektu
        {
            get => _pocetVybarnychSubjektu;
            set
            {
                // Returns early for an unchanged value, so the text field is not rewritten with
                // the same number.
                if(_pocetVybarnychSubjektu == value)
                {
                    return;
                }
                // Skips the display update while the field is not yet created by Init or its Data
                // is still null; the backing value is updated either way.
                if (txtPocetSubjektu?.Data != null)
                {
                    txtPocetSubjektu.Data = value.ToString();
                }
                _pocetVybarnychSubjektu = value;
            }
        }
        protected override void Init()
        {
            base.Init();
            txtPocetSubjektu = new AXTextDataField(this, "pocetSubjektu");
            txtPocetSubjektu.Caption = "Pro vybarné subjekty";
            // Carries over a count assigned before Init; later changes arrive as strings through
            // the property setter.
            txtPocetSubjektu.Data = PocetVybarnychSubjektu;
            Add(txtPocetSubjektu);

            HledacekUcelyNakupZakaznik = new AXLookUpControl(this, "HledecekUcely");
            HledacekUcelyNakupZakaznik.Caption = "Účel nákup zákazník";

            // All four lookups list UcelZpracovaniUdaju objects and stay editable; each one's
            // selected value is read by type in the click handler.
            HledacekUcelyNakupZakaznik.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(Alvilia.Aplikace.UcelZpracovaniUdaju));
            HledacekUcelyNakupZakaznik.DataMemberInfo = new(typeof(Alvilia.Aplikace.UcelZpracovaniUdaju));

            HledacekUcelyNakupZakaznik.AlwaysEditable = true;
            this.Add(HledacekUcelyNakupZakaznik);

            HledacekUcelyNakupZastupce = new AXLookUpControl(this, "HledacekUcelyNakupZastupce");
            HledacekUcelyNakupZastupce.Caption = "Účel nákup zástupce";

            HledacekUcelyNakupZastupce.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(Alvilia.Aplikace.UcelZpracovaniUdaju));
            HledacekUcelyNakupZastupce.DataMemberInfo = new(typeof(Alvilia.Aplikace.UcelZpracovaniUdaju));

            HledacekUcelyNakupZastupce.AlwaysEditable = true;
            this.Add(HledacekUcelyNakupZastupce);


            HledacekUcelyProdejZakaznik = new AXLookUpControl(this, "HledacekUcelyProdejZakaznik");
            HledacekUcelyProdejZakaznik.Caption = "Účel prodej zákazník";

            HledacekUcelyProdejZakaznik.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(Alvilia.Aplikace.UcelZpracovaniUdaju));
            HledacekUcelyProdejZakaznik.DataMemberInfo = new(typeof(Alvilia.Aplikace.UcelZpracovaniUdaju));

            HledacekUcelyProdejZakaznik.AlwaysEditable = true;
            this.Add(HledacekUcelyProdejZakaznik);

            HledacekUcelyProdejZastupce = new AXLookUpControl(this, "HledacekUcelyProdejZastupce");
            HledacekUcelyProdejZastupce.Caption = "Účel prodej zástupce";

            HledacekUcelyProdejZastupce.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(Alvilia.Aplikace.UcelZpracovaniUdaju));
            HledacekUcelyProdejZastupce.DataMemberInfo = new(typeof(Alvilia.Aplikace.UcelZpracovaniUdaju));

            HledacekUcelyProdejZastupce.AlwaysEditable = true;
            this.Add(HledacekUcelyProdejZastupce);

            // Each lookup is preselected from the settings by matching Kod, and the first match
            // wins. An empty or whitespace setting, or a code with no matching purpose, leaves the
            // lookup empty. These queries use the dialog's own DatovyProstor, not the space the
            // click handler creates.
            if (!string.IsNullOrWhiteSpace(SupervisorKlasikCore.Nastaveni.UcelZpracovaniNakupPartner))
            {
                var ucel= this.DatovyProstor.Query<UcelZpracovaniUdaju>().Where(x => x.Kod == SupervisorKlasikCore.Nastaveni.UcelZpracovaniNakupPartner).FirstOrDefault();
                if (ucel != null) HledacekUcelyNakupZakaznik.Data = ucel;
            }
            if (!string.IsNullOrWhiteSpace(SupervisorKlasikCore.Nastaveni.UcelZpracovaniNakupZastupce))
            {
                var ucel = this.DatovyProstor.Query<UcelZpracovaniUdaju>().Where(x => x.Kod == SupervisorKlasikCore.Nastaveni.UcelZpracovaniNakupZastupce).FirstOrDefault();
                if (ucel != null) HledacekUcelyNakupZastupce.Data = ucel;
            }
            if (!string.IsNullOrWhiteSpace(SupervisorKlasikCore.Nastaveni.UcelZpracovaniProdejPartner))
            {
                var ucel = this.DatovyProstor.Query<UcelZpracovaniUdaju>().Where(x => x.Kod == SupervisorKlasikCore.Nastaveni.UcelZpracovaniProdejPartner).FirstOrDefault();
                if (ucel != null) HledacekUcelyProdejZakaznik.Data = ucel;
            }
            if (!string.IsNullOrWhiteSpace(SupervisorKlasikCore.Nastaveni.UcelZpracovaniProdejZastupce))
            {
                var ucel = this.DatovyProstor.Query<UcelZpracovaniUdaju>().Where(x => x.Kod == SupervisorKlasikCore.Nastaveni.UcelZpracovaniProdejZastupce).FirstOrDefault();
                if (ucel != null) HledacekUcelyProdejZastupce.Data = ucel;
            }

            // Nine document-type checkboxes, all checked by default. NA, OD, DL, FV and ZV feed
            // the sales passes; OV, PR, FD and ZD feed the purchase passes of the click handler.
            this.chkNA = new AXCheckBoxControl(this, "chkNA");
            this.chkNA.Caption = "Nabídky";
            chkNA.Data = true;
            chkNA.Enabled = true;
            this.Add(chkNA);

            this.chkOD = new AXCheckBoxControl(this, "chkOD");
            this.chkOD.Caption = "Objednávky došlé";
            chkOD.Data = true;
            this.Add(chkOD);

            this.chkDL = new AXCheckBoxControl(this, "chkDL");
            this.chkDL.Caption = "Dodací listy";
            chkDL.Data = true;
            this.Add(chkDL);

            this.chkFV = new AXCheckBoxControl(this, "chkFV");
            this.chkFV.Caption = "Faktury vystavené";
            chkFV.Data = true;
            this.Add(chkFV);

            this.chkZV = new AXCheckBoxControl(this, "chkZV");
            this.chkZV.Caption = "Zálohy vystavené";
            chkZV.Data = true;
            this.Add(chkZV);

            this.chkOV = new AXCheckBoxControl(this, "chkOV");
            this.chkOV.Caption = "Objednávky vystavené";
            chkOV.Data = true;
            this.Add(chkOV);

            this.chkPR = new AXCheckBoxControl(this, "chkPR");
            this.chkPR.Caption = "Příjemky";
            chkPR.Data = true;
            this.Add(chkPR);

            this.chkFD = new AXCheckBoxControl(this, "chkFD");
            this.chkFD.Caption = "Faktury došlé";
            chkFD.Data = true;
            this.Add(chkFD);

            this.chkZD = new AXCheckBoxControl(this, "chkZD");
            this.chkZD.Caption = "Zálohy došlé";
            chkZD.Data = true;
            this.Add(chkZD);

            this.ButtonDoplnit = new AXButtonDataField(this, null);
            this.ButtonDoplnit.Name = "ButtonDoplnit";
            this.ButtonDoplnit.Caption = "Doplnit";
            Add(ButtonDoplnit);

            // The whole fill-in runs only from this button; Init only prepares the controls.
            ButtonDoplnit.Clicked += ButtonDoplnit_Clicked;

            IsNested = true;
        }

        /// <summary>
        /// Ends by hiding the wait window in every case. A save failure shows the space's exception
        /// message, and any thrown exception goes to ShowException, in which case nothing is saved
        /// and no settings are changed.
        /// </summary>
        private void ButtonDoplnit_Clicked(object? sender, EventArgs e)
        {
            try
            {
                // Every record created or changed below belongs to this space and is persisted
                // only by the single Ulozit call after the loop, so an exception mid-loop means
                // Ulozit is never reached.
                using (DatovyProstor space = new DatovyProstor())
                {
                    // pocet counts subjects that got at least one purpose filled; vybranyPocet
                    // counts every listed Oid, including skipped ones, for the progress text.
                    int pocet = 0;
                    int vybranyPocet = 0;

                    
                    foreach (int oidSubjektu in listOid)
                    {
                        vybranyPocet++;
                        // Shows progress such as "Zpracováno 3/10 subjektů" when the third of ten
                        // Oids starts.
                        SupervisorKlasikCore.ShowWaitWindow($"Zpracováno {vybranyPocet}/{PocetVybarnychSubjektu} subjektů");
                        var subjekt = space.Query<Subjekt>().Where(x => x.Oid == oidSubjektu).FirstOrDefault();
                        // Oids with no subject, or subjects without the GDPR flag, are skipped but
                        // still counted in the progress.
                        if (subjekt != null && subjekt.GDPR)
                        {

                            // Set when any of the four passes finds documents, so a subject adds
                            // at most one to pocet.
                            bool bylDoplnen = false;

                            // úpravy dokladů - navázané na uživatele
                            for (int i = 0; i < 4; i++)
                            {
                                List<int> datainfos = new List<int>();

                                int oidSubjektuDokladu = 0;
                                // Passes 0 and 2 look at the subject's own documents. Passes 1 and
                                // 3 look at the documents of the company, and only when the
                                // subject is an Osoba with a Firma; otherwise the Oid stays 0 and
                                // the check further down skips the pass.
                                if (i == 0 || i == 2)
                                { 
                                    oidSubjektuDokladu = oidSubjektu; 
                                }
                                else if (subjekt is Osoba && subjekt.Firma != null)
                                {
                                    oidSubjektuDokladu = subjekt.Firma.Oid; 
                                }

                                // Passes 0 and 1 use the purchase document types, and passes 2 and
                                // 3 the sales ones. If no box of the group is checked the list is
                                // empty, no document matches, and the pass changes nothing.
                                if(i <= 1)
                                {
                                    if (chkOV.Checked == true) datainfos.Add(SupervisorKlasikCore.DejKlicDataInfa(typeof(ObjednavkaVystavena)));
                                    if (chkPR.Checked == true) datainfos.Add(SupervisorKlasikCore.DejKlicDataInfa(typeof(Prijemka)));
                                    if (chkFD.Checked == true) datainfos.Add(SupervisorKlasikCore.DejKlicDataInfa(typeof(FakturaDosla)));
                                    if (chkZD.Checked == true) datainfos.Add(SupervisorKlasikCore.DejKlicDataInfa(typeof(ZalohaDosla)));

                                }
                                else
                                {
                                    if (chkNA.Checked == true) datainfos.Add(SupervisorKlasikCore.DejKlicDataInfa(typeof(Nabidka)));
                                    if (chkOD.Checked == true) datainfos.Add(SupervisorKlasikCore.DejKlicDataInfa(typeof(ObjednavkaDosla)));
                                    if (chkDL.Checked == true) datainfos.Add(SupervisorKlasikCore.DejKlicDataInfa(typeof(DodaciList)));
                                    if (chkFV.Checked == true) datainfos.Add(SupervisorKlasikCore.DejKlicDataInfa(typeof(FakturaVystavena)));
                                    if (chkZV.Checked == true) datainfos.Add(SupervisorKlasikCore.DejKlicDataInfa(typeof(ZalohaVystavena)));

                                }

                                UcelZpracovaniUdaju ucel = null;

                                int ucelOid = 0;

                                // The pass index picks the lookup: 0 purchase customer, 1 purchase
                                // representative, 2 sales customer, 3 sales representative. An
                                // empty lookup leaves ucelOid at 0, so the pass is skipped.
                                if (i == 0)
                                {
                                    if (HledacekUcelyNakupZakaznik.Data is UcelZpracovaniUdaju)
                                    {
                                        ucelOid = (HledacekUcelyNakupZakaznik.Data as UcelZpracovaniUdaju).Oid;
                                    }
                                }
                                else if (i == 1)
                                {
                                    if (HledacekUcelyNakupZastupce.Data is UcelZpracovaniUdaju)
                                    {
                                        ucelOid = (HledacekUcelyNakupZastupce.Data as UcelZpracovaniUdaju).Oid;
                                    }
                                }
                                else if (i == 2)
                                {
                                    if (HledacekUcelyProdejZakaznik.Data is UcelZpracovaniUdaju)
                                    {
                                        ucelOid = (HledacekUcelyProdejZakaznik.Data as UcelZpracovaniUdaju).Oid;
                                    }
                                }
                                else if (i == 3)
                                {
                                    if (HledacekUcelyProdejZastupce.Data is UcelZpracovaniUdaju)
                                    {
                                        ucelOid = (HledacekUcelyProdejZastupce.Data as UcelZpracovaniUdaju).Oid;
                                    }
                                }

                                if(ucelOid!=0 && oidSubjektuDokladu!=0)
                                {
                                    // The purpose is fetched by Oid from the handler's space, so
                                    // the record created below refers to an object of the same
                                    // space that is saved.
                                    ucel = space.Query<UcelZpracovaniUdaju>().Where(x => x.Oid == ucelOid).FirstOrDefault();
                                    // DobaPlatnosti is applied as a number of years via AddYears
                                    // to the latest document date.
                                    int odd = ucel.DobaPlatnosti;
                                    // The record is looked up on the subject itself, even in the
                                    // representative passes where the documents belong to the
                                    // company; if several match, the first is used.
                                    var pOU = subjekt.UcelyZpracovani.Where(x => x.Ucel.Oid == ucel.Oid).FirstOrDefault();
                                    // firstDoc and lastDoc are the earliest and latest documents
                                    // of the chosen types for the owner, by Datum; only the
                                    // display string and the date are fetched.
                                    var firstDoc = space.Query<Doklad>().Where(x => x.PravniSubjekt.Oid == oidSubjektuDokladu && datainfos.Contains(x.DataInfo.Oid)).OrderBy(x => x.Datum).Select(x => new { doklad = x.ThisString, datum = x.Datum }).FirstOrDefault();
                                    var lastDoc = space.Query<Doklad>().Where(x => x.PravniSubjekt.Oid == oidSubjektuDokladu && datainfos.Contains(x.DataInfo.Oid)).OrderByDescending(x => x.Datum).Select(x => new { doklad = x.ThisString, datum = x.Datum }).FirstOrDefault();

                                    // A record is created or changed only when at least one
                                    // matching document exists.
                                    if (lastDoc != null && firstDoc != null)
                                    {
                                        bylDoplnen = true;
                                        // Creates the record on the subject when none exists for
                                        // this purpose; its dates are filled by the two checks
                                        // that follow.
                                        if (pOU == null)
                                        {
                                            pOU = new ZpracovaniOsobnichUdaju(space);
                                            subjekt.UcelyZpracovani.Add(pOU);
                                            pOU.Ucel = ucel;
                                        }

                                        // PlatnyDo only moves later or stays the same. A last
                                        // document in year N with a validity of 3 years gives N+3,
                                        // and an existing PlatnyDo beyond N+3 is kept. Popis names
                                        // the document only when PlatnyDo is taken from it.
                                        if (pOU.PlatnyDo == null || lastDoc.datum.AddYears(odd) >= pOU.PlatnyDo)
                                        {
                                            pOU.PlatnyDo = lastDoc.datum.AddYears(odd);
                                            pOU.Popis = $"Dle dokladu {lastDoc.doklad}";
                                        }
                                        // PlatnyOd only moves earlier, so an existing start before
                                        // the first document is kept.
                                        if (pOU.PlatnyOd == null || firstDoc.datum < pOU.PlatnyOd)
                                        {
                                            pOU.PlatnyOd = firstDoc.datum;

                                        }
                                    }
                                }
                            }
                            if (bylDoplnen) pocet++;
                        }
                    }

                    // Ulozit reports success as a bool; on failure the message comes from
                    // space.Exception, which may be null and then shows an empty reason.
                    if (space.Ulozit())
                    {
                        // Settings store the purpose codes only after a successful save, so the
                        // next Init preselects them. An empty lookup leaves its previous setting
                        // unchanged.
                        if (HledacekUcelyNakupZakaznik.Data is UcelZpracovaniUdaju)
                        {
                           SupervisorKlasikCore.Nastaveni.UcelZpracovaniNakupPartner = (HledacekUcelyNakupZakaznik.Data as UcelZpracovaniUdaju).Kod;
                        }
                        if (HledacekUcelyNakupZastupce.Data is UcelZpracovaniUdaju)
                        {
                            SupervisorKlasikCore.Nastaveni.UcelZpracovaniNakupZastupce = (HledacekUcelyNakupZastupce.Data as UcelZpracovaniUdaju).Kod;
                        }
                        if (HledacekUcelyProdejZakaznik.Data is UcelZpracovaniUdaju)
                        {
                            SupervisorKlasikCore.Nastaveni.UcelZpracovaniProdejPartner = (HledacekUcelyProdejZakaznik.Data as UcelZpracovaniUdaju).Kod;
                        }
                        if (HledacekUcelyProdejZastupce.Data is UcelZpracovaniUdaju)
                        {
                            SupervisorKlasikCore.Nastaveni.UcelZpracovaniProdejZastupce = (HledacekUcelyProdejZastupce.Data as UcelZpracovaniUdaju).Kod;
                        }

                        // Persists the updated settings; without this call, the stored codes would
                        // not be kept beyond the settings object.
                        AplikaceHelper.UlozitPodnikoveNastaveniProgramu();


                        // Reports pocet, the number of subjects given at least one purpose, not
                        // the number of records touched.
                        SupervisorKlasikCore.ShowDialogMessage($"OK - Doplněn účel u {pocet} subjektů");
                    }
                    else
                    {
                        SupervisorKlasikCore.ShowDialogMessage($"Chyba: {space.Exception?.Message}");
                    }
                };
            }
            catch (Exception ex)
            {
                SupervisorKlasikCore.ShowException(ex);
            }
            finally
            {
                // Runs after both success and failure, so the wait window opened by the progress
                // messages is always closed.
                SupervisorKlasikCore.HideWaitForm();
            }
            return;
        }

        public override string GetCaption()
        {
            return "Doplnění účelů zpracování z dokladů";
        }
    }
}
