/*
 * Holds one row of plain data: a customer's identifiers and name, a product's descriptive text,
 * numeric volume, percentage and quantity, and a boolean flag, with no logic of its own.
 */
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
    public class RadekORO
    {
        public string Ico { get; set; }
        public string Dic { get; set; }
        public string Odberatel { get; set; }

        public string ProduktKod { get; set; }
        public string ProduktNazev { get; set; }
        public string ProduktJednotka { get; set; }
        public string ProduktEAN { get; set; }
        public string ProduktVyrobce { get; set; }

        /// <summary>
        /// Numbers start at 0 and strings at null until assigned, and nothing here checks ranges.
        /// </summary>
        public double ProduktObjem { get; set; }
        public double ProduktProcent { get; set; }
        public double Mnozstvi { get; set; }
        public bool JeDanovySklad { get; set; }
    }
}
