/*
 * Builds a working-time fund report for payroll. It lists wage items for a chosen year and month
 * range, skips employees whose earning-activity code is DPP or DPČ, and keeps only wage types
 * flagged DnyNaPrepoctenyStav. It also computes the period's fund in days and hours. Init adds
 * year and month spin controls, a daily-hours field, two read-only fund fields, and employee, wage
 * type, centre and activity conditions. DejData parses the controls into rok, mesicOd and mesicDo,
 * runs the query and stores the fund. DejObjektPopisu reads those stored fields for the report
 * header, so DejData must run first.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    public class CasovyFondForm : FormSestavaTyp2<MzdovaSlozka>
    {
        public int ZamestnanecCislo;
        /// <summary>
        /// Fund values as last computed by DejData. FondDny stays 0 until then, so editing the
        /// daily hours before the first DejData shows an hours fund of 0.
        /// </summary>
        public decimal FondDny = 0;
        public decimal FondHodiny = 0;
        public decimal PocetDniVObdobi = 0;
        public decimal PocetHodinVObdobi = 0;
        /// <summary>
        /// Period bounds filled by DejData and reused by DejObjektPopisu. While they are still 0,
        /// the DateTime constructor there throws, because month 0 is out of range.
        /// </summary>
        int rok;
        int mesicOd;
        int mesicDo;
        /// <summary>
        /// Hours per working day, 7.5 by default; the fund in hours is the day count times this
        /// value.
        /// </summary>
        public decimal DenniUvazekHodin = (decimal)7.5;

        public string Company_Name { get; set; } = SupervisorKlasikCore.FirmaMajiteleLicence.Nazev;
        public string Company_ID { get; set; } = SupervisorKlasikCore.IcoMajiteleLicence;
        public string Company_Street { get; set; } = PostovniAdresa.UrciUlici(((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo.Ulice);
        /// <summary>
        /// The house number is taken as the last space-separated token of the street, and a street
        /// with no space yields the whole string.
        /// </summary>
        public string Company_Street_Number { get; set; } = ((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo.Ulice.Split(' ').LastOrDefault();
        public string Company_City { get; set; } = ((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo.Obec;
        /// <summary>
        /// Falls back to CZ when either the country or its code is null.
        /// </summary>
        public string Company_Country { get; set; } = ((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo.Zeme?.Kod ?? "CZ";
        public string Company_Postal_Code { get; set; } = ((Subjekt)SupervisorKlasikCore.FirmaMajiteleLicence).Sidlo.PSC;

        AXSpinControl ControlRok;
        AXSpinControl ControlMesicOd;
        AXSpinControl ControlMesicDo;
        /// <summary>
        /// The current payroll closing period supplies the default year and month. Both month
        /// controls start at the same month, so the initial range covers one month.
        /// </summary>
        public int AktualniRok = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;
        public int AktualniMesic = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;

        public CasovyFondForm(AXFormTask task = null) : base(task)
        {
        }

        AXTextDataField DenniUvazek;
        AXTextDataField FondPracovniDobyDny;
        AXTextDataField FondPracovniDobyHodiny;

        protected override void Init()
        {
            base.Init();
            ReadOnly = false;

            ControlRok = new Torravio.Framework.Application.AXSpinControl(this, "rok");
            ControlRok.Caption = "Rok";
            ControlRok.Data = AktualniRok;
            ControlRok.Enabled = true;
            Add(ControlRok);

            ControlMesicOd = new Torravio.Framework.Application.AXSpinControl(this, "mesicOd");
            ControlMesicOd.Caption = "Měsic Od";
            ControlMesicOd.Data = AktualniMesic;
            ControlMesicOd.Enabled = true;
            Add(ControlMesicOd);

            ControlMesicDo = new Torravio.Framework.Application.AXSpinControl(this, "mesicDo");
            ControlMesicDo.Caption = "Měsic Do";
            ControlMesicDo.Data = AktualniMesic;
            ControlMesicDo.Enabled = true;
            Add(ControlMesicDo);

            DenniUvazek = new AXTextDataField(this, "DenniUvazek");
            DenniUvazek.Caption = "Denní úvazek";
            DenniUvazek.SetDataType(typeof(decimal));
            DenniUvazek.Data = DenniUvazekHodin;
            // The handler keeps the displayed hours fund in step with edits to the daily hours.
            DenniUvazek.DataChanged += DenniUvazek_DataChanged;
            Add(DenniUvazek);

            FondPracovniDobyDny = new AXTextDataField(this, "FondPracovniDobyDny");
            FondPracovniDobyDny.Caption = "Fond pracovní doby dny";
            FondPracovniDobyDny.SetDataType(typeof(decimal));
            FondPracovniDobyDny.Data = FondDny;
            // Both fund fields are computed output, so they are disabled for input.
            FondPracovniDobyDny.Enabled = false;
            Add(FondPracovniDobyDny);

            FondPracovniDobyHodiny = new AXTextDataField(this, "FondPracovniDobyHodiny");
            FondPracovniDobyHodiny.Caption = "Fond pracovní doby hodiny";
            FondPracovniDobyHodiny.SetDataType(typeof(decimal));
            FondPracovniDobyHodiny.Data = FondHodiny;
            FondPracovniDobyHodiny.Enabled = false;
            Add(FondPracovniDobyHodiny);

            //Definuji zde odkaz Zamestnanec
            this.Podminky.PridejPodminku<Zamestnanec>("Zamestnanec", "SkupinaDokladu.Zamestnanec", "Zaměstnanec", VariantaPodminkySestavyEnum.Where);

            //Definuji zde moznost vyberu podminky CiselnikDruhMzdy
            Podminky.PridejPodminku<DruhMzdy>("DruhMzdy", "DruhMzdy", "CDM", VariantaPodminkySestavyEnum.Where);

            // The centre and activity conditions filter on the wage item's own properties, while
            // the employee condition goes through SkupinaDokladu.
            Podminky.PridejPodminku<Stredisko>("Stredisko", "Stredisko", "Středisko", VariantaPodminkySestavyEnum.Where);

            Podminky.PridejPodminku<Cinnost>("Cinnost", "Cinnost", "Činnost", VariantaPodminkySestavyEnum.Where);
        }

        private void DenniUvazek_DataChanged(object sender, EventArgs e)
        {
            // If the parse fails, TryParse sets DenniUvazekHodin to 0, which makes the hours fund
            // 0.
            decimal.TryParse(DenniUvazek.Data.ToString(), out DenniUvazekHodin);

            // Uses the stored FondDny; for example, 90 days at 8 hours gives 720. Only the control
            // changes here; FondHodiny keeps its value from DejData.
            FondPracovniDobyHodiny.Data = FondDny * DenniUvazekHodin;
            FondPracovniDobyHodiny.Update();
        }

        public override List<string> DejVarianty()
        {
            return new List<string> { "Členění dle zák. o zam. - osobní číslo, CDM" };
        }

        public override IList DejData()
        {
            // Stays null for any variant other than the single one offered by DejVarianty.
            IList DejData = null;

            // A value that fails to parse leaves its bound at 0.
            int.TryParse(ControlRok.Data.ToString(), out rok);
            int.TryParse(ControlMesicOd.Data.ToString(), out mesicOd);
            int.TryParse(ControlMesicDo.Data.ToString(), out mesicDo);

            if (ZvolenaVarianta == "Členění dle zák. o zam. - osobní číslo, CDM")
            {                
                // The query is deferred and runs at ToList below. It keeps items whose document is
                // in rok with a month from mesicOd to mesicDo inclusive, so a range cannot cross a
                // year end.
                var udajeOZamestnanci = from ms in DejQuery()                                      
                                        .Where(r => r.SkupinaDokladu.Doklad.Rok == rok && r.SkupinaDokladu.Doklad.Mesic >= mesicOd && r.SkupinaDokladu.Doklad.Mesic <= mesicDo && r.SkupinaDokladu.Zamestnanec.VydelecnaCinnost.Kod != "DPP" && r.SkupinaDokladu.Zamestnanec.VydelecnaCinnost.Kod != "DPČ" && r.DruhMzdy.DnyNaPrepoctenyStav)
                                        select new
                                        {
                                            // A null RodneCislo becomes an empty string. Stredisko
                                            // and Profese come from the employee, while Cinnost
                                            // comes from the wage item.
                                            Cislo = ms.SkupinaDokladu.Zamestnanec.OsobniCislo,
                                            Jmeno = ms.SkupinaDokladu.Zamestnanec.Osoba.Jmeno,
                                            Prijmeni = ms.SkupinaDokladu.Zamestnanec.Osoba.Prijmeni,
                                            Titul = ms.SkupinaDokladu.Zamestnanec.Osoba.Titul,
                                            DatumNarozeni = ms.SkupinaDokladu.Zamestnanec.Osoba.DatumNarozeni,
                                            RodneCislo = ms.SkupinaDokladu.Zamestnanec.Osoba.RodneCislo ?? string.Empty,
                                            Kod = ms.DruhMzdy.Kod,
                                            DruhMzdy = ms.DruhMzdy.Nazev,
                                            Hodiny = ms.Hodiny,
                                            Stredisko = ms.SkupinaDokladu.Zamestnanec.Stredisko.Kod,
                                            StrediskoNazev = ms.SkupinaDokladu.Zamestnanec.Stredisko.Nazev,
                                            Cinnost = ms.Cinnost.Kod,
                                            Profese = ms.SkupinaDokladu.Zamestnanec.Profese.Kod,
                                            ProfeseNazev = ms.SkupinaDokladu.Zamestnanec.Profese.Nazev,
                                            Castka = ms.Castka
                                        };

                // The period runs from day 1 of mesicOd to the last day of mesicDo, counted in
                // calendar days, and DaysInMonth covers leap Februaries. For 90 days at the
                // default 7.5, the hours come to 675.
                PocetDniVObdobi = BLMzdy.DejDnyVObdobi(new DateTime(rok, mesicOd, 1), new DateTime(rok, mesicDo, DateTime.DaysInMonth(rok, mesicDo)), BLMzdy.KtereDnyEnum.Kalendářní_dny);
                PocetHodinVObdobi = PocetDniVObdobi * DenniUvazekHodin;
                // Writes both the controls and the public fields, so the daily-hours handler and
                // DejObjektPopisu see the new day count.
                FondPracovniDobyHodiny.Data = PocetHodinVObdobi;
                FondHodiny = PocetHodinVObdobi;
                FondPracovniDobyHodiny.Update();
                FondPracovniDobyDny.Data = PocetDniVObdobi;
                FondDny = PocetDniVObdobi;
                FondPracovniDobyDny.Update();

                DejData = udajeOZamestnanci.ToList();
            }

            return DejData;
        }

        public override object DejObjektPopisu()
        {
            // Recomputes days and hours from the stored bounds and the current daily hours. After
            // a daily-hours edit, PocetHodinVObdobi can therefore differ from the FondHodiny saved
            // by DejData.
            PocetDniVObdobi = BLMzdy.DejDnyVObdobi(new DateTime(rok, mesicOd, 1), new DateTime(rok, mesicDo, DateTime.DaysInMonth(rok, mesicDo)), BLMzdy.KtereDnyEnum.Kalendářní_dny);
            PocetHodinVObdobi = PocetDniVObdobi * DenniUvazekHodin;
            return new
            {
                criteria = DejPopisCriteria(),
                report_datum = DateTime.Now,
                Company_Name,
                Company_ID,
                Company_Street,
                Company_Street_Number,
                Company_City,
                Company_Postal_Code,
                rok,
                mesicOd,
                mesicDo,
                FondDny,
                FondHodiny,
                DenniUvazek = DenniUvazekHodin,
                PocetDniVObdobi,
                PocetHodinVObdobi
            };
        }
    }
}
