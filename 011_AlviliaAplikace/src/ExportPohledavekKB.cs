/*
 * Builds a fixed-width text export of open receivables from the saldokonto ledger. Init creates
 * the input controls and filter conditions, and the hyperlink handler fills in the output path.
 * Exportovat then filters and groups the ledger items and writes the file. The file has one header
 * record starting "HO", one "42" record per receivable and a trailer starting "TO" that holds the
 * record count and the amount total. A caller can pass in the ledger keys selected elsewhere
 * through KlicePohledavekKNacteni; the two checkboxes decide whether the export is limited to
 * those keys or excludes them.
 */
using DevExpress.Xpo;
using Torravio.Framework;
using Torravio.Framework.Application;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Torravio.Model;
using System.Linq.Expressions;
using Alvilia.Aplikace.Forms;


namespace Alvilia.Aplikace
{
    public class ExportPohledavekKB : FormSestavaTyp2<PolozkaSaldokonta>
    {
        /// <summary>
        /// Starts empty, so until a caller assigns keys, the "only marked" filter matches no item
        /// and the "without marked" filter excludes none.
        /// </summary>
        private List<int> _KlicePohledavekKNacteni = new List<int>();

        /// <summary>
        /// Klíče pohledávek z knihy Saldokonta, kterých se má export týkat
        /// </summary>
        public List<int> KlicePohledavekKNacteni
        {
            get
            {
                return _KlicePohledavekKNacteni;
            }
            // The value must not be null, and Init must already have created checkboxJenOznacene,
            // because the setter reads value.Count and writes to that checkbox.
            set
            {
                _KlicePohledavekKNacteni = value;
                // The checkbox is ticked only for two or more keys; a single key leaves it
                // unticked, though the count still appears in the caption.
                if (value.Count > 1)
                {
                    checkboxJenOznacene.Data = true;
                }
                else
                {
                    checkboxJenOznacene.Data = false;
                }
                checkboxJenOznacene.Caption = $"Pouze položky označené v knize saldokonta ({value.Count})";
            }
        }

        #region AXForm members

        public ExportPohledavekKB(AXFormTask task = null)
            : base(task)
        {

        }

        #endregion

        AXCheckBoxControl checkboxJenOznacene;
        AXCheckBoxControl checkboxMimoOznacene;
        AXDateTimeDataField datetimeControlKeDni;
        AXTextDataField TxtBoxJmenoSouboru;
        AXTextDataField txtboxSmlova;



        /// <summary>
        /// Creates the controls and registers them on the form. The date defaults to today and
        /// feeds the default file name, the header and the trailer. The four conditions use
        /// property paths such as "Subjekt.Firma.Ico", matching the fields Exportovat reads from
        /// each item.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            TxtBoxJmenoSouboru = new AXTextDataField(this, null)
            {
                Name = "TxtBoxJmenoSouboru",
                Caption = "Exportovat do souboru"
            };
            TxtBoxJmenoSouboru.IsHyperlink = true;
            TxtBoxJmenoSouboru.HyperlinkType = AXControl.HyperlinkButtonTypeEnum.Navigation;
            TxtBoxJmenoSouboru.HyperlinkText = "...";
            TxtBoxJmenoSouboru.LinkOpened += TxtBoxJmenoSouboru_LinkOpened;

            datetimeControlKeDni = new AXDateTimeDataField(this, "datetimeControlKeDni")
            {
                Caption = "Datum vytvoření",
                Enabled = true
            };
            datetimeControlKeDni.Data = DateTime.Today;
            this.Add(datetimeControlKeDni);

            this.Add(TxtBoxJmenoSouboru);
            Podminky.PridejPodminku<Ucet>("ucet", "Ucet", "Účet");
            Podminky.PridejPodminku<Subjekt>("DluznikSubjekt", "Subjekt", "Subjekt");
            Podminky.PridejPodminku<string>("DluznikNazev", "NazevSubjektu", "Obchodní název");
            Podminky.PridejPodminku<string>("DluznikIco", "Subjekt.Firma.Ico", "Ičo");


            checkboxJenOznacene = new AXCheckBoxControl(this, "checkboxJenOznacene")
            {
                Caption = $"Pouze položky označené v knize saldokonta",
                Enabled = true
            };
            this.Add(checkboxJenOznacene);

