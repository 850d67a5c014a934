/*
 * Edits a casing receipt whose state lives in DotykackaWinSupervisor.PrijemKostry; this screen
 * only reads and sets it. The supplier, casing and tread are picked on the address book, catalogue
 * and treads screens. Those screens return their choices through SubjektOid, NastavKostru and
 * NastavDezen. NavigatedTo creates the receipt when there is none, or else applies a picked
 * supplier. Zobraz repaints every label from the helper after each change.
 */
using DevExpress.XtraEditors;
using Alvilia.Aplikace;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    /// <summary>
    /// The receipt of casings (DataHelperPrijemKostry): the supplier, the casing, its tread and how many
    /// pieces come for each retread cycle; Uložit saves the receipt and prints its labels, Přerušit
    /// drops it. A new receipt starts when the screen is shown without one.
    /// </summary>
    public class PrijemKostry : XtraUserControl, IAXNavigatable
    {
        private readonly Label dodavatel = NovyPopis(), kostra = NovyPopis(), dezen = NovyPopis();
        /// <summary>
        /// Counts for cycles I, II and III by index, matching PridejKusy and Zobraz.
        /// </summary>
        private readonly Label[] pocty = { NovyPopis(), NovyPopis(), NovyPopis() };

        public PrijemKostry()
        {
            // Rows 0–2 hold the pickers, rows 3–5 the cycles, and row 6 the two actions.
            var tabulka = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 4, RowCount = 7 };
            for (int i = 0; i < 4; i++)
                tabulka.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 25));
            // Each picker row has its button in column 0 and its value spanning columns 1–3.
            Radek(tabulka, 0, "DODAVATEL", dodavatel, (s, e) => UI.Adresar(this));
            Radek(tabulka, 1, "KOSTRA", kostra, (s, e) => UI.Katalog(this));
            Radek(tabulka, 2, "DEZÉN", dezen, (s, e) => UI.Dezeny(this));
            string[] cykly = { "CYKLUS I", "CYKLUS II", "CYKLUS III" };
            for (int c = 0; c < 3; c++)
            {
                // Copies c so each handler keeps its own cycle. Captured directly, c would be 3 in
                // every handler after the loop, and all buttons would fall into the default
                // branch.
                int cyklus = c;
                tabulka.Controls.Add(new Label { Text = cykly[c], Dock = DockStyle.Fill, Font = new Font("Segoe UI", 14f), TextAlign = ContentAlignment.MiddleLeft }, 0, 3 + c);
                tabulka.Controls.Add(pocty[c], 1, 3 + c);
                tabulka.Controls.Add(Tlacitko("−", (s, e) => PridejKusy(cyklus, -1)), 2, 3 + c);
                tabulka.Controls.Add(Tlacitko("+", (s, e) => PridejKusy(cyklus, 1)), 3, 3 + c);
            }
            tabulka.Controls.Add(Tlacitko("ULOŽIT", (s, e) => Ulozit()), 2, 6);
            // Breaks off the receipt, if there is one, before going home.
            tabulka.Controls.Add(Tlacitko("PŘERUŠIT", (s, e) => { Helper?.Prerusit(); UI.NavigateHome(); }), 3, 6);
            Controls.Add(tabulka);
        }

        private Form1 UI => ParentForm as Form1 ?? DotykackaWinSupervisor.UI;

        /// <summary>
        /// Read anew on every access, so this reflects a receipt created or dropped elsewhere.
        /// </summary>
        private static DataHelperPrijemKostry Helper => DotykackaWinSupervisor.PrijemKostry;

        /// <summary>The supplier picked in the address book, given to the receipt when the screen shows.</summary>
        public int? SubjektOid { get; set; }

        public void NastavKostru(int oid)
        {
            // Without a receipt the pick is ignored.
            if (Helper != null)
                Helper.Produkt = Helper.DatovyProstor.Session.GetObjectByKey<Produkt>(oid);
        }

        public void NastavDezen(int oid)
        {
            if (Helper != null)
                Helper.Dezen = Helper.DatovyProstor.Session.GetObjectByKey<PripustnaHodnotaParametruProduktu>(oid);
        }

        public void NavigatedTo()
        {
            // With no receipt, a new one starts with the picked supplier. An existing receipt gets
            // a new supplier only when SubjektOid is above 0; a null SubjektOid leaves it
            // unchanged.
            if (Helper == null)
                DataHelperPrijemKostry.VyvorPrijemKostry(SubjektOid);
            else if (SubjektOid > 0)
                Helper.Prijemka.Subjekt = Helper.DatovyProstor.Session.GetObjectByKey<Subjekt>(SubjektOid.Value);
            // Cleared so a later visit does not apply the same supplier again.
            SubjektOid = null;
            Zobraz();
        }

        private void PridejKusy(int cyklus, int kusu)
        {
            if (Helper == null)
                return;
            switch (cyklus)
            {
                // Counts never go below zero: 0 with a minus tap stays 0.
                case 0: Helper.PocetKusuCyklusI = Math.Max(0, Helper.PocetKusuCyklusI + kusu); break;
                case 1: Helper.PocetKusuCyklusII = Math.Max(0, Helper.PocetKusuCyklusII + kusu); break;
                // Covers cycle III and any other index.
                default: Helper.PocetKusuCyklusIII = Math.Max(0, Helper.PocetKusuCyklusIII + kusu); break;
            }
            Zobraz();
        }

        private void Ulozit()
        {
            // Also shows the message when there is no receipt at all.
            if (Helper?.Produkt == null)
            {
                XtraMessageBox.Show("Vyberte kostru.");
                return;
            }
            // When saving fails, the screen stays so the receipt can be corrected.
            if (Helper.Ulozit())
                UI.NavigateHome();
        }

        private void Zobraz()
        {
            // A company shows its Nazev, any other subject its Popis. With no supplier the label
            // is empty.
            dodavatel.Text = (Helper?.Prijemka?.Subjekt as Firma)?.Nazev ?? Helper?.Prijemka?.Subjekt?.Popis ?? "";
            kostra.Text = Helper?.Produkt?.Nazev ?? "";
            dezen.Text = Helper?.Dezen?.Hodnota ?? "";
            pocty[0].Text = (Helper?.PocetKusuCyklusI ?? 0).ToString();
            pocty[1].Text = (Helper?.PocetKusuCyklusII ?? 0).ToString();
            pocty[2].Text = (Helper?.PocetKusuCyklusIII ?? 0).ToString();
        }

        private static void Radek(TableLayoutPanel tabulka, int radek, string text, Label hodnota, EventHandler vyber)
        {
            tabulka.Controls.Add(Tlacitko(text, vyber), 0, radek);
            tabulka.Controls.Add(hodnota, 1, radek);
            tabulka.SetColumnSpan(hodnota, 3);
        }

        private static Label NovyPopis() => new Label { Dock = DockStyle.Fill, Font = new Font("Segoe UI", 16f, FontStyle.Bold), TextAlign = ContentAlignment.MiddleLeft };

        private static SimpleButton Tlacitko(string text, EventHandler klik)
        {
            var b = new SimpleButton { Text = text, Dock = DockStyle.Fill, Font = new Font("Segoe UI", 14f), AllowFocus = false, MinimumSize = new Size(0, 60) };
            b.Click += klik;
            return b;
        }
    }
}
