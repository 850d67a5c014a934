/*
 * Holds one row of data as plain settable properties with no logic: a date, document and partner
 * identifiers, product details, and numeric volume, percentage and quantity.
 */
#region using

using System;
using System.Drawing;
using Torravio.Framework;
using Torravio.Framework.Core;
using Alvilia;
using Alvilia.Aplikace;
using Torravio.Graphics;
using System.Xml.Serialization;
using System.Text.Json.Serialization;

#endregion

#pragma warning disable CS8618

namespace Alvilia.Aplikace
{
    public class RadekORO2
    {
        #region [*Public Property (Vazba na db tabulku)*]

        public DateTime Datum { get; set; }
        /// <summary>
        /// These strings are not initialized, so they stay null until assigned; the CS8618 warning
        /// is suppressed above for that reason.
        /// </summary>
        public string Doklad { get; set; }
        public string Ico { get; set; }
        public string Firma { get; set; }
        public string HSobj { get; set; }
        public string DP { get; set; }
        public string ProduktKod { get; set; }
        public string ProduktNazev { get; set; }
        public string ProduktJednotka { get; set; }
        public string ProduktEAN { get; set; }
        public string ProduktKN { get; set; }
        /// <summary>
        /// Unassigned numbers stay 0 and Datum stays DateTime.MinValue.
        /// </summary>
        public double ProduktObjem { get; set; }
        public double ProduktProcent { get; set; }
        public double Mnozstvi { get; set; }
        #endregion
    }
}
