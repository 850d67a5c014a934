/*
 * A touch-screen variant of the payment-terminal dialog. It lets the base class build its
 * controls, pulls the needed ones out of that layout, disposes the rest and rearranges them into
 * nested TableLayoutPanels: a header, the amount with a numeric keypad, a grid of large coloured
 * tiles, and the operation log. Keypad taps go through ZadejCastku, which keeps the typed text in
 * zadanaCastka and writes the parsed decimal into the read-only EditCastka. SestavLayout must run
 * before ZadejCastku or NastavOvladaniBehemOperace, because both use the keypad and the status
 * label that it creates.
 */
using System;
using System.ComponentModel;
using Alvilia.Win;
using WinDialog = Alvilia.Win.DialogPlatebniTerminal;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors;
using System.Globalization;
using System.Collections.Generic;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    /// <summary>
    /// Dotykový platební dialog. Používá stejné technologické metody jako desktopový dialog (WinDialog)
    /// a celou logiku operací a hlášení zdědí z Core. Všechno tady je jen vzhled dlaždic a číselné klávesnice.
    /// </summary>
    internal sealed class DotykovyDialogPlatebniTerminal : WinDialog
    {
        /// <summary>
        /// Created in SestavLayout; its Enabled flag also gates ZadejCastku, so a disabled keypad
        /// ignores taps.
        /// </summary>
        private TableLayoutPanel klavesnice;
        /// <summary>
        /// Header label on the right; NastavOvladaniBehemOperace sets its text and colour.
        /// </summary>
        private Label stav;
        /// <summary>
        /// Text typed on the keypad in invariant form, with '.' as the separator, e.g. "12." or
        /// "12.5". Null means nothing has been typed since the last outside change, and the next
        /// key starts a new amount.
        /// </summary>
        private string zadanaCastka;
        /// <summary>
        /// True only while ZadejCastku writes EditCastka, so the EditValueChanged handler can tell
        /// keypad writes from other changes.
        /// </summary>
        private bool menimCastku;

        public DotykovyDialogPlatebniTerminal(StavPlatbyTerminalu stavPlatby)
            : base(stavPlatby)
        {
            // V dotykovém režimu se typicky zobrazuje na celé ploše a bez rámečku
            FormBorderStyle = FormBorderStyle.None;
            WindowState = FormWindowState.Maximized;
            // Lower size limit, which applies when the window leaves the maximized state.
            MinimumSize = new Size(800, 600);
            Text = "Platební terminál";
        }

        /// <summary>
        /// Rebuilds the whole client area. The base layout is built first, so its controls exist
        /// and can be moved into the touch layout.
        /// </summary>
        protected override void SestavLayout()
        {
            base.SestavLayout();
            // Ovládací prvky z Core se vyjmou z původního rozložení a předají dotykové vrstvě, zbytek se zahodí
            Control[] ovladaci = { EditCastka, LblVariabilniSymbol, MemoLog, ButtonZaplatit, ButtonStornovat,
                ButtonVratitPenize, ButtonOpakovat, ButtonUzaverka, ButtonZavrit, ButtonSmazatLog };
            // Each reused control is detached from its current parent before the remaining
            // controls are disposed. Otherwise it would be disposed together with the panel that
            // holds it.
            foreach (Control ovladani in ovladaci)
            {
                ovladani.Parent.Controls.Remove(ovladani);
            }
            // Always disposes index 0, because disposing a child removes it from Controls. The
            // loop ends when the form is empty.
            while (Controls.Count > 0)
            {
                Controls[0].Dispose();
            }

            // Three rows: a fixed 64 px header, the body at 72 % and the log at 28 % of the space
            // that is left.
            TableLayoutPanel hlavni = Mrizka(1, 3);
            hlavni.Padding = new Padding(16);
            hlavni.BackColor = Color.FromArgb(238, 242, 247);
            hlavni.RowStyles.Add(new RowStyle(SizeType.Absolute, 64));
            hlavni.RowStyles.Add(new RowStyle(SizeType.Percent, 72));
            hlavni.RowStyles.Add(new RowStyle(SizeType.Percent, 28));
            Controls.Add(hlavni);

            // Hlavička: název formuláře vlevo, stav a zaplacená částka vpravo
            TableLayoutPanel hlavicka = Mrizka(2, 1);
            hlavicka.ColumnStyles.Clear();
            hlavicka.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40));
            hlavicka.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60));
            hlavicka.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            hlavicka.Controls.Add(Popisek("PLATEBNÍ TERMINÁL", 22, FontStyle.Bold), 0, 0);
            // Starts empty; NastavOvladaniBehemOperace fills it in.
            stav = Popisek("", 18);
            stav.TextAlign = ContentAlignment.MiddleRight;
            hlavicka.Controls.Add(stav, 1, 0);
            hlavni.Controls.Add(hlavicka, 0, 0);

            // Tělo: vlevo zadání částky, vpravo ovládací dlaždice
            TableLayoutPanel teloPanel = Mrizka(2, 1);
            teloPanel.ColumnStyles.Clear();
            teloPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 36));
            teloPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 64));
            teloPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            hlavni.Controls.Add(teloPanel, 0, 1);

            // Levý panel: částka a číselná klávesnice
            TableLayoutPanel levyPanel = Mrizka(1, 4);
            levyPanel.Margin = new Padding(0, 0, 12, 8);
            levyPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 32));
            levyPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 80));
            levyPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 36));
            levyPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            levyPanel.Controls.Add(Popisek("ČÁSTKA", 18, FontStyle.Bold), 0, 0);

            // EditCastka z Core je na dotykové obrazovce jen pro čtení,
            // hodnotu do něj zapisuje číselná klávesnice.
            EditCastka.Name = "castka";
            EditCastka.Properties.Appearance.Font = new Font("Segoe UI", 34, FontStyle.Bold);
            // Read-only, so the amount can change only through the keypad or through code, never
            // by typing in the box.
            EditCastka.Properties.ReadOnly = true;
            EditCastka.Properties.Buttons.Clear();
            // The numeric mask with two decimals also sets the display format, so 12.5 shows as
            // 12.50.
            EditCastka.Properties.MaskSettings.Set("mask", "n2");
            EditCastka.Properties.UseMaskAsDisplayFormat = true;
            // Any change to the value that does not come from the keypad, for example a value set
            // by the base dialog, drops the typed text. The next digit then starts a new amount
            // and is not appended to the old one.
            EditCastka.EditValueChanged += (_, _) =>
            {
                if (!menimCastku)
                {
                    zadanaCastka = null;
                }
            };
            levyPanel.Controls.Add(EditCastka, 0, 1);

            LblVariabilniSymbol.Appearance.Font = new Font("Segoe UI", 16);
            LblVariabilniSymbol.Appearance.ForeColor = Color.FromArgb(60, 72, 90);
            levyPanel.Controls.Add(LblVariabilniSymbol, 0, 2);

            klavesnice = VytvorKlavesnici();
            levyPanel.Controls.Add(klavesnice, 0, 3);
            teloPanel.Controls.Add(levyPanel, 0, 0);

            // Pravý panel: ovládací dlaždice
            TableLayoutPanel pravyPanel = Mrizka(2, 3);
            // Three equal rows hold six tiles in two columns.
            for (int i = 0; i < 3; i++)
            {
                pravyPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f / 3));
            }

            // Every tile gets the same font size and flat style, and only the colour differs. Text
            // with '\n' splits the label over two lines.
            NastavDlazdici(ButtonZaplatit, "ZAPLATIT", Color.FromArgb(46, 140, 87), 22);
            ButtonZaplatit.ImageOptions.Image = Properties.Resources.bank_cards_64;
            ButtonZaplatit.ImageOptions.ImageToTextAlignment = DevExpress.XtraEditors.ImageAlignToText.TopCenter;
            NastavDlazdici(ButtonStornovat, "STORNOVAT", Color.FromArgb(190, 74, 60), 22);
            NastavDlazdici(ButtonVratitPenize, "VRÁTIT\nPENÍZE", Color.FromArgb(165, 105, 35), 22);
            NastavDlazdici(ButtonOpakovat, "POSLEDNÍ\nZPRÁVA", Color.FromArgb(52, 110, 163), 22);
            NastavDlazdici(ButtonUzaverka, "UZÁVĚRKA", Color.FromArgb(70, 82, 110), 22);
            NastavDlazdici(ButtonZavrit, "ZPĚT", Color.FromArgb(70, 82, 110), 22);
            pravyPanel.Controls.Add(ButtonZaplatit, 0, 0);
            pravyPanel.Controls.Add(ButtonStornovat, 1, 0);
            pravyPanel.Controls.Add(ButtonVratitPenize, 0, 1);
            pravyPanel.Controls.Add(ButtonOpakovat, 1, 1);
            pravyPanel.Controls.Add(ButtonUzaverka, 0, 2);
            pravyPanel.Controls.Add(ButtonZavrit, 1, 2);
            teloPanel.Controls.Add(pravyPanel, 1, 0);

            // Dolní řádek: log z Core, nahoře nadpis a vpravo tlačítko na smazání
            TableLayoutPanel logPanel = Mrizka(2, 2);
            logPanel.ColumnStyles.Clear();
            logPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            logPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 220));
            // A 52 px heading row, with the log below it taking the rest. The clear button sits in
            // a fixed 220 px column.
            logPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 52));
            logPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            logPanel.Controls.Add(Popisek("PRŮBĚH OPERACÍ", 18, FontStyle.Bold), 0, 0);
            NastavDlazdici(ButtonSmazatLog, "Smazat průběh", Color.FromArgb(70, 82, 110), 16);
            logPanel.Controls.Add(ButtonSmazatLog, 1, 0);
            MemoLog.Properties.Appearance.Font = new Font("Segoe UI", 14);
            logPanel.Controls.Add(MemoLog, 0, 1);
            // The log spans both columns, so it also fills the area under the clear button.
            logPanel.SetColumnSpan(MemoLog, 2);
            hlavni.Controls.Add(logPanel, 0, 2);
        }

        /// <summary>
        /// Runs the base switching first and then the touch-only parts. Re-enabling also forgets
        /// typed text, so a new amount starts fresh after each operation.
        /// </summary>
        protected override void NastavOvladaniBehemOperace(bool enabled)
        {
            base.NastavOvladaniBehemOperace(enabled);
            if (enabled)
            {
                zadanaCastka = null;
            }
            EditCastka.Enabled = enabled;
            klavesnice.Enabled = enabled;
            // Disabled shows the in-progress text. Enabled shows either the paid total, formatted
            // N2, or a warning when the result was not verified.
            stav.Text = !enabled
                ? "Probíhá operace…"
                : VysledekPlatbyOveren ? $"Zaplaceno: {CelkemZaplaceno:N2}" : "Výsledek neověřen — ověřte terminál";
            // The colour follows only VysledekPlatbyOveren, so an unverified result stays red even
            // while an operation is running.
            stav.ForeColor = VysledekPlatbyOveren ? Color.FromArgb(45, 65, 85) : Color.Firebrick;
        }

        /// <summary>
        /// Thirteen keys in three columns: index i goes to column i % 3 and row i / 3. So "C", "0"
        /// and "," fill row 3, and "⌫", at index 12, lands in row 4, column 0, and spans all three
        /// columns.
        /// </summary>
        private TableLayoutPanel VytvorKlavesnici()
        {
            TableLayoutPanel panel = Mrizka(3, 5);
            panel.Name = "ciselnaKlavesnice";
            for (int i = 0; i < 5; i++)
            {
                panel.RowStyles.Add(new RowStyle(SizeType.Percent, 20));
            }
            string[] klavesy = { "7", "8", "9", "4", "5", "6", "1", "2", "3", "C", "0", ",", "⌫" };
            for (int i = 0; i < klavesy.Length; i++)
            {
                string klavesa = klavesy[i];
                SimpleButton tlacitko = new();
                NastavDlazdici(tlacitko, klavesa, Color.FromArgb(70, 82, 110), 22);
                // klavesa is a new local in each iteration, so every button's closure keeps its
                // own key text.
                tlacitko.Click += (_, _) => ZadejCastku(klavesa);
                panel.Controls.Add(tlacitko, i % 3, i / 3);
                if (klavesa == "⌫")
                {
                    panel.SetColumnSpan(tlacitko, 3);
                }
            }
            return panel;
        }

        /// <summary>
        /// Edits the typed text by one key, then parses it into EditCastka. The text form keeps
        /// states that a decimal would lose, such as a trailing point.
        /// </summary>
        private void ZadejCastku(string klavesa)
        {
            if (!klavesnice.Enabled)
            {
                return;
            }
            // With nothing typed yet, digits and the separator start from an empty string rather
            // than from the displayed value.
            string hodnota = zadanaCastka ?? "";
            if (klavesa == "C")
            {
                hodnota = "";
            }
            else if (klavesa == "⌫")
            {
                // Backspace with nothing typed starts from the current value in invariant form.
                // For example, 12.5 gives "12.5" and then "12."; 12 gives "12" and then "1".
                hodnota = (zadanaCastka ?? Convert.ToDecimal(EditCastka.EditValue).ToString("0.##", CultureInfo.InvariantCulture)).ToString();
                if (hodnota.Length > 0)
                {
                    hodnota = hodnota[..^1];
                }
            }
            else if (klavesa == ",")
            {
                // Only one decimal separator is allowed, so a second ',' does nothing.
                if (hodnota.Contains('.'))
                {
                    return;
                }
                // A leading separator becomes "0.", so "" turns into "0." and "7" into "7.".
                hodnota = (hodnota.Length == 0 ? "0" : hodnota) + ".";
            }
            else
            {
                // Maximálně dvě desetinná místa a rozumná délka
                int tecka = hodnota.IndexOf('.');
                // Caps the text at 12 characters and at two decimals. With "12.34" the point is at
                // index 2, and 5 − 2 = 3 > 2 rejects more digits, while "12.3" (4 − 2 = 2) still
                // takes one.
                if (hodnota.Length >= 12 || (tecka >= 0 && hodnota.Length - tecka > 2))
                {
                    return;
                }
                hodnota += klavesa;
            }
            // Stored before the write, so the EditValueChanged handler, which is muted by
            // menimCastku, leaves it as it is.
            zadanaCastka = hodnota;
            menimCastku = true;
            try
            {
                // Empty text means zero. Text that ends with a point, such as "5.", is shown as 5,
                // while zadanaCastka keeps the point, so the next digit becomes a decimal.
                EditCastka.EditValue = hodnota.Length == 0
                    ? 0m
                    : decimal.Parse(hodnota, CultureInfo.InvariantCulture);
            }
            finally
            {
                // Reset in finally, so a failed parse cannot leave outside changes muted.
                menimCastku = false;
            }
        }

        /// <summary>
        /// Builds a fill-docked grid with equal percentage columns and no row styles; each caller
        /// adds its own rows or replaces the columns.
        /// </summary>
        private static TableLayoutPanel Mrizka(int sloupce, int radky)
        {
            TableLayoutPanel panel = new() { Dock = DockStyle.Fill, ColumnCount = sloupce, RowCount = radky, Margin = Padding.Empty };
            for (int i = 0; i < sloupce; i++)
            {
                panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / sloupce));
            }
            return panel;
        }

        /// <summary>
        /// A fill-docked label with no auto-size, so its alignment applies inside the whole table
        /// cell.
        /// </summary>
        private static Label Popisek(string text, float velikost, FontStyle styl = FontStyle.Regular)
        {
            return new()
            {
                Text = text,
                Dock = DockStyle.Fill,
                AutoSize = false,
                TextAlign = ContentAlignment.MiddleLeft,
                Font = new Font("Segoe UI", velikost, styl),
                ForeColor = Color.FromArgb(45, 65, 85),
            };
        }

        /// <summary>
        /// Styles a button as a flat coloured tile. The Use* options make the custom font and
        /// colours take effect, and the disabled appearance greys the tile while an operation runs.
        /// </summary>
        private static void NastavDlazdici(SimpleButton button, string text, Color barva, float velikost = 22f)
        {
            button.Text = text;
            button.Dock = DockStyle.Fill;
            button.Margin = new Padding(4);
            button.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.UltraFlat;
            button.ShowFocusRectangle = DevExpress.Utils.DefaultBoolean.False;
            button.Appearance.Font = new Font("Segoe UI", velikost, FontStyle.Bold);
            button.Appearance.BackColor = barva;
            button.Appearance.ForeColor = Color.White;
            button.Appearance.Options.UseFont = true;
            button.Appearance.Options.UseBackColor = true;
            button.Appearance.Options.UseForeColor = true;
            button.AppearanceDisabled.BackColor = Color.FromArgb(207, 214, 224);
            button.AppearanceDisabled.ForeColor = Color.FromArgb(105, 117, 135);
            button.AppearanceDisabled.Options.UseBackColor = true;
            button.AppearanceDisabled.Options.UseForeColor = true;
        }
    }
}
