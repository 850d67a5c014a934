/*
 * Collects the data for a report about one employee picked in a lookup control, with an option for
 * average gross and net income. Init creates the controls and binds most of them to one
 * MujZamestnanec held by the data source. DataChanged handlers copy typed values into that object,
 * and two checkboxes set the generation flags. DejData queries the employee, the monthly records,
 * sick-leave records and deductions, then computes the averages. It replaces the data source
 * object with the result and returns it as a one-item list. DejObjektPopisu supplies header
 * values, including the preparer name and phone that only DejData fills in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using DevExpress.Xpo;

using Torravio.Framework;
using Torravio.Framework.Application;
using SupervisorCore = Torravio.Framework.SupervisorCore;

using Alvilia.Aplikace.Forms;
using Supervisor = Alvilia.Aplikace.SupervisorKlasikCore;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Formulář pro zpracování záznamu na zápočtový list
    /// </summary>
    public class ZapoctovyListForm : FormSestavaTyp2<Zamestnanec>
    {
        #region Data bindable objekty
        /// <summary>
        /// Datový objekt pro bind na GUI
        /// </summary>
        public class SrazkaZeMzdy
        {
            /// <summary>
            /// Zero-based position of the row in the order the deduction query returned it. It is
            /// assigned before the list is sorted by Poradi, so after sorting the Radek values need
            /// not be ascending.
            /// </summary>
            public int Radek
            {
                get;
                set;
            }

            /// <summary>
            /// Copied from the deduction record; the first variant branch sorts the deduction rows
            /// by this value.
            /// </summary>
            public int Poradi
            {
                get;
                set;
            }
            public String Druh
            {
                get;
                set;
            }
            /// <summary>
            /// Total amount of the deduction, copied from CelkovaSrazka.
            /// </summary>
            public decimal Celkem
            {
                get;
                set;
            }
            public decimal Mesicne
            {
                get;
                set;
            }
            /// <summary>
            /// Derived as CelkovaSrazka minus ZbyvaSrazit, for example a total of 10000 with 4000
            /// still to deduct gives 6000.
            /// </summary>
            public decimal Splaceno
            {
                get;
                set;
            }
            /// <summary>
            /// Filled from the deduction's Poznamka only in the first variant branch of DejData;
            /// the other branch leaves it null.
            /// </summary>
            public String Vymer
            {
                get;
                set;
            }
            /// <summary>
            /// Holds the ToString of the deduction's Subjekt, or an empty string when there is
            /// none.
            /// </summary>
            public String VeProspech
            {
                get;
                set;
            }
            public String Ucet
            {
                get;
                set;
            }
            /// <summary>
            /// Filled from VariabilniSymbol, with null replaced by an empty string; SS below is
            /// filled the same way from SpecifickySymbol.
            /// </summary>
            public string VS
            {
                get;
                set;
            }
            public string SS
            {
                get;
                set;
            }

            public SrazkaZeMzdy()
            {

            }
        }
        /// <summary>
        /// Datový objekt pro bind na GUI
        /// </summary>
        public class PracovniNeschopnost
        {
            /// <summary>
            /// Zero-based index of the sick-leave record in query order.
            /// </summary>
            public int Radek
            {
                get;
                set;
            }
            public DateTime Od
            {
                get;
                set;
            }
            /// <summary>
            /// End of the sick-leave period. A record without DatumDo gets the employee's
            /// ZamestnanDo, which at that point is the filled-in end date when employment has not
            /// ended.
            /// </summary>
            public DateTime Do
            {
                get;
                set;
            }
            /// <summary>
            /// Number of days that UrciDnyVNeschopnosti computes with the calendar-day rule.
            /// </summary>
            public decimal PocetDni
            {
                get;
                set;
            }

            public PracovniNeschopnost()
            {

            }
        }
        /// <summary>
        /// Datový objekt pro bind na GUI
        /// </summary>
        public class MujZamestnanec : AXBindableObjectBase
        {
            /// <summary>
            /// Oid of the employee. DejData later passes it to GetObjectByKey to reload the
            /// persistent employee for the average-income calculation.
            /// </summary>
            public int Zam
            {
                get;
                set;
            }
            /// <summary>
            /// OsobniCislo of the employee.
            /// </summary>
            public int Cislo
            {
                get;
                set;
            }
            public string Jmeno
            {
                get;
                set;
            }
            public string Prijmeni
            {
                get;
                set;
            }
            public DateTime? DatumNarozeni
            {
                get;
                set;
            }
            public string CisloOP
            {
                get;
                set;
            }
            public string Titul
            {
                get;
                set;
            }
            public string Ulice
            {
                get;
                set;
            }
            public string PSC
            {
                get;
                set;
            }
            public string Obec
            {
                get;
                set;
            }
            public string Zeme
            {
                get;
                set;
            }
            public string RodneCislo
            {
                get;
                set;
            }
            /// <summary>
            /// Start of employment, taken from DatumNastupu.
            /// </summary>
            public DateTime ZamestnanOd
            {
                get;
                set;
            }
            /// <summary>
            /// Null while employment has not ended. DejData fills it in temporarily for its
            /// calculations and sets it back to null before returning the data.
            /// </summary>
            public DateTime? ZamestnanDo
            {
                get;
                set;
            }
            public string DruhPracovnihoPomeru
            {
                get;
                set;
            }
            public string Funkce
            {
                get;
                set;
            }
            /// <summary>
            /// Weekly workload taken from the month record that matches the end date, or from the
            /// latest month record.
            /// </summary>
            public decimal Uvazek
            {
                get;
                set;
            }
            public string Kvalifikace
            {
                get;
                set;
            }
            /// <summary>
            /// True whenever the employee's DuchodOdeDne has a value, whatever that date is.
            /// </summary>
            public bool SnizenaPracovniSchopnost
            {
                get;
                set;
            }
            /// <summary>
            /// Name of the health insurer from the same month record that provides Uvazek.
            /// </summary>
            public string ZdravotniPojistovna
            {
                get;
                set;
            }
            /// <summary>
            /// Copied from the checkbox state when DejData runs, not from this object.
            /// </summary>
            public bool HrubePoruseni
            {
                get;
                set;
            }
            /// <summary>
            /// Place of birth, with null replaced by an empty string.
            /// </summary>
            public string Narozen
            {
                get;
                set;
            }
            /// <summary>
            /// Filled only by DejData; the constructor creates the list so rows can be added
            /// without a null check.
            /// </summary>
            public List<PracovniNeschopnost> Neschopnosti
            {
                get;
                set;
            }
            public List<SrazkaZeMzdy> Srazky
            {
                get;
                set;
            }
            /// <summary>
            /// Set by the PrvniKategorie handler only when its text parses as a decimal. DejData
            /// carries it from the previous data object into the new one; Kategorie_2 below works
            /// the same way.
            /// </summary>
            public decimal Kategorie_1
            {
                get;
                set;
            }
            public decimal Kategorie_2
            {
                get;
                set;
            }
            /// <summary>
            /// Text from the SdeleniJina memo. DejData carries it into the new data object in the
            /// same way as the category values.
            /// </summary>
            public string JinaSdeleni
            {
                get;
                set;
            }
            public string ZavazkyZamestnance
            {
                get;
                set;

            }
            /// <summary>
            /// Bound to the PrumernyHrubyPrijem field through its FieldName. DejData overwrites it
            /// with the computed average gross income; CistyPrijem below gets the net average.
            /// </summary>
            public decimal HrubyPrijem
            {
                get;
                set;
            }
            public decimal CistyPrijem
            {
                get;
                set;
            }
            /// <summary>
            /// Both lists start empty, so a new instance never holds null collections.
            /// </summary>
            public MujZamestnanec()
            {
                Neschopnosti = new List<PracovniNeschopnost>();
                Srazky = new List<SrazkaZeMzdy>();
            }
        }
        #endregion

        #region Fields
        /// <summary>
        /// Lookup over Zamestnanec objects. Its selection drives both ZamestnanecCislo and the
        /// employee that DejData queries.
        /// </summary>
        AXLookUpControl ZamestnanecHledacek;
        AXMemoDataField ZavazkyZamestnance;
        AXMemoDataField SdeleniJina;
        AXTextDataField Funkce;
        AXCheckBoxControl HrubePoruseniPredpisu;
        /// <summary>
        /// Text field parsed into Kategorie_1 of the current data object; DruhaKategorie below
        /// feeds Kategorie_2.
        /// </summary>
        AXTextDataField PrvniKategorie;
        AXTextDataField DruhaKategorie;
        AXTextDataField Zavazky;
        AXTextDataField JinaSdeleni;
        AXTextDataField PrumernyHrubyPrijem;
        AXTextDataField PrumernyCistyPrijem;
        /// <summary>
        /// Checkbox mirrored into GenerujZapoctovyList; PrumPrijem below is mirrored into
        /// GenerujPrumernePrijmy.
        /// </summary>
        AXCheckBoxControl ZapList;
        AXCheckBoxControl PrumPrijem;
        /// <summary>
        /// Date shown as the processing date. Init sets it to the current time, and DejObjektPopisu
        /// passes it to the report.
        /// </summary>
        AXDateTimeDataField ZpracovanoDne;
        /// <summary>
        /// Data source shared by the bound controls. Its Data starts as VybranyZamestnanec and is
        /// replaced by the result object on every successful DejData run.
        /// </summary>
        AXDataObjectDataSource datasource;

        /// <summary>
        /// Initial object behind the data source. Once DejData replaces the data source object, the
        /// handlers write to the new object and this instance no longer receives edits.
        /// </summary>
        MujZamestnanec VybranyZamestnanec = new MujZamestnanec();
        /// <summary>
        /// OsobniCislo of the selected employee, or 0 when the lookup is cleared. DejData filters
        /// sick-leave and deduction records by this number rather than by the lookup object.
        /// </summary>
        public int ZamestnanecCislo;
        /// <summary>
        /// Pokud je <c>True</c> pak se generuje Zápočtový list
        /// </summary>
        public Boolean GenerujZapoctovyList;
        /// <summary>
        /// Pokud je <c>True</c> pak se generují Průměrné příjmy
        /// </summary>
        public Boolean GenerujPrumernePrijmy;

        /// <summary>
        /// Name of the preparer, and below it the phone number. They stay empty until DejData finds
        /// a header record, and they keep the last found values afterwards.
        /// </summary>
        string Vyhotovil = string.Empty;
        string Telefon = string.Empty;
        /// <summary>
        /// Year of the current payroll closing, read once when the form is constructed;
        /// AktualniMesic below holds its month.
        /// </summary>
        public int AktualniRok = Supervisor.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;
        public int AktualniMesic = Supervisor.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;
        #endregion

        #region Properties
        /// <summary>
        /// Název firmy
        /// </summary>
        public string Company_Name { get; set; } = Supervisor.FirmaMajiteleLicence.Nazev;
        /// <summary>
        /// IČO firmy
        /// </summary>
        public string Company_ID { get; set; } = Supervisor.IcoMajiteleLicence;
        /// <summary>
        /// Ulice
        /// </summary>
        public string Company_Street { get; set; } = PostovniAdresa.UrciUlici(Supervisor.FirmaMajiteleLicence.Sidlo.Ulice);
        /// <summary>
        /// Číslo popisné
        /// </summary>
        public string Company_Street_Number { get; set; } = Supervisor.FirmaMajiteleLicence.Sidlo.Ulice.Split(' ').LastOrDefault();
        /// <summary>
        /// Město
        /// </summary>
        public string Company_City { get; set; } = Supervisor.FirmaMajiteleLicence.Sidlo.Obec;
        /// <summary>
        /// PSČ
        /// </summary>
        public string Company_Postal_Code { get; set; } = Supervisor.FirmaMajiteleLicence.Sidlo.PSC;
        #endregion

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="task"><see cref="AXFormTask"/></param>
        public ZapoctovyListForm(AXFormTask task = null) : base(task)
        {

        }

        /// <summary>
        /// Vnitřní inicializace
        /// </summary>
        protected override void Init()
        {
            // Base initialisation runs first, before any control is created and added to this
            // form.
            base.Init();

            ReadOnly = false;

            // Every control that sets its DataSource to this object binds to whatever
            // MujZamestnanec is its Data at the time.
            this.datasource = new AXDataObjectDataSource(this, "ds");
            this.datasource.Data = VybranyZamestnanec;

            this.ZamestnanecHledacek = new AXLookUpControl(this, "ZamestnanecHledacek");
            this.ZamestnanecHledacek.Caption = "Zaměstnanec";
            this.ZamestnanecHledacek.DataMemberInfo = typeof(Zamestnanec);
            this.ZamestnanecHledacek.Mask = "ThisString";
            this.ZamestnanecHledacek.AlwaysEditable = true;
            // Selecting an employee stores the personal number and resets the input controls.
            this.ZamestnanecHledacek.DataChanged += ZamestnanecHledacek_DataChanged;
            this.ZamestnanecHledacek.CustomCriteria += ZamestnanecHledacek_CustomCriteria;
            this.Add(this.ZamestnanecHledacek);

            // Bound to the data source. Its handler also writes the text, turning null into an
            // empty string.
            this.Funkce = new AXTextDataField(this, "Funkce");
            this.Funkce.Caption = "Funkce";
            this.Funkce.AlwaysEditable = true;
            this.Funkce.DataSource = this.datasource;
            this.Funkce.DataChanged += Funkce_DataChanged;
            this.Add(this.Funkce);

            this.HrubePoruseniPredpisu = new AXCheckBoxControl(this, "HrubePoruseniPredpisu");
            this.HrubePoruseniPredpisu.Caption = "Hrubé porušení předpisů";
            this.HrubePoruseniPredpisu.Enabled = true;
            this.HrubePoruseniPredpisu.AlwaysEditable = true;
            // Unchecked before the handler is attached, so no handler runs for this initial value.
            this.HrubePoruseniPredpisu.Checked = false;
            this.HrubePoruseniPredpisu.DataChanged += HrubePoruseniPredpisu_DataChanged;
            this.HrubePoruseniPredpisu.DataSource = this.datasource;
            this.Add(this.HrubePoruseniPredpisu);

            // Parsing happens in the DataChanged handler, so text that is not a number leaves
            // Kategorie_1 unchanged.
            this.PrvniKategorie = new AXTextDataField(this, "PrvniKategorie");
            this.PrvniKategorie.Caption = "První kategorie";
            this.PrvniKategorie.AlwaysEditable = true;
            this.PrvniKategorie.DataSource = this.datasource;
            this.PrvniKategorie.DataChanged += PrvniKategorie_DataChanged;
            this.Add(this.PrvniKategorie);

            this.DruhaKategorie = new AXTextDataField(this, "DruhaKategorie");
            this.DruhaKategorie.Caption = "Druhá kategorie";
            this.DruhaKategorie.AlwaysEditable = true;
            this.DruhaKategorie.DataSource = this.datasource;
            this.DruhaKategorie.DataChanged += DruhaKategorie_DataChanged;
            this.Add(this.DruhaKategorie);

            this.Zavazky = new AXTextDataField(this, "Zavazky");
            this.Zavazky.Caption = "Závazky";
            this.Zavazky.AlwaysEditable = true;
            this.Add(this.Zavazky);

            this.JinaSdeleni = new AXTextDataField(this, "JinaSdeleni");
            this.JinaSdeleni.Caption = "Jiná sdělení";
            this.JinaSdeleni.AlwaysEditable = true;
            this.Add(this.JinaSdeleni);

            this.PrumernyHrubyPrijem = new AXTextDataField(this, "PrumernyHrubyPrijem");
            this.PrumernyHrubyPrijem.Caption = "Průměrný hrubý příjem";
            this.PrumernyHrubyPrijem.AlwaysEditable = true;
            this.PrumernyHrubyPrijem.DataSource = this.datasource;
            // The decimal type and FieldName tie this field to MujZamestnanec.HrubyPrijem. The
            // computed average therefore appears after DejData calls UpdateGUI. The net field
            // below is tied to CistyPrijem the same way.
            this.PrumernyHrubyPrijem.SetDataType(typeof(decimal));
            this.PrumernyHrubyPrijem.FieldName = "HrubyPrijem";
            this.Add(this.PrumernyHrubyPrijem);

            this.PrumernyCistyPrijem = new AXTextDataField(this, "PrumernyCistyPrijem");
            this.PrumernyCistyPrijem.Caption = "Průměrný čistý příjem";
            this.PrumernyCistyPrijem.AlwaysEditable = true;
            this.PrumernyCistyPrijem.DataSource = this.datasource;
            this.PrumernyCistyPrijem.SetDataType(typeof(decimal));
            this.PrumernyCistyPrijem.FieldName = "CistyPrijem";
            this.Add(this.PrumernyCistyPrijem);

            this.ZapList = new AXCheckBoxControl(this, "ZapList");
            this.ZapList.Caption = "Zápočtový list";
            this.ZapList.Enabled = true;
            this.ZapList.AlwaysEditable = true;
            // The default is to generate the leaving certificate. The flag is taken from the checkbox
            // here and then follows it whenever this checkbox raises DataChanged.
            this.ZapList.Checked = true;
            this.ZapList.DataChanged += ZapList_DataChanged;
            this.GenerujZapoctovyList = this.ZapList.Checked;
            this.Add(this.ZapList);

            this.ZpracovanoDne = new AXDateTimeDataField(this, "ZpracovanoDne");
            this.ZpracovanoDne.Caption = "Zpracováno dne";
            this.ZpracovanoDne.Enabled = true;
            this.ZpracovanoDne.AlwaysEditable = true;
            this.Add(this.ZpracovanoDne);
            // Defaults the processing date to the current date and time; the user can change it
            // before the report is built.
            this.ZpracovanoDne.Data = DateTime.Now;

            this.PrumPrijem = new AXCheckBoxControl(this, "PrumPrijem");
            this.PrumPrijem.Caption = "Průměrný příjem";
            this.PrumPrijem.Enabled = true;
            this.PrumPrijem.AlwaysEditable = true;
            // Unchecked, and GenerujPrumernePrijmy keeps its default false until this checkbox
            // raises DataChanged.
            this.PrumPrijem.Checked = false;
            this.PrumPrijem.DataChanged += PrumPrijem_DataChanged;
            this.Add(this.PrumPrijem);

            // Memo whose handler copies the text into ZavazkyZamestnance. DejObjektPopisu also
            // reads its raw Data.
            this.ZavazkyZamestnance = new AXMemoDataField(this, "MemoDataZavazky");
            this.ZavazkyZamestnance.Caption = "Závazky zaměstnance";
            this.ZavazkyZamestnance.DataChanged += ZavazkyZamestnance_DataChanged;
            this.Add(this.ZavazkyZamestnance);

            // Memo for other notes. It is handled like the memo above, but ClearGUI does not reset
            // it.
            this.SdeleniJina = new AXMemoDataField(this, "MemoDataSdeleni");
            this.SdeleniJina.Caption = "Jiná sdělení";
            this.SdeleniJina.DataChanged += SdeleniJina_DataChanged;
            this.Add(this.SdeleniJina);

        }

        private void SdeleniJina_DataChanged(object sender, EventArgs e)
        {
            // When the memo reports null, the data object keeps its previous text.
            if (SdeleniJina.Data != null)
                (this.datasource.Data as MujZamestnanec).JinaSdeleni = SdeleniJina.Data.ToString();
        }

        private void ZavazkyZamestnance_DataChanged(object sender, EventArgs e)
        {
            // Same rule as the notes memo: null leaves the stored value as it was.
            if (ZavazkyZamestnance.Data != null)
                (this.datasource.Data as MujZamestnanec).ZavazkyZamestnance = ZavazkyZamestnance.Data.ToString();
        }

        private void DruhaKategorie_DataChanged(object sender, EventArgs e)
        {
            decimal kategorie2;
            // Parses with the current culture. With a comma as decimal separator, "12,5" gives
            // 12.5, while text that does not parse leaves Kategorie_2 unchanged.
            if (DruhaKategorie.Data != null && decimal.TryParse(DruhaKategorie.Data.ToString(), out kategorie2))
                (this.datasource.Data as MujZamestnanec).Kategorie_2 = kategorie2;
        }

        private void PrvniKategorie_DataChanged(object sender, EventArgs e)
        {
            decimal kategorie1;
            // Same parsing rule as for the second category, applied to Kategorie_1.
            if (PrvniKategorie.Data != null && decimal.TryParse(PrvniKategorie.Data.ToString(), out kategorie1))
                (this.datasource.Data as MujZamestnanec).Kategorie_1 = kategorie1;
        }

        /// <summary>
        /// Unlike the memo handlers, a null value here overwrites the stored function with an empty
        /// string.
        /// </summary>
        private void Funkce_DataChanged(object sender, EventArgs e)
        {
            (this.datasource.Data as MujZamestnanec).Funkce = Funkce.Data == null ? string.Empty : Funkce.Data.ToString();
        }

        private void PrumPrijem_DataChanged(object sender, EventArgs e)
        {
            // Only this handler and the field default set the flag. DejObjektPopisu reads it when
            // the report header is built.
            this.GenerujPrumernePrijmy = this.PrumPrijem.Checked;
        }

        private void ZapList_DataChanged(object sender, EventArgs e)
        {
            // Keeps GenerujZapoctovyList equal to the checkbox after each change; Init sets its
            // first value.
            this.GenerujZapoctovyList = this.ZapList.Checked;
        }

        private void HrubePoruseniPredpisu_DataChanged(object sender, EventArgs e)
        {
            (this.datasource.Data as MujZamestnanec).HrubePoruseni = this.HrubePoruseniPredpisu.Checked;
        }

        private void ZamestnanecHledacek_CustomCriteria(object sender, CustomCriteriaEventArgs e)
        {
        }

        private void ZamestnanecHledacek_DataChanged(object sender, EventArgs e)
        {
            // A non-Zamestnanec value or a cleared lookup both yield null here.
            var zam = ZamestnanecHledacek.Data as Zamestnanec;
            if (zam != null)
            {
                // The personal number is stored before the controls are reset. The inputs are then
                // blank for the new employee, while sick-leave and deduction queries use the new
                // number.
                ZamestnanecCislo = zam.OsobniCislo;
                ClearGUI();
            }
            else
                this.ZamestnanecCislo = 0;
        }

        /// <summary>
        /// Definice variant přidružené sestavy
        /// </summary>
        /// <returns></returns>
        public override List<string> DejVarianty()
        {
            // These strings must match the case labels in DejData exactly. A selected variant that
            // matches none of them reaches the default branch and yields null data.
            return new List<string>() { "Zápočtový list", "Zápočtový list - více exekucí", "Zápočtový list a průměrný příjem" };
        }

        /// <summary>
        /// Refreshes the bound controls from the current data source object. DejData calls it after
        /// replacing that object, so the controls show the new values.
        /// </summary>
        void UpdateGUI()
        {
            this.HrubePoruseniPredpisu.Update();
            this.Funkce.Update();
            this.PrvniKategorie.Update();
            this.DruhaKategorie.Update();
            this.JinaSdeleni.Update();
            this.ZavazkyZamestnance.Update();
            this.PrumernyHrubyPrijem.Update();
            this.PrumernyCistyPrijem.Update();
        }

        /// <summary>
        /// Resets the input controls to empty or zero. The two generation checkboxes, the
        /// processing date and the notes memo keep their values.
        /// </summary>
        void ClearGUI()
        {
            this.HrubePoruseniPredpisu.Checked = false;
            this.Funkce.Data = string.Empty;
            this.PrvniKategorie.Data = 0;
            this.DruhaKategorie.Data = 0;
            this.JinaSdeleni.Data = string.Empty;
            this.ZavazkyZamestnance.Data = string.Empty;
            this.PrumernyCistyPrijem.Data = 0;
            this.PrumernyHrubyPrijem.Data = 0;
        }


        /// <summary>
        /// Metoda najde data pro sestavu
        /// </summary>
        /// <returns>Strany</returns>
        public override IList DejData()
        {
            // Stays null when no employee is selected or the variant is not recognised.
            IList returnData = null;
            // Set when the end of employment was filled in from the month records, so it can be
            // set back to null before the data is returned.
            bool zmenamesicnedo = false;

            HlavickaHlaseniMzdy hlavickazamestnance;

            //Jméno osoby vyhotovující sestavu + telefon
            using (var space = new DatovyProstor<HlavickaHlaseniMzdy>())
            {
                // Projects every header record into new objects, loads them all and sorts them in
                // memory, newest first. A later year always wins, and within one year the higher
                // month wins; null means no header exists.
                hlavickazamestnance = space.Session.Query<HlavickaHlaseniMzdy>().Select(p => new
                HlavickaHlaseniMzdy(space.Session) { Rok = p.Rok, Mesic = p.Mesic, ZpracovalJmeno = p.ZpracovalJmeno, ZpracovalPrijmeni = p.ZpracovalPrijmeni, KontaktniTelefon = p.KontaktniTelefon }).ToList().OrderByDescending(x => x.Rok).ThenByDescending(x => x.Mesic).FirstOrDefault();

                // Without a header record, the preparer name and phone keep their earlier values,
                // which start empty.
                if (hlavickazamestnance != null)
                {
                    // Joins first name and surname with one space; a missing part leaves a leading
                    // or trailing space.
                    Vyhotovil = hlavickazamestnance.ZpracovalJmeno + " " + hlavickazamestnance.ZpracovalPrijmeni;
                    Telefon = hlavickazamestnance.KontaktniTelefon;
                }
            }


            // The values typed in for the chosen employee are carried into the data built below.
            var zadany = this.datasource.Data as MujZamestnanec;

            // Employee selected in the lookup. When it is null, only the message is shown and null
            // is returned.
            var przin = (this.ZamestnanecHledacek.Data as Zamestnanec);
            if (przin != null)
            {
                // ZvolenaVarianta holds one of the names from DejVarianty.
                switch (ZvolenaVarianta)
                {
                    // Both of these labels run the same code, so they produce the same data.
                    case "Zápočtový list":
                    case "Zápočtový list - více exekucí":
                        {
                            // First day of the month one year before the end of employment. It is
                            // the lower bound for sick-leave records.
                            DateTime RokZpet;


                            // Selects the employee by Oid and maps it into a new MujZamestnanec.
                            // Missing texts become empty strings, a missing country becomes "CZ",
                            // and the typed categories and notes are copied from the current data
                            // object. The result is null when nothing matches.
                            var zam = (from z in this.DejQuery()
                                       where
                                       z.Oid == przin.Oid
                                       select new MujZamestnanec
                                       {
                                           Zam = z.Oid,
                                           Cislo = z.OsobniCislo,
                                           Jmeno = z.Osoba.Jmeno,
                                           Prijmeni = z.Osoba.Prijmeni,
                                           DatumNarozeni = z.Osoba.DatumNarozeni,
                                           Narozen = z.Osoba.MistoNarozeni ?? string.Empty,
                                           RodneCislo = z.Osoba.RodneCislo ?? string.Empty,
                                           CisloOP = z.Osoba.CisloOP ?? string.Empty,
                                           Ulice = z.Osoba.SoukromaVazba.Sidlo.Ulice,
                                           PSC = z.Osoba.SoukromaVazba.Sidlo.PSC ?? string.Empty,
                                           Obec = z.Osoba.SoukromaVazba.Sidlo.Obec ?? string.Empty,
                                           Zeme = z.Osoba.SoukromaVazba.Sidlo.Zeme == null ? "CZ" : z.Osoba.SoukromaVazba.Sidlo.Zeme.Kod,
                                           Titul = z.Osoba.Titul ?? string.Empty,
                                           ZamestnanOd = z.DatumNastupu,
                                           ZamestnanDo = z.DatumUkonceni,
                                           DruhPracovnihoPomeru = z.VydelecnaCinnost.Nazev,
                                           Funkce = z.Funkce,
                                           SnizenaPracovniSchopnost = z.DuchodOdeDne == null ? false : true,
                                           HrubePoruseni = this.HrubePoruseniPredpisu.Checked,
                                           Kategorie_1 = zadany.Kategorie_1,
                                           Kategorie_2 = zadany.Kategorie_2,
                                           JinaSdeleni = zadany.JinaSdeleni,
                                           ZavazkyZamestnance = zadany.ZavazkyZamestnance
                                       }).ToList().FirstOrDefault();

                            // The control gets the stored function. The function typed in the form
                            // is not copied into the new object.
                            if (zam != null)
                                Funkce.Data = zam.Funkce;

                            // Month records of the selected employee, sorted ascending by year and
                            // then month, so the last element is the most recent.
                            var mesZam = (from zm in this.DatovyProstor.Session.Query<ZamestnanecMesic>()
                                          where zm.Zamestnanec == przin
                                          select new
                                          {
                                              zm.ZdravotniPojistovna.Nazev,
                                              zm.TydenniUvazek,
                                              zm.Rok,
                                              zm.Mesic
                                          }).OrderBy(r => r.Rok).ThenBy(m => m.Mesic).ToList();


                            // Employment without an end date is treated as ending on the last day
                            // of the latest month record. For example, month 2 of a leap year
                            // gives day 29.
                            if (zam.ZamestnanDo == null)
                            {
                                zam.ZamestnanDo = new DateTime(mesZam.LastOrDefault().Rok, mesZam.LastOrDefault().Mesic, DateTime.DaysInMonth(mesZam.LastOrDefault().Rok, mesZam.LastOrDefault().Mesic));
                                zmenamesicnedo = true;
                            }

                            // Looks for the month record matching the year and month of the end
                            // date.
                            var mesZamPlat = (from zm in mesZam
                                              where zm.Rok == zam.ZamestnanDo.Value.Year
                                              where zm.Mesic == zam.ZamestnanDo.Value.Month
                                              select new
                                              {
                                                  zm.Nazev,
                                                  zm.TydenniUvazek,
                                                  zm.Rok,
                                                  zm.Mesic
                                              }).ToList().FirstOrDefault();

                            // Falls back to the most recent month record when none matches the end
                            // month.
                            if (mesZamPlat == null)
                                mesZamPlat = mesZam.LastOrDefault();


                            // With no month record at all, the insurer stays null and the workload
                            // stays 0.
                            if (mesZamPlat != null)
                            {
                                zam.ZdravotniPojistovna = mesZamPlat.Nazev;
                                zam.Uvazek = mesZamPlat.TydenniUvazek;
                            }

                            // For example, an end date in month 3 of some year gives the first day
                            // of month 3 of the previous year.
                            RokZpet = new DateTime(zam.ZamestnanDo.Value.Year - 1, zam.ZamestnanDo.Value.Month, 1);
                            // Sick-leave records of the same personal number that start on or
                            // after that day.
                            var PracovniNeschopnosti = (from zn in this.DatovyProstor.Session.Query<ZamestnanecNemocenska>()
                                                       where (zn.Zamestnanec.OsobniCislo == this.ZamestnanecCislo) && zn.Datum >= RokZpet //stejne nema smysl probirat v zaznamech nemocenske, ktere jsou starsi jak rok
                                                       select new
                                                       {
                                                           zn,
                                                       }
                              ).ToList();

                            // The index from Select becomes the zero-based row number. Open
                            // records end at ZamestnanDo, which is still filled in at this point.
                            foreach (var item in PracovniNeschopnosti.Select((value, i) => new { value, i }))
                            {
                                zam.Neschopnosti.Add(new PracovniNeschopnost()
                                {
                                    Radek = item.i,
                                    Od = item.value.zn.Datum,
                                    Do = item.value.zn.DatumDo == null ? zam.ZamestnanDo.Value : item.value.zn.DatumDo.GetValueOrDefault(),
                                    PocetDni = this.UrciDnyVNeschopnosti(item.value.zn, zam)
                                });
                            }



                            // Deductions of the same personal number that have no end date or end
                            // today or later, except those with wage type codes "580" and "543".
                            // Because the test uses DateTime.Today, the result depends on the day
                            // the report is run.
                            var zamSrazkyObj = (from zs in this.DatovyProstor.Session.Query<ZamestnanecSrazka>()
                                                where (zs.Zamestnanec.OsobniCislo == this.ZamestnanecCislo) && ((zs.DatumDo == null || zs.DatumDo >= DateTime.Today) && (zs.DruhMzdy.Kod != "580") && (zs.DruhMzdy.Kod != "543"))
                                                select new
                                                {
                                                    zs,
                                                }
                              ).ToList();

                            // Row numbers follow query order and are set before sorting.
                            foreach (var item in zamSrazkyObj.Select((value, i) => new { value, i }))
                            {
                                zam.Srazky.Add(new SrazkaZeMzdy()
                                {
                                    Radek = item.i,
                                    Poradi = item.value.zs.Poradi,
                                    Druh = item.value.zs.DruhMzdy.Nazev,
                                    Celkem = item.value.zs.CelkovaSrazka,
                                    Mesicne = item.value.zs.MesicniSrazka,
                                    Splaceno = item.value.zs.CelkovaSrazka - item.value.zs.ZbyvaSrazit,
                                    VeProspech = item.value.zs.Subjekt != null ? item.value.zs.Subjekt.ToString() : string.Empty,
                                    Ucet = item.value.zs.CisloBU,
                                    VS = item.value.zs.VariabilniSymbol ?? string.Empty,
                                    SS = item.value.zs.SpecifickySymbol ?? string.Empty,
                                    Vymer = item.value.zs.Poznamka
                                });
                            }

                            #region SESCIBRAT ORDER BY
                            // Orders the deductions by Poradi. List.Sort is not stable, so rows
                            // with equal Poradi may change their relative order.
                            zam.Srazky.Sort((a, b) => a.Poradi.CompareTo(b.Poradi));
                            #endregion

                            // Outputs of the average calculation; they remain 0 unless the call
                            // assigns them.
                            decimal _prumermzda = 0;
                            decimal _prumermzdatax = 0;
                            // Reloads the persistent employee by the Oid kept in Zam.
                            var zamTOP = (this.DatovyProstor.Session.GetObjectByKey<Zamestnanec>(zam.Zam));

                            // Computes the averages with the end of employment as reference date.
                            // For ongoing employment that is the filled-in last day of the latest
                            // month.
                            BLMzdyZalnovio.DejPrumeryProPracovniUrad(zamTOP,
                            zam.ZamestnanDo.Value,
                            ref _prumermzda, ref _prumermzdatax, default(Session));

                            zam.HrubyPrijem = _prumermzda;
                            zam.CistyPrijem = _prumermzdatax;

                            // Restores the empty end date after every calculation that needed it,
                            // so ongoing employment is output without an end date.
                            if (zmenamesicnedo)
                            {
                                zam.ZamestnanDo = null;
                                zmenamesicnedo = false;
                            }

                            // The new object becomes the data source. Later edits go into it, and
                            // the next DejData run copies the typed values from it.
                            this.datasource.Data = zam;
                            this.UpdateGUI();

                            // The report receives a list with exactly this one employee.
                            List<MujZamestnanec> list = new List<MujZamestnanec>();
                            list.Add(zam);
                            returnData = list;
                            break;
                        }
                    // Builds the same data as the first branch, except that deduction rows get no
                    // Vymer and are not sorted by Poradi, so they stay in query order.
                    case "Zápočtový list a průměrný příjem":
                        {

                            DateTime RokZpet;


                            // Same selection and mapping as in the first branch, including the
                            // values copied from the current data object.
                            var zam = (from z in this.DejQuery()
                                       where
                                       z.Oid == przin.Oid
                                       select new MujZamestnanec
                                       {
                                           Zam = z.Oid,
                                           Cislo = z.OsobniCislo,
                                           Jmeno = z.Osoba.Jmeno,
                                           Prijmeni = z.Osoba.Prijmeni,
                                           DatumNarozeni = z.Osoba.DatumNarozeni,
                                           Narozen = z.Osoba.MistoNarozeni ?? string.Empty,
                                           RodneCislo = z.Osoba.RodneCislo ?? string.Empty,
                                           CisloOP = z.Osoba.CisloOP ?? string.Empty,
                                           Ulice = z.Osoba.SoukromaVazba.Sidlo.Ulice,
                                           PSC = z.Osoba.SoukromaVazba.Sidlo.PSC ?? string.Empty,
                                           Obec = z.Osoba.SoukromaVazba.Sidlo.Obec ?? string.Empty,
                                           Zeme = z.Osoba.SoukromaVazba.Sidlo.Zeme == null ? "CZ" : z.Osoba.SoukromaVazba.Sidlo.Zeme.Kod,
                                           Titul = z.Osoba.Titul ?? string.Empty,
                                           ZamestnanOd = z.DatumNastupu,
                                           ZamestnanDo = z.DatumUkonceni,
                                           DruhPracovnihoPomeru = z.VydelecnaCinnost.Nazev,
                                           Funkce = z.Funkce,
                                           SnizenaPracovniSchopnost = z.DuchodOdeDne == null ? false : true,
                                           HrubePoruseni = this.HrubePoruseniPredpisu.Checked,
                                           Kategorie_1 = zadany.Kategorie_1,
                                           Kategorie_2 = zadany.Kategorie_2,
                                           JinaSdeleni = zadany.JinaSdeleni,
                                           ZavazkyZamestnance = zadany.ZavazkyZamestnance
                                       }).ToList().FirstOrDefault();

                            if (zam != null)
                                Funkce.Data = zam.Funkce;

                            // Month records sorted ascending, with the most recent one last.
                            var mesZam = (from zm in this.DatovyProstor.Session.Query<ZamestnanecMesic>()
                                          where zm.Zamestnanec == przin
                                          select new
                                          {
                                              zm.ZdravotniPojistovna.Nazev,
                                              zm.TydenniUvazek,
                                              zm.Rok,
                                              zm.Mesic
                                          }).OrderBy(r => r.Rok).ThenBy(m => m.Mesic).ToList();


                            // The same filled-in end date as in the first branch, marked so it can
                            // be restored later.
                            if (zam.ZamestnanDo == null)
                            {
                                zam.ZamestnanDo = new DateTime(mesZam.LastOrDefault().Rok, mesZam.LastOrDefault().Mesic, DateTime.DaysInMonth(mesZam.LastOrDefault().Rok, mesZam.LastOrDefault().Mesic));
                                zmenamesicnedo = true;
                            }

                            // Prefers the month of the end date and otherwise falls back to the
                            // latest month record.
                            var mesZamPlat = (from zm in mesZam
                                              where zm.Rok == zam.ZamestnanDo.Value.Year
                                              where zm.Mesic == zam.ZamestnanDo.Value.Month
                                              select new
                                              {
                                                  zm.Nazev,
                                                  zm.TydenniUvazek,
                                                  zm.Rok,
                                                  zm.Mesic
                                              }).ToList().FirstOrDefault();

                            if (mesZamPlat == null)
                                mesZamPlat = mesZam.LastOrDefault();


                            if (mesZamPlat != null)
                            {
                                zam.ZdravotniPojistovna = mesZamPlat.Nazev;
                                zam.Uvazek = mesZamPlat.TydenniUvazek;
                            }

                            // Lower bound for sick-leave records, one year before the month of the
                            // end of employment.
                            RokZpet = new DateTime(zam.ZamestnanDo.Value.Year - 1, zam.ZamestnanDo.Value.Month, 1);
                            var PracovniNeschopnosti = (from zn in this.DatovyProstor.Session.Query<ZamestnanecNemocenska>()
                                                       where (zn.Zamestnanec.OsobniCislo == this.ZamestnanecCislo) && zn.Datum >= RokZpet //stejne nema smysl probirat v zaznamech nemocenske, ktere jsou starsi jak rok
                                                       select new
                                                       {
                                                           zn,
                                                       }
                              ).ToList();

                            // Open sick-leave records end at the filled-in end date, which is
                            // still present here.
                            foreach (var item in PracovniNeschopnosti.Select((value, i) => new { value, i }))
                            {
                                zam.Neschopnosti.Add(new PracovniNeschopnost()
                                {
                                    Radek = item.i,
                                    Od = item.value.zn.Datum,
                                    Do = item.value.zn.DatumDo == null ? zam.ZamestnanDo.Value : item.value.zn.DatumDo.GetValueOrDefault(),
                                    PocetDni = this.UrciDnyVNeschopnosti(item.value.zn, zam)
                                });
                            }



                            // Same deduction filter as in the first branch, with the same
                            // exclusions and dependence on the current day.
                            var zamSrazkyObj = (from zs in this.DatovyProstor.Session.Query<ZamestnanecSrazka>()
                                                where (zs.Zamestnanec.OsobniCislo == this.ZamestnanecCislo) && ((zs.DatumDo == null || zs.DatumDo >= DateTime.Today) && (zs.DruhMzdy.Kod != "580") && (zs.DruhMzdy.Kod != "543"))
                                                select new
                                                {
                                                    zs,
                                                }
                              ).ToList();

                            // Rows keep query order, and Radek is their zero-based index.
                            foreach (var item in zamSrazkyObj.Select((value, i) => new { value, i }))
                            {
                                zam.Srazky.Add(new SrazkaZeMzdy()
                                {
                                    Radek = item.i,
                                    Poradi = item.value.zs.Poradi,
                                    Druh = item.value.zs.DruhMzdy.Nazev,
                                    Celkem = item.value.zs.CelkovaSrazka,
                                    Mesicne = item.value.zs.MesicniSrazka,
                                    Splaceno = item.value.zs.CelkovaSrazka - item.value.zs.ZbyvaSrazit,
                                    VeProspech = item.value.zs.Subjekt != null ? item.value.zs.Subjekt.ToString() : string.Empty,
                                    Ucet = item.value.zs.CisloBU,
                                    VS = item.value.zs.VariabilniSymbol ?? string.Empty,
                                    SS = item.value.zs.SpecifickySymbol ?? string.Empty,
                                });
                            }

                            decimal _prumermzda = 0;
                            decimal _prumermzdatax = 0;
                            var zamTOP = (this.DatovyProstor.Session.GetObjectByKey<Zamestnanec>(zam.Zam));

                            // Averages are computed with the same reference date as in the first
                            // branch.
                            BLMzdyZalnovio.DejPrumeryProPracovniUrad(zamTOP,
                            zam.ZamestnanDo.Value,
                            ref _prumermzda, ref _prumermzdatax, default(Session));

                            zam.HrubyPrijem = _prumermzda;
                            zam.CistyPrijem = _prumermzdatax;

                            // The temporary end date is cleared only after the averages have used
                            // it.
                            if (zmenamesicnedo)
                            {
                                zam.ZamestnanDo = null;
                                zmenamesicnedo = false;
                            }
                            // Replaces the data source object and refreshes the bound controls, as
                            // in the first branch.
                            this.datasource.Data = zam;
                            this.UpdateGUI();

                            List<MujZamestnanec> list = new List<MujZamestnanec>();
                            list.Add(zam);
                            returnData = list;
                            break;
                        }
                    // An unrecognised variant leaves returnData null.
                    default:
                        {
                            break;
                        }
                }
            }
            else { SupervisorCore.ShowDialogMessage("Není vybrán zaměstnanec", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Information); }
            // Null when no employee was selected or the variant was not recognised; otherwise a
            // one-item list.
            return returnData;

        }
        /// <summary>
        /// Counts calendar days from the start of the sick leave to its end, or to ZamestnanDo when
        /// the record is open. It must run while ZamestnanDo is filled in, because the .Value
        /// access fails on an empty end date.
        /// </summary>
        decimal UrciDnyVNeschopnosti(ZamestnanecNemocenska nem, MujZamestnanec zam)
        {
            return BLMzdy.DejDnyVObdobi(nem.Datum, nem.DatumDo ?? zam.ZamestnanDo.Value, BLMzdy.KtereDnyEnum.Kalendářní_dny);
        }

        /// <summary>
        /// Metoda najde pohled pro sestavu
        /// </summary>
        /// <returns>pohled</returns>
        public override object DejObjektPopisu()
        {
            // Header values for the report. The memos fall back to empty strings, and the flags
            // are passed as the text "True" or "False". Vyhotovil and Telefon come from the most
            // recent DejData run, so they stay empty if that method has not yet found a header
            // record.
            return new
            {
                Criteria = DejPopisCriteria(),
                Date = DateTime.Now,
                Company_Name,
                Company_ID,
                Company_Street,
                Company_Street_Number,
                Company_City,
                Company_Postal_Code,
                AktualniRok,
                AktualniMesic,
                SdeleniJina = this.SdeleniJina.Data ?? string.Empty,
                ZavazkyZamestnance = this.ZavazkyZamestnance.Data ?? string.Empty,
                ZpracovanoDne = this.ZpracovanoDne.Data,
                ZapList = this.GenerujZapoctovyList.ToString(),
                PrumPrijem = this.GenerujPrumernePrijmy.ToString(),
                Vyhotovil,
                Telefon
            };
        }
    }
}
