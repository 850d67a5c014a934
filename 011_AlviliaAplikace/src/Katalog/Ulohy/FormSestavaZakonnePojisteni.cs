/*
 * Builds a quarterly report of statutory insurance: it sums wage items with kinds 701 and 705 per
 * employee for one quarter, lists them in a table and derives the premium from a per-mille rate.
 * Init works out the "on" quarter and the preceding "for" quarter and creates the controls.
 * DejData reads the "for" period from those controls, queries, and refreshes the table and totals.
 * DejVysiPojistneho runs the form without a user, exports it to PDF and returns the premium.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Core;
using Alvilia.Aplikace.Forms;
using System.Collections.Generic;
using System;
using System.Linq;
using System.IO;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class FormSestavaZakonnePojisteni : FormSestavaTyp2<MzdovaSlozka>
    {

        /// <summary>
        /// Both are overwritten in Init: the month only when no quarter is preset, and the year in
        /// every case.
        /// </summary>
        public int AktualniMesic = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Mesic;
        public int AktualniRok = SupervisorKlasikCore.ProstrediUzivatele.AktualniUzaverkaMezd.Rok;
        public int RokTisku;
        public int MesicTisku;
        /// <summary>
        /// Per-mille rate; stays 1 unless the setting holds a positive value.
        /// </summary>
        public decimal SazbaPromile = 1m;

        AXSpinControl ControlRokNaObdobi;
        AXSpinControl ControlKvartalNaObdobi;
        AXSpinControl ControlRokZaObdobi;
        AXSpinControl ControlKvartalZaObdobi;
        AXTextDataField Sazba;
        AXTextDataField ZakladCelkem;
        AXTextDataField PojistneCelkem;
        AXViewerControl TabulkaPracovnici;
        AXDataObjectDataSource datasource;

        public FormSestavaZakonnePojisteni() : base(null)
        {
        }

        /// <summary>
        /// One table row per employee number, with Zaklad the sum of that employee's amounts over
        /// the quarter.
        /// </summary>
        public class MujZamestnanec : AXBindableObjectBase
        {
            public int ZamestnanecCislo { get; set; }
            public string Stredisko { get; set; }
            public string Jmeno { get; set; }
            public string Prijmeni { get; set; }
            public decimal Zaklad { get; set; }
        }

        override protected void Init()
        {
            base.Init();


            datasource = new AXDataObjectDataSource(this, "ds");
            datasource.Data = Zamestnanci;
            var promile = SupervisorKlasikCore.Nastaveni.PromileZakonnePojisteni;
            if (promile > 0)
            {
                SazbaPromile = promile;
            }



            if (ZaKvartal > 0)
            {
                // A caller-set ZaKvartal is the "for" quarter; the "on" quarter is the one after it.
                AktualniKvartal = ZaKvartal % 4 + 1;
            }
            else
            {
                // Month to quarter: month 5 gives 5 / 3 = 1, and the remainder 2 raises it to 2;
                // month 3 gives 1 with no remainder, so it stays 1.
                AktualniMesic = DateTime.Today.Month;
                AktualniKvartal = AktualniMesic / 3;
                if (AktualniMesic % 3 > 0) AktualniKvartal++;
            }

            if (ZaRok > 0)
            {
                // A "for" quarter of 4 makes the "on" quarter 1 of the next year, so the year
                // moves on by one.
                AktualniRok = ZaKvartal == 4 ? ZaRok + 1 : ZaRok;
            }
            else
            {
                AktualniRok = DateTime.Today.Year;
            }



            ControlRokNaObdobi = new AXSpinControl(this, "controlroknaobdobi")
            {
                Caption = "Na obdobi rok",
                Data = AktualniRok,
                Enabled = true,

            };



            Add(ControlRokNaObdobi);

            ControlKvartalNaObdobi = new AXSpinControl(this, "controlkvartalnaobdobi")
            {
                Caption = "Na období kvartál",
                Data = AktualniKvartal,
                Enabled = true,
                MinValue = 1,
                MaxValue = 4


            };

            Add(ControlKvartalNaObdobi);

            // The "for" period is always recomputed as the quarter before the "on" one, so a
            // preset ZaKvartal 4 with year Y round-trips through "on" quarter 1 of Y+1 back to 4
            // and Y.
            ZaKvartal = AktualniKvartal - 1;
            ZaRok = AktualniRok;
            if (ZaKvartal == 0)
            {
                ZaKvartal = 4;
                ZaRok = ZaRok - 1;
            }
            ControlRokZaObdobi = new AXSpinControl(this, "controlrokzaobdobi")
            {
                Caption = "Za obdobi rok",
                Data = ZaRok,
                Enabled = true,

            };

            Add(ControlRokZaObdobi);

            ControlKvartalZaObdobi = new AXSpinControl(this, "controlkvartalzaobdobi")
            {
                Caption = "Za období kvartál",
                Data = ZaKvartal,
                Enabled = true,
                MinValue = 1,
                MaxValue = 4


            };

            Add(ControlKvartalZaObdobi);


            Sazba = new AXTextDataField(this, "Sazba")
            {
                Caption = "Sazba",
                AlwaysEditable = true,
                Data = SazbaPromile
            };
            // Editing the rate updates the premium total straight away, without re-querying the
            // data.
            Sazba.DataChanged += Sazba_DataChanged;
            Add(Sazba);

            ZakladCelkem = new AXTextDataField(this, "ZakladCelkem")
            {
                Caption = "Základ celkem",
                AlwaysEditable = true,
                Data = Zaklad
            };
            Add(ZakladCelkem);

            PojistneCelkem = new AXTextDataField(this, "PojistneCelkem")
            {
                Caption = "Pojistné celkem",
                AlwaysEditable = true,
                Data = Pojistne
            };

            PojistneCelkem.SetDataType(typeof(decimal));

            Add(PojistneCelkem);

            String p = Pojistne.ToString("F2");

            TabulkaPracovnici = new AXViewerControl(this, "tabulkapracovnici")
            {
                Caption = "Tabulka pracovníci",
                Enabled = true,
            };

            Add(TabulkaPracovnici);
        }

        private void Sazba_DataChanged(object sender, EventArgs e)
        {
            // If the text does not parse, TryParse sets the rate to 0, so the premium becomes 0.
            decimal.TryParse(Sazba.Data.ToString(), out SazbaPromile);
            Pojistne = Zaklad * (SazbaPromile / 1000m);


            PojistneCelkem.Data = Pojistne;

        }

        /// <summary>
        /// ZaRok and ZaKvartal may be set before Init runs to preselect the "for" period; Init then
        /// replaces them with the derived values.
        /// </summary>
        public int AktualniKvartal;
        public int ZaRok;
        public int ZaKvartal;
        public decimal Zaklad;
        public decimal Pojistne;
        /// <summary>
        /// Replaced by a new list on each DejData call.
        /// </summary>
        private List<MujZamestnanec> Zamestnanci = new();

        /// <summary>
        /// Returns the employee rows for the selected "for" quarter and, as a side effect,
        /// refreshes the table, the base total and the premium total.
        /// </summary>
        public override System.Collections.IList DejData()
        {

            int rok = 0;
            int kvartal = 0;

            // The controls are used once Init has created them; before that, the fields give the
            // period.
            if (ControlRokZaObdobi?.Data != null && ControlKvartalZaObdobi?.Data != null)
            {
                rok = (int)ControlRokZaObdobi.Data;
                kvartal = (int)ControlKvartalZaObdobi.Data;
            }
            else
            {
                rok = ZaRok;
                kvartal = ZaKvartal;
            }

            // Quarter 3 gives months 7 to 9.
            var mesicOd = 1 + (kvartal - 1) * 3;
            var mesicDo = mesicOd + 2;

            var data = DejQuery()
            .Where(ms => ms.SkupinaDokladu.Doklad.Mesic >= mesicOd
                && ms.SkupinaDokladu.Doklad.Mesic <= mesicDo
                && ms.SkupinaDokladu.Doklad.Rok == rok
                && (ms.DruhMzdy.Kod == "701" || ms.DruhMzdy.Kod == "705")
                && ms.SkupinaDokladu.Zamestnanec != null
                && ms.SkupinaDokladu.Zamestnanec.VydelecnaCinnost != null
                && ms.SkupinaDokladu.Zamestnanec.VydelecnaCinnost.Kod != "JED"
                );

            // Groups by personal number only; Max picks a single name and cost centre per group.
            var res = data
                .GroupBy(ms => new { ZamCislo = ms.SkupinaDokladu.Zamestnanec.OsobniCislo })
                .Select(gr => new MujZamestnanec
                {
                    ZamestnanecCislo = gr.Key.ZamCislo,
                    Jmeno = gr.Max(x => x.SkupinaDokladu.Zamestnanec.Osoba.Jmeno),
                    Prijmeni = gr.Max(x => x.SkupinaDokladu.Zamestnanec.Osoba.Prijmeni),
                    Stredisko = gr.Max(x => x.SkupinaDokladu.Zamestnanec.Stredisko.Kod),
                    Zaklad = gr.Sum(x => x.Castka),
                })
                .ToList();

            Zamestnanci = res;
            datasource.Data = Zamestnanci;
            TabulkaPracovnici.DataSource = datasource;
            TabulkaPracovnici.Update();

            Zaklad = Zamestnanci.Sum(x => x.Zaklad);
            // The displayed base is cut to a whole number, while the premium below uses the full
            // decimal sum.
            ZakladCelkem.Data = (int)Zaklad;

            decimal.TryParse(Sazba.Data.ToString(), out SazbaPromile);
            // Rounded up to a whole amount: a base of 12345 at rate 1 gives 12.345, reported as
            // 13.
            Pojistne = Math.Ceiling(Zaklad * (SazbaPromile / 1000m));
            PojistneCelkem.Data = Pojistne;

            return res;
        }

        protected override void PriZmeneVarianty()
        {
            base.PriZmeneVarianty();
        }

        /// <summary>
        /// Casts each control's data to int, so Init must have created the four spin controls
        /// first.
        /// </summary>
        public override object DejObjektPopisu()
        {
            return new
            {
                Popis = DejPopisCriteria(),

                RokNaObdobi = (int)ControlRokZaObdobi.Data,
                ZaKvartal = (int)ControlKvartalZaObdobi.Data,

                RokZaObdobi = (int)ControlRokNaObdobi.Data,
                NaKvartal = (int)ControlKvartalNaObdobi.Data,

                SazbaPromile
            };
        }



        /// <summary>
        /// Returns true with the premium and the PDF stream; on any exception it logs, returns
        /// false and hands back 0 and null.
        /// </summary>
        public static bool DejVysiPojistneho(int zaKvartal, int Rok, out decimal castka, out System.IO.Stream stream)
        {
            try
            {

                using (var fTmp = new SestavaZakonnePojisteni().RunInternal(true).GetAwaiter().GetResult() as FormSestavaZakonnePojisteni)
                {
                    // The form is created without running it, so the period set here reaches Init,
                    // which builds the controls for it.
                    fTmp.ZaKvartal = zaKvartal;
                    fTmp.ZaRok = Rok;
                    // Runs the form for the preset period, which fills Pojistne before the export
                    // reads it.
                    fTmp.Run();
                    fTmp.BezVyberu = true;
                    stream = fTmp.ExportDoPdf(false);
                    castka = fTmp.Pojistne;
                    return true;

                }

            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex);
                castka = 0;
                stream = null;
                return false;
            }
        }
    }
}
