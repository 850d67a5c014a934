/*
 * Shows the packages of the current job order as a grid of touch buttons, of which at most one can
 * be checked. On every navigation, NactiBalicky queries the packages, sizes the table through
 * DefineKeyboardDimensions and places one button per package. It then adds a red "BEZ BALÍČKU"
 * button whose oid is -1. The oid stored earlier by NactiBalicek decides which button starts
 * checked, and dejBalicek reads the chosen oid back from the checked button's Tag.
 */
using Torravio.Framework;
using Torravio.Framework.Core;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using Alvilia.Aplikace;
using System;
using System.Linq;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.Window;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    public partial class Balicky : DevExpress.XtraEditors.XtraUserControl, IAXNavigatable
    {
        Form1 UI => ParentForm as Form1;
        DatovyProstor DatovyProstor => UI.DatovyProstorZL;

        /// <summary>
        /// Oid of the package to check when the buttons are next built; -1 matches the "BEZ
        /// BALÍČKU" button, so that button starts checked by default.
        /// </summary>
        int balicek2bechecked = -1;
        public Balicky()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Removes every button and table definition, then adds equal percent rows and columns;
        /// NactiBalicky calls it before placing any items.
        /// </summary>
        public void DefineKeyboardDimensions(int rowCount, int columnCount)
        {
            layoutControl1.BeginUpdate();
            layoutControl1.Clear();

            // Vymazání definic sloupců
            grid.OptionsTableLayoutGroup.ColumnDefinitions.Clear();
            // Vymazání definic řádků
            grid.OptionsTableLayoutGroup.RowDefinitions.Clear();

            // Vytvoření nových definic sloupců
            for (int i = 0; i < columnCount; i++)
            {
                DevExpress.XtraLayout.ColumnDefinition colDef = this.grid.OptionsTableLayoutGroup.AddColumn();
                colDef.SizeType = System.Windows.Forms.SizeType.Percent;
                // Integer division: 3 columns get 33 each, and 7 rows get 14 each.
                colDef.Width = (double)(100 / columnCount);
            }

            // Vytvoření nových definic řádků
            for (int i = 0; i < rowCount; i++)
            {
                DevExpress.XtraLayout.RowDefinition rowDef = this.grid.OptionsTableLayoutGroup.AddRow();
                rowDef.SizeType = System.Windows.Forms.SizeType.Percent;
                rowDef.Height = (double)(100 / rowCount);
            }
            layoutControl1.EndUpdate();
        }
        public void NactiBalicky()
        {
            layoutControl1.Root.Padding = new Padding(5);
            // Nothing is built when there is no job order or it has no job list; the previous
            // buttons are cleared first in every case.
            var zakazka = (ParentForm as Form1)?.Zakazka;
            // Cleared before the null check, so a missing job list leaves an empty panel rather
            // than the previous job's buttons.
            layoutControl1.Clear();
            if (zakazka?.ZakazkovyList != null)
            {
                // 0 means the job order has no customer, and the Subjekt filter below then accepts
                // packages for any subject.
                int firma = zakazka.Odberatel?.Oid ?? 0;
                using (var session = SupervisorCore.GetSession())
                {
                    var query = from x in session.Query<Alvilia.Aplikace.BalicekZL>()
                                where x.ZakazkovyList.Oid == zakazka.ZakazkovyList.Oid && (x.Stredisko == null || x.Stredisko.Oid == Form1.Stredisko.Oid) && (x.Subjekt==null||(firma == 0 ? true : x.Subjekt.Oid == firma))
                                orderby x.Poradi
                                select new { x.Oid, x.Sada.Nazev, x.Cenik.Kod, x.Sada.Cena };

                    // Copies into an anonymous type with the same property names, types and order
                    // as the "BEZ BALÍČKU" entry added later, which lets list.Add accept that
                    // entry.
                    var list = (from x in query.ToList()
                                select new
                                {
                                    oid = x.Oid,
                                    nazev = x.Nazev,
                                    cenik = x.Kod,
                                    cena = x.Cena,
                                }).ToList();

                    //balicky
                    int pocetradku = 3, pocetsloupcu = 3;
                    // Sized on the package count before the extra button is added, so every step
                    // leaves at least one spare cell: 2 packages give 1×3, 5 give 2×3, 8 give 3×3
                    // and 11 give 3×4.
                    if (list.Count < 3)
                        pocetradku = 1;
                    else if (list.Count < 6)
                        pocetradku = 2;
                    if (list.Count > 8)
                        pocetsloupcu = 4;
                    // (count + columns) / columns is one row more than the full rows needed; 12
                    // packages give 4 rows × 4 columns, which is 16 cells for 13 buttons.
                    if (list.Count > 11)
                        pocetradku = (list.Count + pocetsloupcu) / pocetsloupcu;

                    DefineKeyboardDimensions(pocetradku, pocetsloupcu);

                    // Appended last, so the no-package button takes the cell after the final
                    // package.
                    list.Add(new { oid = -1, nazev = "BEZ BALÍČKU", cenik = "", cena = 0.0m });

                    int i = 0;
                    // Fills row by row; cells left over after the list ends stay empty.
                    for (int x =0; x< pocetradku; x++)
                    {
                        for (int y = 0; y < pocetsloupcu; y++)
                        {
                            if (i < list.Count)
                            {
                                DevExpress.XtraEditors.CheckButton barva = new DevExpress.XtraEditors.CheckButton
                                {
                                    Name = "key_" + x.ToString() + "_" + y.ToString(),
                                    GroupIndex = 1, //aby se nasetrilo do skupiny a bylo radiobutton
                                };
                                barva.AllowFocus = false;
                                // dejBalicek returns this oid for the checked button.
                                barva.Tag = list[i].oid;
                                if (list[i].oid == balicek2bechecked)
                                    barva.Checked = true;
                                if (list[i].oid == -1)
                                {
                                    barva.Text = "BEZ BALÍČKU";
                                    barva.Appearance.BackColor = System.Drawing.Color.Red;
                                }
                                else
                                {
                                    barva.Text = dejtextbalicku(list[i].nazev, list[i].cena);
                                }

                                LayoutControlItem item = layoutControl1.AddItem("", barva);
                                item.OptionsTableLayoutItem.RowIndex = x;
                                item.OptionsTableLayoutItem.RowSpan = 1;
                                item.OptionsTableLayoutItem.ColumnIndex = y;
                                item.OptionsTableLayoutItem.ColumnSpan = 1;
                                item.Padding = new Padding(2);
                                item.SizeConstraintsType = SizeConstraintsType.Custom;
                                item.MaxSize = new System.Drawing.Size(0, 0);
                                item.TrimClientAreaToControl = false;
                                item.ControlAlignment= System.Drawing.ContentAlignment.MiddleCenter;
                                item.TextVisible = false;
                                i++;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Puts the price, formatted as currency with no decimals, on its own line. A name longer
        /// than 15 characters is split at the first space after index 15. "Seasonal package with
        /// rims" has its space at 16, so it becomes "Seasonal package" and "with rims". A space
        /// exactly at index 15, or no later space, leaves the name on one line.
        /// </summary>
        public static string dejtextbalicku(string nazev, decimal cena)
        {
            nazev = nazev?.Trim() ?? "";
            if (nazev.Length > 15)
            {
                int rozdelic = nazev.IndexOf(' ', 15);
                if (rozdelic > 15)
                {
                    return nazev.Substring(0, rozdelic)
                        + System.Environment.NewLine
                        + nazev.Substring(rozdelic + 1)
                        + System.Environment.NewLine
                        + cena.ToString("c0");
                }
            }
            return nazev
                + System.Environment.NewLine
                + cena.ToString("c0");
        }

        /// <summary>
        /// Returns the Tag of the first checked CheckButton: a package oid, -1 for "BEZ BALÍČKU",
        /// or null when none is checked.
        /// </summary>
        public object dejBalicek()
        {
            return (layoutControl1.Controls.Cast<System.Windows.Forms.Control>().FirstOrDefault(x => x is DevExpress.XtraEditors.CheckButton && ((DevExpress.XtraEditors.CheckButton)x).Checked) as DevExpress.XtraEditors.CheckButton)?.Tag ?? null;
        }

        /// <summary>
        /// Only records the oid and leaves the existing buttons unchanged; it takes effect on the
        /// next NactiBalicky, and null selects the no-package button.
        /// </summary>
        public void NactiBalicek(Alvilia.Aplikace.BalicekZL balicek)
        {
            balicek2bechecked = balicek?.Oid ?? -1;
        }

        /// <summary>
        /// The grid is rebuilt on each visit, so the check mark a user left is not kept; only
        /// balicek2bechecked is.
        /// </summary>
        public void NavigatedTo() => NactiBalicky();
    }
}
