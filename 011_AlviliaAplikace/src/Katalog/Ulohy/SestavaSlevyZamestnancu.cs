/*
 * Builds a tax-discount report for employees. SestavaSlevyZamestnancu hands out a new form. The
 * form's Init adds spinners for year, month-from and month-to, plus employee and discount-code
 * filter conditions. DejData reads the spinners on every call and queries the discount records,
 * returning one row per employee with that employee's discounts grouped by the first character of
 * the discount code. DejObjektPopisu returns the same spinner values together with the criteria
 * description.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Torravio.Framework;
using Torravio.Framework.Application;

using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaSlevyZamestnancu : Uloha
    {

        protected override object GetFormInternal()
        {
            return new FormSestavaSlevyZamestnancu();
        }
    }

    public class FormSestavaSlevyZamestnancu : FormSestavaTyp2<ZamestnanecSlevaNaDani>
    {

        //vstupy
        public int AktualniMesic = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;
        /// <summary>
        /// Year and month come from the current payroll closing when the form is created, and they
        /// seed the year spinner and the default range.
        /// </summary>
        public int AktualniRok = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;
        private AXSpinControl ControlRok;
        private AXSpinControl ControlMesicOd;
        private AXSpinControl ControlMesicDo;

        /// <summary>
        /// The default month range runs from January up to the closing month. DejData overwrites
        /// both fields with the spinner values.
        /// </summary>
        public int mesicOd = 1;
        public int mesicDo = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;
        public int AktualniKvartal;

        public FormSestavaSlevyZamestnancu() : base(null)
        {
        }

        protected override void Init()
        {
            base.Init();
            // Rounds the quarter up. Month 5 gives 5/3 = 1, and remainder 2 raises it to 2. Month
            // 6 gives 2 with remainder 0, so it stays 2.
            this.AktualniKvartal = AktualniMesic / 3;
            if (AktualniMesic % 3 > 0) { AktualniKvartal++; }

            ControlRok = new AXSpinControl(this, "controlrok"); ControlRok.Caption = "Za rok"; ControlRok.Data = AktualniRok; ControlRok.Enabled = true;
            Add(ControlRok);

            // The month spinners are limited to 1 through 12.
            ControlMesicOd = new AXSpinControl(this, "controlMesicOd"); ControlMesicOd.Caption = "Měsíc od"; ControlMesicOd.Data = mesicOd; ControlMesicOd.Enabled = true; ControlMesicOd.MinValue = 1; ControlMesicOd.MaxValue = 12;
            Add(ControlMesicOd);

            ControlMesicDo = new AXSpinControl(this, "controlMesicDo"); ControlMesicDo.Caption = "Měsíc do"; ControlMesicDo.Data = mesicDo; ControlMesicDo.Enabled = true; ControlMesicDo.MinValue = 1; ControlMesicDo.MaxValue = 12;
            Add(ControlMesicDo);

            // Registers the user-selectable conditions on the employee and on the discount type
            // code.
            Podminky.PridejPodminku<Zamestnanec>("Zamestnanec", "Zamestnanec", "Zaměstnanec");
            Podminky.PridejPodminku<ZamestnanecSlevaNaDani>("DruhSlevy.Kod", "this.DruhSlevy.Kod", "Druh slevy");
        }


        public override List<String> DejVarianty()
        {
            return new List<string>() { "Slevy zaměstnanců" };
        }

        ///Tato metoda implementuje netipovaný dotaz na data v různých variantách pro aktivovanou chtěnou variantu
        public override System.Collections.IList DejData()
        {
            IList data = null;
            int rok = (int)ControlRok.Data;
            mesicOd = (int)ControlMesicOd.Data;
            mesicDo = (int)ControlMesicDo.Data;
            // Builds a year*100+month key. For example, year 2024 and month-from 3 give 202403.
            int rokMesicOd = rok * 100 + mesicOd;

            if (ZvolenaVarianta == "Slevy zaměstnanců")
            {
                // Keeps records of the chosen year where the person has a name and the code does
                // not start with "1". Ended employees are kept only if their end-date key is at
                // least rokMesicOd, so an end in February 2024 (202402) drops out for 202403. The
                // groups use personal number, first name and surname, and RodneCislo comes from
                // Max over the group.
                data = DejQuery().Where(zs => zs.Zamestnanec.Osoba.Jmeno != null)
                                .Where(zs => zs.Zamestnanec.DatumUkonceni == null || (zs.Zamestnanec.DatumUkonceni != null && (zs.Zamestnanec.DatumUkonceni.Value.Year * 100 + zs.Zamestnanec.DatumUkonceni.Value.Month) >= rokMesicOd))
                                .Where(zs => zs.Rok == rok)
                                .Where(zs => zs.DruhSlevy.Kod.StartsWith("1") == false)
                                .GroupBy(zs => new { Cislo = zs.Zamestnanec.OsobniCislo, zs.Zamestnanec.Osoba.Jmeno, zs.Zamestnanec.Osoba.Prijmeni })
                                .Select(g => new
                                {
                                    ZamestnanecCislo = g.Key.Cislo,
                                    ZamestnanecJmeno = g.Key.Jmeno,
                                    ZamestnanecPrijmeni = g.Key.Prijmeni,
                                    ZamestnanecRC = g.Max(zs => zs.Zamestnanec.RodneCislo),  //aby tam nebylo null
                                    SlevyPodleKodu = g.GroupBy(zs => zs.DruhSlevy.Kod.Substring(0, 1)).Select(gg => new { KodZacatek = gg.Key, Slevy = gg.ToList() }).ToList()
                                })
                                .ToList();
            }
            // Stays null when the selected variant is not the single one offered.
            return data;
        }


        public override Object DejObjektPopisu()
        {
            // The anonymous object carries the criteria description and the current spinner
            // values, read again at call time.
            return new
            {
                Kriteria = DejPopisCriteria(),
                Rok = (int)ControlRok.Data,
                mesicOd = (int)ControlMesicOd.Data,
                mesicDo = (int)ControlMesicDo.Data
            };
        }

        /// <summary>
        /// Holds an employee number, first name, surname, the Zamestnanec entity and an average
        /// value.
        /// </summary>
        public class VybranyZamestnanec
        { //soubor naplněný záznamy o slevách zaměstnanců
            public int ZamestnanecCislo { get; set; }
            public String ZamestnanecJmeno { get; set; }
            public string ZamestnanecPrijmeni { get; set; }
            public Zamestnanec Zamc { get; set; }
            public decimal Prumer { get; set; }
        }
    }
}