            checkboxMimoOznacene = new AXCheckBoxControl(this, "checkboxMimoOznacene")
            {
                Caption = $"Bez označených v knize saldokonta",
                Enabled = true
            };
            this.Add(checkboxMimoOznacene);

            txtboxSmlova = new AXTextDataField(this, "txtboxSmlova")
            {
                Caption = $"Smlouva",
                Enabled = true
            };
            this.Add(txtboxSmlova);
        }


        /// <summary>
        /// Shows a save dialog whose default name is "PohledavkyKB_" plus the chosen date as
        /// yyMMdd, with the extension "ckm" added. It then stores the folder of the dialog's file
        /// name in the CestaKSouboru row with code "ExportPohledavekKB".
        /// </summary>
        private void TxtBoxJmenoSouboru_LinkOpened(object sender, EventArgs e)
        {
            using (Session session = SupervisorCore.GetSession())
            {
                var overWatch = session.Query<CestaKSouboru>().Where(x => x.Kod == "ExportPohledavekKB").FirstOrDefault();
                using (SaveFileDialog d = new SaveFileDialog
                {
                    FileName = $"PohledavkyKB_{((DateTime)datetimeControlKeDni.Data):yyMMdd}",
                    AddExtension = true,
                    DefaultExt = "ckm"
                })
                {
                    if (d.ShowDialog() == DialogResult.OK)
                    {
                        TxtBoxJmenoSouboru.Data = d.FileName;
                    }

                    // If no row with this code exists yet, one is created in the same session, so
                    // Save either inserts it or updates the existing folder.
                    if (overWatch == null)
                    {
                        overWatch = new CestaKSouboru(session)
                        {
                            Kod = "ExportPohledavekKB"
                        };
                    }
                    overWatch.Cesta = Path.GetDirectoryName(d.FileName);
                    overWatch.Save();

                }
            }
        }

        #region Varianty
        /// <summary>
        /// Lists three variant captions for the base report form to offer.
        /// </summary>
        public override List<string> DejVarianty()
        {
            return new List<string>
            {
                "Položka",
                "Účet, položka",
                "Účet, položka, účetní zápis"
            };
        }
        #endregion

