using System;
using System.Drawing;
using DevExpress.Utils;

namespace Alvilia.Win
{
    /// <summary>
    /// One order as a tile of the order boards (ZakazkyControl, ServisniZakazkyControl): its status column,
    /// place in that column, customer, colour of its type and the icons of its newest activities. A row with
    /// Oid 0 is the placeholder a status column keeps for dropping onto.
    /// </summary>
    public class ZakazkaWrapper
    {
        public int Oid { get; set; }
        public Guid Guid { get; set; }
        public string Nazev { get; set; }
        public string Odberatel { get; set; }
        public string Stav { get; set; }
        public int StavPoradi { get; set; }
        public int? StavOid { get; set; }
        public int Poradi { get; set; }
        public int Typ { get; set; }
        public Color? Barva { get; set; }
        public int? Aktivita { get; set; }
        public DateTime? PristiKrok { get; set; }
        public DateTime? PoslAktivita { get; set; }
        public Image[] Obrazky { get; set; }
        public bool Hidden { get; set; }

        /// <summary>The tile's tooltip: name, customer, status and the dates of the last and next activity.</summary>
        public SuperToolTip DejPopis()
        {
            var popis = Nazev + Environment.NewLine + Odberatel + Environment.NewLine + Stav;
            if (PoslAktivita.HasValue)
                popis += Environment.NewLine + "Poslední aktivita: " + PoslAktivita.Value.ToString("g");
            if (PristiKrok.HasValue)
                popis += Environment.NewLine + "Další krok: " + PristiKrok.Value.ToString("g");
            var tip = new SuperToolTip();
            tip.Items.Add(popis);
            return tip;
        }
    }
}
