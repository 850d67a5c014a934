/*
 * Builds the production plan report layout in code: an A4 portrait AXReport with a title, a
 * selection summary, a table of plan rows and a page counter. The summary is bound to the data
 * member Jine and the rows to the data member Data. Both nested bands read fields by name, so the
 * names in the expressions must match the properties of the objects under those members. Popis and
 * Tabulka are helpers that create a bound label and a styled one-row table. The data source may be
 * null, which gives a layout only; SestavaPlanVyroby serialises it that way.
 */
using System.Drawing;
using System.Drawing.Printing;
using Torravio.Framework;
using DevExpress.Drawing;
using DevExpress.Drawing.Printing;
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public static class PlanVyrobyReport
    {
        public static AXReport Vytvor(object dataSource)
        {
            // At Dpi 254 one unit is a tenth of a millimetre (25.4 mm per inch). A4 width 2100
            // minus two margins of 100 leaves the 1900 units used as the width of every full-width
            // control below.
            var report = new AXReport
            {
                Dpi = 254f,
                Name = "PlanVyroby",
                DisplayName = "Plán výroby",
                ReportUnit = ReportUnit.TenthsOfAMillimeter,
                PaperKind = DXPaperKind.A4,
                Landscape = false,
                Margins = new Margins(100, 100, 100, 100),
                Font = new DXFont("Arial", 8),
                RequestParameters = false
            };

            report.Bands.Add(new TopMarginBand { Dpi = 254f, HeightF = 100 });
            report.Bands.Add(new BottomMarginBand { Dpi = 254f, HeightF = 100 });
            // The main detail band has zero height; all content comes from the nested
            // DetailReportBands.
            report.Bands.Add(new DetailBand { Dpi = 254f, HeightF = 0 });

            var hlavicka = new ReportHeaderBand { Dpi = 254f, HeightF = 110 };
            hlavicka.Controls.Add(new XRLabel
            {
                Dpi = 254f,
                Text = "Plán výroby",
                BoundsF = new RectangleF(0, 0, 1900, 85),
                Font = new DXFont("Arial", 20, DXFontStyle.Bold)
            });
            report.Bands.Add(hlavicka);

            // Level 0 prints this selection summary before the rows at level 1.
            var popisVyberu = new DetailReportBand
            {
                Dpi = 254f,
                Name = "PopisVyberu",
                DataMember = "Jine",
                Level = 0
            };
            var horniCast = new DetailBand { Dpi = 254f, HeightF = 205 };
            // Four 50-unit lines at y 0, 50, 100 and 150 fill 200 of the band's 205 units, and
            // each line can grow if its text wraps. The fields OdeDne, PoDen, Stav, Produkty and
            // Filtr are read from the Jine member.
            horniCast.Controls.Add(Popis("Obdobi", 0, 0, 1900, "'Zahájení výroby: ' + FormatString('{0:dd.MM.yyyy}', [OdeDne]) + ' – ' + FormatString('{0:dd.MM.yyyy}', [PoDen])"));
            horniCast.Controls.Add(Popis("StavVyberu", 0, 50, 1900, "'Stav: ' + [Stav]"));
            horniCast.Controls.Add(Popis("ProduktyVyberu", 0, 100, 1900, "'Produkty: ' + [Produkty]"));
            horniCast.Controls.Add(Popis("DalsiFiltr", 0, 150, 1900, "[Filtr]"));
            popisVyberu.Bands.Add(horniCast);
            report.Bands.Add(popisVyberu);

            var detail = new DetailReportBand
            {
                Dpi = 254f,
                Name = "Vyrobky",
                DataMember = "Data",
                Level = 1
            };

            // With no group fields, this header acts as the column header. It repeats on every
            // page and stays with the first row, so it never ends a page alone.
            var zahlavi = new GroupHeaderBand
            {
                Dpi = 254f,
                HeightF = 120,
                RepeatEveryPage = true,
                GroupUnion = GroupUnion.WithFirstDetail
            };
            // KeepTogether stops a row that has grown from being split across pages.
            var telo = new DetailBand
            {
                Dpi = 254f,
                HeightF = 110,
                KeepTogether = true
            };

            // The three arrays are parallel by index and must keep the same length and order. The
            // weights add up to 1900, so each one equals the column width in tenths of a
            // millimetre.
            var sloupce = new[] { 230f, 250f, 300f, 130f, 220f, 180f, 590f };
            var popisy = new[] { "Číslo výrobního\npříkazu", "Výrobní / sériové\nčíslo", "Model / název", "Počet\nks", "Termín výroby", "Barva", "Zvláštní požadavky" };
            var vlastnosti = new[] { "CisloVyrobnihoPrikazu", "CisloSerie", "NazevProduktu", "Mnozstvi", "TerminVyroby", "Barva", "ZvlastniPozadavky" };

            var hlavickaTabulky = Tabulka("ZahlaviTabulky", 1900, 120);
            var radekTabulky = Tabulka("RadekTabulky", 1900, 110);
            for (var index = 0; index < vlastnosti.Length; index++)
            {
                hlavickaTabulky.Rows[0].Cells.Add(new XRTableCell
                {
                    Dpi = 254f,
                    Text = popisy[index],
                    Weight = sloupce[index],
                    Multiline = true,
                    BackColor = Color.FromArgb(244, 213, 180),
                    Font = new DXFont("Arial", 8, DXFontStyle.Bold)
                });

                var bunka = new XRTableCell
                {
                    Dpi = 254f,
                    Name = vlastnosti[index],
                    Weight = sloupce[index],
                    CanGrow = true,
                    Multiline = true
                };
                bunka.ExpressionBindings.Add(new ExpressionBinding("BeforePrint", "Text", "[" + vlastnosti[index] + "]"));
                // Indices 3 and 4 are Mnozstvi and TerminVyroby, so reordering the arrays without
                // changing these checks would format the wrong column. The quantity drops trailing
                // zeros and is right-aligned; for example, 2.500 prints as 2.5 and 3 as 3.
                if (index == 3)
                {
                    bunka.TextFormatString = "{0:0.###}";
                    bunka.TextAlignment = TextAlignment.TopRight;
                }
                if (index == 4)
                {
                    bunka.TextFormatString = "{0:dd.MM.yyyy}";
                }
                radekTabulky.Rows[0].Cells.Add(bunka);
            }
            zahlavi.Controls.Add(hlavickaTabulky);
            telo.Controls.Add(radekTabulky);
            detail.Bands.Add(zahlavi);
            detail.Bands.Add(telo);
            report.Bands.Add(detail);

            var zapati = new PageFooterBand { Dpi = 254f, HeightF = 65 };
            // Placed at x 1550 with width 350, so its right edge meets the 1900 content width.
            zapati.Controls.Add(new XRPageInfo
            {
                Dpi = 254f,
                BoundsF = new RectangleF(1550, 10, 350, 50),
                PageInfo = PageInfo.NumberOfTotal,
                TextFormatString = "Strana {0} / {1}",
                TextAlignment = TextAlignment.MiddleRight
            });
            report.Bands.Add(zapati);

            report.DataSource = dataSource;
            return report;
        }

        private static XRLabel Popis(string name, float x, float y, float width, string vyraz)
        {
            var label = new XRLabel
            {
                Dpi = 254f,
                Name = name,
                BoundsF = new RectangleF(x, y, width, 50),
                CanGrow = true,
                Multiline = true
            };
            label.ExpressionBindings.Add(new ExpressionBinding("BeforePrint", "Text", vyraz));
            return label;
        }

        /// <summary>
        /// Creates a full-width table with borders and one empty row. Callers add the cells, which
        /// share the width by their Weight.
        /// </summary>
        private static XRTable Tabulka(string name, float width, float height)
        {
            var tabulka = new XRTable
            {
                Dpi = 254f,
                Name = name,
                BoundsF = new RectangleF(0, 0, width, height),
                Borders = BorderSide.All,
                BorderWidth = 0.5f,
                Padding = new PaddingInfo(12, 12, 10, 10, 254),
                TextAlignment = TextAlignment.TopLeft
            };
            tabulka.Rows.Add(new XRTableRow { Dpi = 254f });
            return tabulka;
        }
    }
}
