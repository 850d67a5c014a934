/*
 * Builds a dialog that posts CastkaKC corrections for prepayment items (PolozkaSalda of kind
 * Prijatá_záloha) in one chosen non-national currency, as of a chosen day. ButtonVybrat_Clicked
 * stores the currency in oidVybraneMeny, groups that currency's accounting entries per item and
 * keeps items whose Castka totals on MD and Dal match but whose CastkaKC totals differ. It fills
 * VybranePolozky with the gap to the rounded prescribed amount times rate. ButtonVystavit_Clicked
 * takes the rows ticked in Vyrovnat and writes one ObecnyUcetniDoklad in a separate data space: a
 * gain-account group for MD gaps and a loss-account group for Dal gaps. Selection must return rows
 * before posting is enabled; the flags jizVybrano and jizSpusteno stop each step from running
 * twice.
 */
using DevExpress.Data.Filtering;
using Torravio.Framework.Application;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Alvilia.Aplikace.Forms;
using Torravio.Framework;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    public class FormVyrovnaniUplatnenychZaloh : FormKlasik
    {
        /// <summary>
        /// Chooses whether ButtonVystavit posts the MD gaps; when ticked, the account from
        /// Nastaveni.KodUctuKurzoveZisky must exist.
        /// </summary>
        AXCheckBoxControl checkboxZuctovaMD;
        /// <summary>
        /// Chooses whether ButtonVystavit posts the Dal gaps; when ticked, the account from
        /// Nastaveni.KodUctuKurzoveZtraty must exist.
        /// </summary>
        AXCheckBoxControl checkboxZuctovaDal;
        /// <summary>
        /// Set only once ButtonVystavit_Clicked gets past its checks and finishes the posting
        /// block, whether or not the save succeeded; later clicks then return at once.
        /// </summary>
        bool jizSpusteno = false;
        AXButtonDataField ButtonVybrat;
        AXButtonDataField ButtonVystavit;
        AXMemoDataField MemoDataFieldProtokol;
        AXViewerControl Tabulka;
        /// <summary>
        /// Set only when a selection returns at least one row, so an empty result lets the user
        /// change the day or currency and try again.
        /// </summary>
        bool jizVybrano = false;
        AXButtonDataField ButtonOznacitVse;
        AXButtonDataField ButtonOznacitNic;
        /// <summary>
        /// Rows shown in Tabulka and read by ButtonVystavit_Clicked; ButtonVybrat_Clicked clears
        /// and refills it.
        /// </summary>
        public UpdatabelCollection<CursoreZalohyKVyrovnani> VybranePolozky;
        AXLookUpControl radaDokladyUctoLookUp;
        AXDateTimeDataField dateEditKeDni;
        AXLookUpControl menaLookup;
        AXTextDataField txtBoxKurz;

        public bool dleVyberuzKnihy = false;
        public bool jenZapujckyStrediskaUzivatele = true;

        [Parameter]
        public IEnumerable<object> OidZV { get; internal set; }
        public override bool? DecideIsDialog()
        {
            return true;
        }
        public FormVyrovnaniUplatnenychZaloh(Torravio.Framework.AXFormTask task = null) : base(task)
        {
        }

        protected override void Init()
        {
            base.Init();

            // Default day is the last day of the previous month: the first of the current month
            // minus one day, so any day in January gives 31 December of the year before.
            DateTime keDni = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddDays(-1);

            this.dateEditKeDni = new AXDateTimeDataField(this, "dateEditKeDni");
            this.dateEditKeDni.Caption = "Ke dni";
            this.dateEditKeDni.DataChanged += DateEditKeDni_DataChanged;
            this.Add(this.dateEditKeDni);
            this.dateEditKeDni.Enabled = true;
            this.dateEditKeDni.Data = keDni;


            this.ButtonVybrat = new AXButtonDataField(this, null);
            this.ButtonVybrat.Name = "ButtonVybrat";
            this.ButtonVybrat.Caption = "Vybrat zálohy k zúčtování";
            this.ButtonVybrat.Clicked += ButtonVybrat_Clicked;
            this.Add(this.ButtonVybrat);
            this.ButtonVystavit = new AXButtonDataField(this, null);
            this.ButtonVystavit.Name = "ButtonZapsat";
            this.ButtonVystavit.Caption = "Zúčtovat vybrané zálohy";
            this.ButtonVystavit.Clicked += ButtonVystavit_Clicked;
            // Stays disabled until ButtonVybrat_Clicked finds at least one row.
            this.ButtonVystavit.Enabled = false;
            this.Add(this.ButtonVystavit);


            this.MemoDataFieldProtokol = new AXMemoDataField(this, "MemoDataFieldProtokol");
            this.MemoDataFieldProtokol.Caption = "Protokol";
            this.Add(this.MemoDataFieldProtokol);

            this.VybranePolozky = new UpdatabelCollection<CursoreZalohyKVyrovnani>();
            this.Tabulka = new AXViewerControl(this, "tabulka");
            this.Tabulka.Caption = "Vybrané zálohy";
            this.Tabulka.Enabled = false;
            this.Add(this.Tabulka);

            this.ButtonOznacitVse = new AXButtonDataField(this, null);
            this.ButtonOznacitVse.Name = "ButtonOznacitVse";
            this.ButtonOznacitVse.Caption = "Označit všechny ZV";
            this.Add(this.ButtonOznacitVse);
            this.ButtonOznacitVse.Clicked += ButtonOznacitVse_Clicked;

            base.Init();

            this.ButtonOznacitNic = new AXButtonDataField(this, null);
            this.ButtonOznacitNic.Name = "ButtonOznacitNic";
            this.ButtonOznacitNic.Caption = "Zrušit označení ZV";
            this.Add(this.ButtonOznacitNic);
            this.ButtonOznacitNic.Clicked += ButtonOznacitNic_Clicked;

            this.radaDokladyUctoLookUp = new AXLookUpControl(this, "radaDokladyUctoLookUp");
            this.radaDokladyUctoLookUp.DataMemberInfo = typeof(RadaDokladu);
            this.radaDokladyUctoLookUp.Caption = "Obecným účetním dokladem řady";
            int idDatainfoUD = SupervisorKlasikCore.DejKlicDataInfa(typeof(ObecnyUcetniDoklad));
            // Default series: the first RadaDokladu whose accounting year contains the default day
            // and whose document type key matches ObecnyUcetniDoklad; null when none exists.
            var value = this.DatovyProstor.Query<RadaDokladu>().FirstOrDefault(x => x.UcetniRok.DatumOd <= keDni && x.UcetniRok.DatumDo >= keDni && x.TypDokladu.Oid == idDatainfoUD);
            this.radaDokladyUctoLookUp.Data = value;
            // Restricts the lookup to the document type only, not the year; ButtonVystavit_Clicked
            // later rejects a day that lies outside the chosen series' year.
            this.radaDokladyUctoLookUp.Criteria = new BinaryOperator("TypDokladu.Oid", idDatainfoUD);
            this.radaDokladyUctoLookUp.Enabled = true;
            this.Add(this.radaDokladyUctoLookUp);


            // Starts on the national currency, which ButtonVybrat_Clicked rejects, so the user has
            // to pick another currency before selecting.
            menaLookup = new AXLookUpControl(this, nameof(menaLookup))
            {
                Caption = "Měna",
                LookupClassinfo = this.DataSpace.Session.GetClassInfo(typeof(Mena)),
                DataMemberInfo = new Torravio.Framework.AXMemberInfo(typeof(Mena)),
                Data = this.DataSpace.Session.Query<Mena>().FirstOrDefault(x => x.Oid == Mena.OidNarodniMeny),
                AlwaysEditable = true
            };
            this.menaLookup.DataChanged += MenaLookup_DataChanged;
            this.Add(menaLookup);

            // Both sides default to ticked, so unless the user changes them, posting covers MD and
            // Dal gaps.
            checkboxZuctovaMD = new AXCheckBoxControl(this, "checkboxTiskFV")
            {
                Caption = "Doúčtovat MD",
                AlwaysEditable = true,
                Checked = true
            };
            this.Add(checkboxZuctovaMD);

            checkboxZuctovaDal = new AXCheckBoxControl(this, "checkboxZuctovaDal")
            {
                Caption = "Doúčtovat DAL",
                AlwaysEditable = true,
                Checked = true
            };
            this.Add(checkboxZuctovaDal);
        }

        private void DateEditKeDni_DataChanged(object sender, EventArgs e)
        {
            nastavkurz();
        }

        private void MenaLookup_DataChanged(object sender, EventArgs e)
        {
            nastavkurz();
        }
        /// <summary>
        /// Acts only when txtBoxKurz exists and both a currency and a DateTime day are set; the
        /// national currency gets a fixed rate of 1 and a locked field, any other currency gets
        /// BLKurzy.DejKurz for that day and an editable field. Called whenever the day or the
        /// currency changes.
        /// </summary>
        private void nastavkurz()
        {
            if (this.txtBoxKurz != null)
            {
                Mena mena = menaLookup?.Data as Mena;
                if (mena != null)
                {
                    if (dateEditKeDni?.Data is DateTime dtm)
                    {
                        if (mena.Oid == Mena.OidNarodniMeny)
                        {
                            this.txtBoxKurz.Data = (float)1;
                            txtBoxKurz.Enabled = false;
                        }
                        else
                        {
                            this.txtBoxKurz.Data = BLKurzy.DejKurz(mena, dtm);
                            txtBoxKurz.Enabled = true;
                        }
                    }
                }

            }
        }
        /// <summary>
        /// Acts only once Tabulka holds the collection, that is after a selection; rows flagged
        /// Nelze keep their Vyrovnat value.
        /// </summary>
        private void ButtonOznacitNic_Clicked(object sender, EventArgs e)
        {
            if (Tabulka?.Data is UpdatabelCollection<CursoreZalohyKVyrovnani> poleZapujck)
            {
                foreach (CursoreZalohyKVyrovnani item in poleZapujck.Where(x => !x.Nelze))
                {
                    item.Vyrovnat = false;
                }
                poleZapujck.Update();
            }
        }

        /// <summary>
        /// Same pass as ButtonOznacitNic_Clicked but ticks instead of clearing; rows flagged Nelze
        /// are left out.
        /// </summary>
        private void ButtonOznacitVse_Clicked(object sender, EventArgs e)
        {
            if (Tabulka?.Data is UpdatabelCollection<CursoreZalohyKVyrovnani> poleZapujck)
            {
                foreach (CursoreZalohyKVyrovnani item in poleZapujck.Where(x => !x.Nelze))
                {
                    item.Vyrovnat = true;
                }
                poleZapujck.Update();
            }
        }
        private void ButtonVybrat_Clicked(object sender, EventArgs e)
        {
            try
            {


                // A successful selection locks the result so the rows the user ticks are not
                // replaced.
                if (this.jizVybrano)
                {
                    return;
                }

                DateTime poDen = DateTime.Today;

                // An empty day field falls back to today.
                if (dateEditKeDni.Data is DateTime poDen401)
                    poDen = poDen401;

                // Získání oidVybraneMeny z controlu menaLookup
                oidVybraneMeny = Mena.OidNarodniMeny;
                if (menaLookup?.Data is Mena mena)
                    oidVybraneMeny = mena.Oid;


                if (oidVybraneMeny == Mena.OidNarodniMeny)
                {
                    SupervisorCore.ShowDialogMessage("Lze pouze pro cizí měnu");
                    return;
                }

                SupervisorCore.ShowWaitWindow("Vybírají se zálohy");
                // One group per PolozkaSalda Oid. Max only lifts fields of the item itself, which
                // are the same in every entry of the group. The four sums split entries by side
                // and count only those dated on or before poDen, with Castka in the CM pair and
                // CastkaKC in the other; obratpozdeji marks items having any entry after poDen.
                var query = this.DataSpace.Query<UcetniZapis>().Where(x => x.PolozkaSalda != null && x.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Prijatá_záloha && x.PolozkaSalda.Mena.Oid == this.oidVybraneMeny).GroupBy(q => new { PolozkaOid = q.PolozkaSalda.Oid }).Select(p => new
                {
                    PolozkaOid = p.Key.PolozkaOid,
                    PolozkaKod = p.Max(q => q.PolozkaSalda.Polozka),
                    PolozkaNazev = p.Max(q => q.PolozkaSalda.Text),
                    SubjektNazev = p.Max(q => q.PolozkaSalda.NazevSubjektu),
                    SubjektOid = p.Max(q => q.PolozkaSalda.Subjekt.Oid),
                    SubjektIco = p.Max(q => q.PolozkaSalda.Subjekt.Firma.Ico),
                    SubjektDic = p.Max(q => q.PolozkaSalda.Subjekt.Firma.Dic),
                    CastkaPredpis = p.Max(q => q.PolozkaSalda.CastkaPredpis),
                    ZuctovanoMDCM = p.Sum(q => (q.Strana == StranaObratuUctuEnum.MD && q.Datum.Date <= poDen.Date) ? q.Castka : 0),
                    ZuctovanoDalCM = p.Sum(q => (q.Strana == StranaObratuUctuEnum.Dal && q.Datum.Date <= poDen.Date) ? q.Castka : 0),
                    ZuctovanoMD = p.Sum(q => (q.Strana == StranaObratuUctuEnum.MD && q.Datum.Date <= poDen.Date) ? q.CastkaKC : 0),
                    ZuctovanoDal = p.Sum(q => (q.Strana == StranaObratuUctuEnum.Dal && q.Datum.Date <= poDen.Date) ? q.CastkaKC : 0),

                    Mena = p.Max(q => q.PolozkaSalda.Mena.Kod),
                    KurzMeny = p.Max(q => q.PolozkaSalda.KurzMeny),
                    ZeDne = p.Max(q => q.PolozkaSalda.DatumZapisu),
                    obratpozdeji = p.Any(q=>q.Datum.Date > poDen.Date)
                });

                // Keeps items that have a non-zero prescribed amount, no entries after poDen,
                // equal Castka on both sides and non-zero but unequal CastkaKC sums. Example: MDCM
                // 1000 and DalCM 1000 with MD 24800 and Dal 25300 passes; MD 25000 and Dal 25000
                // does not.
                var valueDPH = from p in query
                               where p.CastkaPredpis != decimal.Zero && (p.obratpozdeji == false) && (
                                                p.ZuctovanoMD != decimal.Zero && p.ZuctovanoDal != decimal.Zero && p.ZuctovanoMD != p.ZuctovanoDal) 
                                                && p.ZuctovanoMDCM==p.ZuctovanoDalCM
                               select new
                               {
                                   PolozkaOid = p.PolozkaOid,
                                   PolozkaKod = p.PolozkaKod,
                                   SubjektNazev = p.SubjektNazev,
                                   KurzMeny = p.KurzMeny,
                                   CastkaPredpis = p.CastkaPredpis,
                                   ZuctovanoMDCM = p.ZuctovanoMDCM,
                                   ZuctovanoDalCM = p.ZuctovanoDalCM,
                                   ZuctovanoMD = p.ZuctovanoMD,
                                   ZuctovanoDal = p.ZuctovanoDal,
                               };


                // Cleared first so a repeated selection after an empty result starts fresh.
                VybranePolozky.Clear();
                foreach (var item in valueDPH.ToList())
                {
                    CursoreZalohyKVyrovnani polozkaZapujcky = new CursoreZalohyKVyrovnani();
                    polozkaZapujcky.Polozka = item.PolozkaKod;
                    polozkaZapujcky.PolozkaOid = item.PolozkaOid;
                    polozkaZapujcky.Jmeno = item.SubjektNazev;
                    polozkaZapujcky.Predpis = item.CastkaPredpis;
                    decimal kurz = System.Convert.ToDecimal(item.KurzMeny);
                    polozkaZapujcky.Kurz = kurz;
                    // Target CastkaKC for both sides is the prescribed amount times the item's
                    // rate, rounded to 2 places. Example: 1000 at 25 gives 25000; with MD 24800
                    // and Dal 25300, DouctovatMD is 200 and DouctovatDal is -300.
                    decimal vyrovnavaCM = AXMath.Round(item.CastkaPredpis * kurz, 2);

                    polozkaZapujcky.MdCM = item.ZuctovanoMDCM;
                    polozkaZapujcky.DalCM = item.ZuctovanoDalCM;

                    polozkaZapujcky.Md = item.ZuctovanoMD;
                    polozkaZapujcky.DouctovatMD = vyrovnavaCM - item.ZuctovanoMD;
                    polozkaZapujcky.Dal = item.ZuctovanoDal;
                    polozkaZapujcky.DouctovatDal = vyrovnavaCM - item.ZuctovanoDal;


                    polozkaZapujcky.ExistNezuctovane = false;
                    this.VybranePolozky.Add(polozkaZapujcky);
                }
                Tabulka.Data = VybranePolozky;
                // Only a non-empty result locks selection and currency and enables posting;
                // otherwise all inputs stay as they were.
                if (VybranePolozky.Count > 0)
                {
                    this.jizVybrano = true;
                    this.ButtonVybrat.Enabled = false;
                    ButtonVystavit.Enabled = true;
                    Tabulka.Enabled = true;
                    radaDokladyUctoLookUp.Enabled = true;
                    dateEditKeDni.Enabled = true;
                    menaLookup.Enabled = false;
                }
                else
                {
                    SupervisorCore.ShowDialogMessage("Nebyly nalezeny žádné zálohy ke korekci");
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                // Runs on every exit, including the early returns that come before the wait window
                // is shown.
                SupervisorCore.HideWaitForm();
            }
        }

        /// <summary>
        /// Written by ButtonVybrat_Clicked and read by its query; posting does not read it.
        /// </summary>
        public int oidVybraneMeny;

        private void ButtonVystavit_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (jizSpusteno)
                {
                    return;
                }

                string zprava = "";

                // First count covers every ticked row; each side recounts below, keeping only rows
                // with a non-zero gap on that side.
                int pocetAll = VybranePolozky.Where(x => x.Vyrovnat).Count();

                bool douctovatMD = checkboxZuctovaMD.Checked;
                bool douctovatDAl = checkboxZuctovaDal.Checked;

                if (pocetAll == 0)
                {
                    SupervisorCore.ShowDialogMessage("Žádné položky k vyrovnání");
                    return;
                }

                // Anything other than Yes ends the method before the data space is created and
                // leaves jizSpusteno false.
                if (SupervisorCore.ShowDialogMessage($"Doúčtovat kurzové rozdíly u {pocetAll} záloh?", "Potvrzení", AXDialogButtons.YesNo) != AXDialogResultEnum.Yes)
                {
                    return;
                }

                int pocetMD = 0;
                int pocetDal = 0;

                // New document and entries live in their own data space, so one Save writes them
                // together; the finally block disposes it on every path, including the early
                // returns.
                AXSpace space2 = new DatovyProstor<ObecnyUcetniDoklad>();
                try
                {

                    Mena cs = space2.Query<Mena>().Where(x => x.Oid == Mena.OidNarodniMeny).FirstOrDefault<Mena>();
                    DateTime datumVstup = dateEditKeDni?.Data is DateTime datum302 ? datum302 : DateTime.Today;
                    RadaDokladu poslrada = null;
                    if (radaDokladyUctoLookUp.Data is RadaDokladu poslrad303)
                    {
                        // The lookup value belongs to the form's data space, so the series is
                        // loaded again by key inside space2 before the document uses it.
                        poslrada = space2.Session.GetObjectByKey<RadaDokladu>(poslrad303.Oid);
                    }
                    if (poslrada == null)
                    {
                        SupervisorCore.ShowDialogMessage("Nezadána řada obecných účetních dokladů");
                        return;
                    }
                    else
                    {
                        // Returns from these checks leave jizSpusteno false, so the user can fix
                        // the inputs and click again.
                        if (datumVstup < poslrada.UcetniRok.DatumOd || datumVstup > poslrada.UcetniRok.DatumDo)
                        {
                            SupervisorCore.ShowDialogMessage($"Datum {datumVstup} neodpovídá roku řady {poslrada.UcetniRok.ThisString}");
                            return;
                        }
                    }

                    string kodUctuKurzZisk = SupervisorKlasikCore.Nastaveni.KodUctuKurzoveZisky;
                    string kodUctuKurzZtrata = SupervisorKlasikCore.Nastaveni.KodUctuKurzoveZtraty;

                    // A missing account blocks posting only when its side is ticked; with MD
                    // unticked a missing gain account is allowed.
                    Ucet uct = space2.Query<Ucet>().FirstOrDefault(x => x.Kod == kodUctuKurzZisk);
                    if (uct == null && douctovatMD)
                    {
                        SupervisorCore.ShowDialogMessage($"Chybí účet {kodUctuKurzZisk}");
                        return;
                    }
                    Ucet uct2 = space2.Query<Ucet>().FirstOrDefault(x => x.Kod == kodUctuKurzZtrata);
                    if (uct2 == null && douctovatDAl)
                    {
                        SupervisorCore.ShowDialogMessage("Chybí účet " + kodUctuKurzZtrata);
                        return;
                    }

                    ObecnyUcetniDoklad doklad = null;

                    DateTime datum = datumVstup;

                    // Accounting month is taken from the series' year, the first one whose dates
                    // contain the posting day; none found means the day and series do not fit.
                    UcetniMesic mesicUcto = poslrada.UcetniRok.UcetniMesice.FirstOrDefault<UcetniMesic>(x => x.DatumOd.Date <= datum && x.DatumDo.Date >= datum);
                    if (mesicUcto == null)
                    {
                        SupervisorCore.ShowDialogMessage(string.Concat(new object[] { "Nesoulad obdodí řady a zadaného data ke dni", Environment.NewLine, "Pro řadu ", poslrada.ThisString, " je přípustné datum ", poslrada.UcetniRok.DatumOd, " - ", poslrada.UcetniRok.DatumDo }));
                        return;
                    }
                    // Creates the document in the chosen series; the cast expects Doklad.Poridit
                    // to return an ObecnyUcetniDoklad.
                    doklad = (ObecnyUcetniDoklad)Doklad.Poridit(poslrada);

                    if (doklad == null)
                    {
                        zprava += $"Chyba při vytvoření účetního dokladu";
                        return;
                    }
                    doklad.Datum = datum;
                    doklad.Popis = "Doúčtování kurzových rozdílů vyrovnaných záloh";


                    // Every line created below uses the national currency, whatever currency was
                    // selected.
                    Mena meVyberu = cs;

                    #region MD
                    if (douctovatMD)
                    {
                        // MD group uses Zapis 1, with a header line as Radek 0 and item lines
                        // numbered from 1.
                        int optimuZapisuMD = 1;
                        int optimuRadkuMD = 0;
                        pocetAll = VybranePolozky.Where(x => x.Vyrovnat && x.DouctovatMD != 0).Count();
                        if (pocetAll > 0)
                        {
                            UcetniZapis zapis503 = null;
                            UcetniZapis prvni403 = null; ;

                            Ucet ucetKurzZisk = uct;
                            // Header line on the gain account, on the Dal side, rate 1; the shown
                            // code sets no amount on it.
                            prvni403 = new UcetniZapis(space2);

                            prvni403.Zapis = optimuZapisuMD;
                            prvni403.Radek = 0;
                            doklad.UcetniZapisy.Add(prvni403);
                            prvni403.Datum = datum;
                            prvni403.UcetniMesic = mesicUcto;
                            prvni403.Strana = StranaObratuUctuEnum.Dal;
                            prvni403.Ucet = ucetKurzZisk;

                            prvni403.Mena = meVyberu;
                            prvni403.KurzMeny = 1;


                            pocetMD = 0;
                            // One MD line per ticked row with a non-zero MD gap, on the account of
                            // that row's PolozkaSalda, with Castka 0 and CastkaKC equal to the
                            // gap, positive or negative.
                            foreach (var item in VybranePolozky.Where(x => x.Vyrovnat && x.DouctovatMD != 0))
                            {
                                zapis503 = new UcetniZapis(space2);
                                zapis503.Zapis = optimuZapisuMD;
                                optimuRadkuMD++;
                                zapis503.Radek = optimuRadkuMD;
                                zapis503.Datum = datum;
                                zapis503.Mena = meVyberu;
                                zapis503.UcetniMesic = mesicUcto;
                                zapis503.Strana = StranaObratuUctuEnum.MD;
                                doklad.UcetniZapisy.Add(zapis503);
                                // Validation is off while PolozkaSalda and Ucet are assigned and
                                // back on before the amounts are set.
                                zapis503.CanBeValidated = false;
                                zapis503.PolozkaSalda = space2.Query<PolozkaSaldokonta>().FirstOrDefault(x => x.Oid == item.PolozkaOid);
                                zapis503.Ucet = zapis503.PolozkaSalda.Ucet;
                                zapis503.CanBeValidated = true;
                                zapis503.Castka = decimal.Zero;
                                zapis503.CastkaKC = item.DouctovatMD;
                                pocetMD++;
                                // Progress text shows lines made so far against the MD count, e.g.
                                // 3/12.
                                SupervisorCore.ShowWaitWindow($"Vytváří se dorovnání MD kurzových rozdílů záloh {pocetMD}/{pocetAll}");
                            }
                        }
                    }
                    #endregion
                    #region DAL
                    if (douctovatDAl)
                    {
                        pocetAll = VybranePolozky.Where(x => x.Vyrovnat && x.DouctovatDal != 0).Count();
                        if (pocetAll > 0)
                        {
                            // Dal group uses Zapis 2, so its lines stay apart from the MD group in
                            // the same document.
                            int optimuZapisu = 2;
                            int optimuRadku = 0;

                            UcetniZapis zapis42 = null;
                            UcetniZapis zapis503 = null;

                            Ucet ucetKurzZtr = uct2;
                            // Header line on the loss account, on the MD side, rate 1; like the MD
                            // header, it gets no amount here.
                            zapis42 = new UcetniZapis(space2);
                            zapis42.Zapis = optimuZapisu;
                            zapis42.Radek = 0;
                            doklad.UcetniZapisy.Add(zapis42);
                            zapis42.Datum = datum;
                            zapis42.UcetniMesic = mesicUcto;
                            zapis42.Strana = StranaObratuUctuEnum.MD;
                            zapis42.Ucet = ucetKurzZtr;
                            zapis42.Mena = meVyberu;
                            zapis42.KurzMeny = 1;

                            //Create Dal records 
                            pocetDal = 0;
                            // One Dal line per ticked row with a non-zero Dal gap, with CastkaKC
                            // equal to that gap; Castka is not set on these lines.
                            foreach (var item in VybranePolozky.Where(x => x.Vyrovnat && x.DouctovatDal != 0))
                            {
                                zapis503 = new UcetniZapis(space2);
                                zapis503.Zapis = optimuZapisu;
                                optimuRadku++;
                                zapis503.Radek = optimuRadku;
                                zapis503.Datum = datum;
                                zapis503.Mena = meVyberu;
                                zapis503.UcetniMesic = mesicUcto;
                                zapis503.Strana = StranaObratuUctuEnum.Dal;
                                doklad.UcetniZapisy.Add(zapis503);
                                zapis503.PolozkaSalda = space2.Query<PolozkaSaldokonta>().FirstOrDefault(x => x.Oid == item.PolozkaOid);
                                zapis503.Ucet = zapis503.PolozkaSalda.Ucet;
                                zapis503.CastkaKC = item.DouctovatDal;
                                pocetDal++;
                                SupervisorCore.ShowWaitWindow($"Vytváří se dorovnání DAL kurzových rozdílů záloh {pocetDal}/{pocetAll}");
                            }
                        }
                    }
                    #endregion

                    // Counts only item lines, not headers; zero, for example with both checkboxes
                    // off, means nothing is saved and space2 is disposed with its changes.
                    int pocet = pocetMD + pocetDal;
                    if (pocet > 0)
                    {
                        SupervisorCore.ShowWaitWindow($"Ukládá se účetní doklad {doklad.Cislo}");
                        // Save(false) reports failure through its return value, and the message
                        // then shows space2.Exception.
                        if (space2.Save(false))
                        {
                            zprava += $"OK"+ Environment.NewLine + $"Účetně vyrovnáno obecným dokladem {doklad.Cislo}";
                        }
                        else
                        {
                            zprava += $"Chyba při uložení dat" + Environment.NewLine + space2.Exception.Message;
                        }
                        // Inputs are disabled after a save attempt whether it succeeded or failed.
                        this.ButtonVybrat.Enabled = false;
                        this.ButtonVystavit.Enabled = false;
                        this.Tabulka.Enabled = false;
                        this.radaDokladyUctoLookUp.Enabled = false;
                        this.dateEditKeDni.Enabled = false;
                        menaLookup.Enabled = false;

                        SupervisorCore.HideWaitForm();
                        SupervisorCore.ShowDialogMessage(zprava);
                    }
                    else
                    {
                        SupervisorCore.HideWaitForm();
                        SupervisorCore.ShowDialogMessage("Žádné zálohy k zúčtování");
                    }
                }
                finally {
                    space2?.Dispose();
                }


                // Reached only after the posting block ends without a return or exception, so
                // later clicks do nothing.
                jizSpusteno = true;
                // Grid is redrawn so it shows the current row values; nothing happens when the
                // viewer has no grid.
                Tabulka.Grid?.RefreshData();
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

        public void NastavitPodleKnihy()
        {
        }
        public override string GetCaption()
        {
            return "Kurzové rozdíly vyrovnaných záloh";
        }

    }
}
