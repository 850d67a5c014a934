/*
 * Shows the terminal's settings as label and control pairs in a two-column table. The values are
 * read from Settings.Default when the control is built, and written back only when ULOŽIT is
 * tapped. NOVÉ PŘIHLÁŠENÍ hands control to the hosting form's ZnovuPrihlasit.
 */
using DevExpress.XtraEditors;
using Alvilia.ZalriVel.DotykovyTerminal.Properties;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    /// <summary>
    /// The terminal's settings: window, font size, store, print counts; ULOŽIT keeps them for the next
    /// start, NOVÉ PŘIHLÁŠENÍ stores other login details.
    /// </summary>
    public class Nastaveni : XtraUserControl
    {
        private readonly CheckBox maxOkno = new CheckBox { Text = "Maximalizované okno", AutoSize = true };
        private readonly NumericUpDown velikostPisma = new NumericUpDown { Minimum = 12, Maximum = 20 };
        private readonly TextBox sklad = new TextBox();
        /// <summary>
        /// The print counts in a fixed order: delivery notes on transfer, delivery notes on cash
        /// withdrawal, invoices paid in cash, invoices paid by card. Nacti and Ulozit both depend
        /// on this order. Each count runs from 0 to 4.
        /// </summary>
        private readonly NumericUpDown[] pocty = { new NumericUpDown { Maximum = 4 }, new NumericUpDown { Maximum = 4 }, new NumericUpDown { Maximum = 4 }, new NumericUpDown { Maximum = 4 } };

        public Nastaveni()
        {
            Font = new Font("Segoe UI", 14f);
            var tabulka = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
            // Adds a label and then a control. With two columns, each call fills one row. The
            // checkbox gets an empty label because it carries its own text.
            void radek(string text, Control c) { tabulka.Controls.Add(new Label { Text = text, AutoSize = true, Anchor = AnchorStyles.Left }); tabulka.Controls.Add(c); }
            radek("", maxOkno);
            radek("Velikost písma", velikostPisma);
            radek("Sklad", sklad);
            radek("Dodacích listů při převodu", pocty[0]);
            radek("Dodacích listů při výběru peněz", pocty[1]);
            radek("Faktur při platbě hotově", pocty[2]);
            radek("Faktur při platbě kartou", pocty[3]);
            var ulozit = new SimpleButton { Text = "ULOŽIT", Size = new Size(220, 60) };
            ulozit.Click += (s, e) => Ulozit();
            var prihlaseni = new SimpleButton { Text = "NOVÉ PŘIHLÁŠENÍ", Size = new Size(220, 60) };
            // Falls back to the supervisor's form when this control is not hosted directly in a
            // Form1.
            prihlaseni.Click += (s, e) => (ParentForm as Form1 ?? DotykackaWinSupervisor.UI).ZnovuPrihlasit();
            // The two buttons fill the next row: ULOŽIT in the left column, NOVÉ PŘIHLÁŠENÍ in the
            // right.
            tabulka.Controls.Add(ulozit);
            tabulka.Controls.Add(prihlaseni);
            Controls.Add(tabulka);
            // Runs last, so every control already exists when it is filled.
            Nacti();
        }

        private void Nacti()
        {
            var s = Settings.Default;
            maxOkno.Checked = s.MaxOkno;
            // NumericUpDown throws when Value is set outside its range, so the stored value is
            // clamped first. A stored 25 shows as 20, and a stored 8 shows as 12.
            velikostPisma.Value = Math.Min(20, Math.Max(12, s.VelikostPisma));
            sklad.Text = s.Sklad;
            // The same clamp to 0–4 for each count, so a stored -1 shows as 0 and a stored 7 as 4.
            pocty[0].Value = Math.Min(4, Math.Max(0, s.PocetVytiskuDodakuPriPrevodem));
            pocty[1].Value = Math.Min(4, Math.Max(0, s.PocetVytiskuDodakuPriVyberuPenez));
            pocty[2].Value = Math.Min(4, Math.Max(0, s.PocetVytiskuFakturPriHotove));
            pocty[3].Value = Math.Min(4, Math.Max(0, s.PocetVytiskuFakturPriKartou));
        }

        private void Ulozit()
        {
            var s = Settings.Default;
            s.MaxOkno = maxOkno.Checked;
            s.VelikostPisma = (int)velikostPisma.Value;
            s.Sklad = sklad.Text;
            s.PocetVytiskuDodakuPriPrevodem = (int)pocty[0].Value;
            s.PocetVytiskuDodakuPriVyberuPenez = (int)pocty[1].Value;
            s.PocetVytiskuFakturPriHotove = (int)pocty[2].Value;
            s.PocetVytiskuFakturPriKartou = (int)pocty[3].Value;
            // Saving does not change the font or the window now; they are applied at the next
            // start, as the message says.
            s.Save();
            XtraMessageBox.Show("Nastavení je uloženo; písmo a okno se změní při příštím spuštění.");
        }
    }
}