        public override void Exportovat()
        {

            // The wait window is opened before validation, so the early return below must hide it
            // before showing the message.
            SupervisorCore.ShowWaitWindow("Sestavuje se hlášení", null);
            string nazevSouboru = string.Format("{0}", TxtBoxJmenoSouboru.Data);
            if (string.IsNullOrWhiteSpace(nazevSouboru))
            {
                SupervisorCore.HideWaitForm();
                SupervisorCore.ShowDialogMessage("Nezadán výstupní soubor", "Export", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Cross);
                return;
            }
            // This cast requires the date control to hold a DateTime; it is set to today in Init.
            DateTime keDni = (DateTime)datetimeControlKeDni.Data;
            var q = DejQuery().Select(x=>x);

            // The two checkbox filters are independent. If both are ticked, the conditions
            // contradict each other and no item passes.
            if (checkboxJenOznacene.Data is bool && (bool)checkboxJenOznacene.Data)
            {
                q = q.Where(x => KlicePohledavekKNacteni.Contains(x.Oid));
            }
            if (checkboxMimoOznacene.Data is bool && (bool)checkboxMimoOznacene.Data)
            {
                q = q.Where(x => !KlicePohledavekKNacteni.Contains(x.Oid));
            }
            // Only receivables from invoicing are kept, and items whose payment method is
            // cash-by-card are left out; an item with no payment method stays in.
            var q2 = q.Where(z => z.Druh == DruhPolozkySaldaEnum.Pohledávka_z_fakturace
            && (z.ZpusobUhrady == null || !z.ZpusobUhrady.JeUhradaHotoveKartou) //nebudu dodávat položky, které jsou uhrazeny hotově kartou
            );

            // Grouping by Oid puts exactly one item in each group, so every Max simply returns
            // that item's own value. keDni is the same constant in every row.
            var gg = q2.GroupBy(z => new { PolozkaOid = z.Oid }).Select(g => new
            {
                PolozkaOid = g.Key.PolozkaOid,
                PolozkaKod = g.Max(x=>x.Polozka),
                PolozkaKurz = g.Max(x=>x.KurzMeny),
                Ico = g.Max(x=>x.Subjekt.Firma.Ico),
                Dic = g.Max(x=>x.Subjekt.Firma.Dic),
                Text = g.Max(x=>x.Text),
                SubjektNazev = g.Max(x=>x.NazevSubjektu),
                SubjektNazevZAdresare = g.Max(x=>x.Subjekt.Firma.Nazev),
                SubjektZeme = g.Max(x=>x.Subjekt.Sidlo.Zeme.Kod),
                VariabilniSymbol = g.Max(x=>x.VariabilniSymbol),
                CastkaPredpis = g.Max(x=>x.CastkaPredpis),
                CastkaZbyva = g.Max(x=>x.CastkaZbyvaUhradit), 
                Mena = g.Max(x=>x.Mena.Kod),
                PolozkaDatumVzniku = g.Max(x=>x.DatumVzniku),
                PolozkaDatumSplatnosti = g.Max(x=>x.DatumSplatnosti),
                SidloUlice = g.Max(x=>x.Subjekt.Sidlo.Ulice),
                SidloObec = g.Max(x=>x.Subjekt.Sidlo.Obec),
                SidloPSC = g.Max(x=>x.Subjekt.Sidlo.PSC),
                CastkaZbyvaUhradit = g.Max(x => x.CastkaZbyvaUhradit),
                kedni = keDni,
                DicZFaktury = g.Max(x => x.Doklad.DIC) // v tagu DIC se bude dávat obchodní jmeno a / nebo DIC z faktury
            });

            // Items with nothing left to pay, and overpaid items with a negative remainder, are
            // dropped here.
            var typ = gg.Where(x => x.CastkaZbyvaUhradit > 0);

            int pocetpohledavek = 0;
            string poradovecislo = "";
            decimal castkavsc = 0;
            string kedni = keDni.ToString("yyMMdd");
            string spznacka = "";

            if(txtboxSmlova.Data != null)
            {
                spznacka = txtboxSmlova.Data.ToString().Trim();
            }
            // The contract reference always ends up exactly 20 characters long; for example, "ABC"
            // becomes "ABC" followed by 17 spaces.
            if (spznacka.Length > 20)
            {
                var zacatek = spznacka.Substring(0, 20);
                spznacka = zacatek;
            }
            spznacka = spznacka.PadRight(20, ' ');

            // Header layout: "HO", 9 spaces, 6-digit date, 20-character contract and 186 spaces,
            // giving 223 characters.
            string text00 = $"HO{new string(' ', 9)}{kedni}{spznacka}{new string(' ', 186)}";

            // Records are numbered in the order of this sort, by IČO and then by date of origin.
            foreach (var pp in typ.OrderBy(x => x.Ico).ThenBy(x => x.PolozkaDatumVzniku))
            {
                decimal castkaYY = pp.CastkaZbyvaUhradit;
                // spočítám jen skutečně nezaplacené pohledávky
                if (Math.Abs(castkaYY) < 1)
                {
                    continue;
                }

                pocetpohledavek = pocetpohledavek + 1;
                // Five-digit sequence; for example, 7 becomes "00007". From 100000 on, the field
                // widens to six digits.
                poradovecislo = pocetpohledavek.ToString().PadLeft(5, '0');

                string Symbol = "CZ";
                // PadRight only pads, so a country code longer than two characters is written
                // whole and shifts the later fields.
                if (!string.IsNullOrWhiteSpace(pp.SubjektZeme))
                {
                    Symbol = pp.SubjektZeme.PadRight(2, ' ');
                }

                // The invoice DIC has hyphens, commas and dots removed; for example, "CZ-123.456"
                // becomes "CZ123456". It is then cut or padded to 20 characters.
                var dd = pp.DicZFaktury;
                if (dd == null)
                {
                    dd = "";
                }
                dd = dd.Replace("-", "");
                dd = dd.Replace(",", "");
                dd = dd.Replace(".", "");
                if (dd.Length > 20)
                {
                    dd = dd.Substring(0, 20);
                }
                dd = dd.PadRight(20, ' ');
                // The name falls back from the item's own name to the address-book name and then
                // to empty. Diacritics are removed before the name is cut or padded to 50
                // characters.
                var jmenoodbrate = pp.SubjektNazev;
                if (jmenoodbrate == null)
                {
                    jmenoodbrate = pp.SubjektNazevZAdresare;
                }
                if (jmenoodbrate == null)
                {
                    jmenoodbrate = "";
                }

                jmenoodbrate = jmenoodbrate.RemoveDiacritics();
                if (jmenoodbrate.Length > 50)
                {
                    jmenoodbrate = jmenoodbrate.Substring(0, 50);
                }
                jmenoodbrate = jmenoodbrate.PadRight(50, ' ');

                // The variable symbol is padded to 10 but not truncated, so a longer value
                // lengthens the record.
                string vs = (pp.VariabilniSymbol ?? "").PadRight(10, ' ');
                string kssymbol = "".PadRight(20, ' ');
                DateTime ds = pp.PolozkaDatumSplatnosti;
                // A missing date (DateTime.MinValue) is replaced by today so that the field still
                // holds six digits; the date of origin below is handled the same way.
                if (ds == DateTime.MinValue)
                {
                    ds = DateTime.Today;
                }
                string datumsplat = ds.ToString("yyMMdd");

                var dv = pp.PolozkaDatumVzniku;
                if (dv == DateTime.MinValue)
                {
                    dv = DateTime.Today;
                }
                string datumvzniku = dv.ToString("yyMMdd");
                // The amount is written in hundredths with 15 zero-padded digits; for example,
                // 1234.5 becomes 123450 and then "000000000123450".
                string castka = AXMath.Round(pp.CastkaZbyva * 100, 0).ToString("f0").Trim().PadLeft(15, '0');
                // The total adds up the same rounded hundredths that go into the records, so the
                // trailer sum agrees with the detail lines.
                castkavsc = castkavsc + AXMath.Round(pp.CastkaZbyva * 100, 0);
                string Mena = pp.Mena ?? "CZK";
                // The upper-case comparison maps "Kč" in any letter case to "CZK"; any other code
                // is copied unchanged.
                if (Mena.ToUpper() == "KČ") Mena = "CZK";

                // Record layout: "42", sequence 5, country 2, DIC 20, name 50, VS 10, blank 20,
                // due date 6, date of origin 6, amount 15, currency 3 and 84 spaces, giving 223
                // characters with a three-letter currency.
                string text01 = string.Format("42{0}{1}{2}{3}{4}{5}{6}{7}{8}{9}{10}", poradovecislo,
                Symbol,
                dd,
                jmenoodbrate,
                vs,
                kssymbol,
                datumsplat,
                datumvzniku,
                castka,
                Mena,
                new string(' ', 84));
                text00 = text00 + System.Environment.NewLine + text01;
            }

            // The total in hundredths is padded to 18 digits.
            string persums = castkavsc.ToString("f0").Trim().PadLeft(18, '0');
            // Trailer layout: "TO", 9 spaces, date 6, record count 6, total 18 and 182 spaces,
            // giving 223 characters. Unlike the lines above it, the trailer ends with a newline.
            string text03 = text00 + System.Environment.NewLine + string.Format("TO{0}{1}{2}{3}{4}{5}",
            new string(' ', 9),
            kedni,
            pocetpohledavek.ToString().PadLeft(6, '0'),
            persums,
            new string(' ', 182), System.Environment.NewLine);

            // WriteAllText replaces any existing file of this name and uses UTF-8 without a
            // byte-order mark.
            File.WriteAllText(nazevSouboru, text03);

            SupervisorCore.HideWaitForm();
            SupervisorCore.ShowDialogMessage($"{pocetpohledavek} pohledávek vyexportováno do souboru {nazevSouboru}", "");
        }

        /// <summary>
        /// Returns the criteria description together with the chosen date for the form's
        /// description.
        /// </summary>
        public override object DejObjektPopisu()
        {
            return new
            {
                PopisCriteria = DejPopisCriteria(),
                keDni = datetimeControlKeDni.Data
            };
        }


    }
}
