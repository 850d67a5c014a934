/*
 * Provides a task that opens a report form about employee averages, with a year and a
 * quarter-or-month selector. Both default to the user's current payroll closing, and the quarter
 * is derived from its month. There are three variants. The first works by quarter (1–4), and any
 * other variant switches the second spinner to a month (1–12). The description object returns the
 * year and the spinner value. A nested class holds per-employee rows with a decimal average.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Forms;
using DevExpress.Spreadsheet;
using DevExpress.XtraEditors;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace.Core;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaVypisyPrumeru : Uloha
    {
        protected override object GetFormInternal()
        {
            return new FormSestavaVypisyPrumeru();
        }
    }

    public class FormSestavaVypisyPrumeru : FormSestavaTyp2<Zamestnanec>
    {
        /// <summary>
        /// Read once when the form is created, so later changes to the payroll closing are not seen
        /// by this form.
        /// </summary>
        public int AktualniMesic = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;
        public int AktualniRok = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;

        private Torravio.Framework.Application.AXSpinControl ControlRok;
        private Torravio.Framework.Application.AXSpinControl ControlKvartalMesic;
        public int AktualniKvartal;

        public FormSestavaVypisyPrumeru() : base(null)
        {
        }

        protected override void Init()
        {
            base.Init();

            // The quarter is the month divided by three, rounded up. Month 5 gives 1 with
            // remainder 2, so quarter 2. Month 6 gives 2 with no remainder, so it stays 2. Month
            // 12 gives 4.
            AktualniKvartal = AktualniMesic / 3;
            if (AktualniMesic % 3 > 0)
            {
                AktualniKvartal++;
            }

            ControlRok = new AXSpinControl(this, "controlrok")
            {
                Caption = "Za rok",
                Data = AktualniRok,
                Enabled = true
            };
            Add(ControlRok);

            ControlKvartalMesic = new AXSpinControl(this, "controlkvartalmesic")
            {
                Caption = "Kvartál",
                Data = AktualniKvartal,
                Enabled = true,
                MinValue = 1,
                MaxValue = 4
            };
            Add(ControlKvartalMesic);
            Podminky.PridejPodminku<Zamestnanec>("Zamestnanec", "this", "Zaměstnanec");
        }
        /// <summary>
        /// These strings must match the literal compared in PriZmeneVarianty character for
        /// character, or the quarter mode is never chosen.
        /// </summary>
        public override List<string> DejVarianty()
        {
            return
                new List<string>()
                {
                    "Pro pracovněprávní vztahy",
                    "Pro nemocenské dávky",
                    "Použité při výpočtu mezd"
                };
        }

        /// <summary>
        /// Every variant change resets the spinner to the current quarter or month, discarding what
        /// the user picked.
        /// </summary>
        protected override void PriZmeneVarianty()
        {
            base.PriZmeneVarianty();
            if (ZvolenaVarianta == "Pro pracovněprávní vztahy")
            {
                ControlRok.Caption = "Za rok";
                ControlKvartalMesic.Caption = "Kvartál";
                ControlKvartalMesic.MaxValue = 4;
                ControlKvartalMesic.Data = AktualniKvartal;
            }
            else
            {
                ControlRok.Caption = "Po rok";
                ControlKvartalMesic.Caption = "Měsíc";
                // The range is widened to 1–12 here so that every month can be chosen.
                ControlKvartalMesic.MaxValue = 12;
                ControlKvartalMesic.Data = AktualniMesic;
            }
        }

        /// <summary>
        /// Kvartal carries a quarter in the first variant and a month in the others.
        /// </summary>
        public override object DejObjektPopisu()
        {
            return new
            {
                Popis = DejPopisCriteria(),
                Rok = (int)ControlRok.Data,
                Kvartal = (int)ControlKvartalMesic.Data
            };
        }

        public class VybranyZamestnanec
        {
            public int ZamestnanecCislo { get; set; }
            public string ZamestnanecJmeno { get; set; }
            public string ZamestnanecPrijmeni { get; set; }
            public Zamestnanec Zamc { get; set; }
            public decimal Prumer { get; set; }
        }
    }
}
