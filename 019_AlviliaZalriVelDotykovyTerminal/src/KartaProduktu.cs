/*
 * Shows a product card as lines of text, read by the product's key in a short-lived session of its
 * own.
 */
using DevExpress.XtraEditors;
using Torravio.Framework;
using Alvilia.Aplikace;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.ZalriVel.DotykovyTerminal
{
    /// <summary>
    /// The card of one product: its code, name, category, unit, price and what the stores hold.
    /// </summary>
    public class KartaProduktu : XtraUserControl
    {
        private readonly Label popis = new Label { Dock = DockStyle.Fill, Font = new Font("Segoe UI", 16f), Padding = new Padding(20) };

        public KartaProduktu()
        {
            Controls.Add(popis);
        }

        public void Nastav(int oid)
        {
            // The session is disposed once the text is built, so nothing loaded here outlives the
            // call.
            using (var session = SupervisorCore.GetSession())
            {
                Produkt p = session.GetObjectByKey<Produkt>(oid);
                // An unknown oid leaves the card empty. A missing category gives an empty line,
                // and a missing unit leaves that price line without its unit.
                popis.Text = p == null ? "" : string.Join(Environment.NewLine, new[]
                {
                    p.Kod, p.Nazev, p.HlavniKategorie?.Nazev, $"Cena: {p.CenaVynos:N2} Kč / {p.Jednotka?.Kod}", $"Skladem: {p.ZustatekNaSkladech:N0}"
                });
            }
        }
    }
}
