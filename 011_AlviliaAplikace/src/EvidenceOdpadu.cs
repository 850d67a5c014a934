/*
 * Plain property bags with no behavior, used to carry rows, subjects and per-code totals for the
 * waste records around the application. Any derived value, such as a balance, has to be filled in
 * by whoever builds the object.
 */
using System;

namespace Alvilia.Aplikace
{
    public class RadekEvidenceOdpadu
    {
        /// <summary>
        /// Subjekt is carried both as a reference and as the separate SubjektOid, Ico and Firma
        /// values, and nothing here keeps them consistent.
        /// </summary>
        public int Oid { get; set; }
        public string Doklad { get; set; }
        public DateTime Datum { get; set; }
        public string Ico { get; set; }
        public int SubjektOid { get; set; }
        public string Firma { get; set; }
        public Subjekt Subjekt { get; set; }
        public string HSobj { get; set; }
        public string ProduktKod { get; set; }
        public string OdpadKod { get; set; }
        public string OdpadKategorie { get; set; }
        public string OdpadNazev { get; set; }
        public string OdpadUpresneni { get; set; }
        public string DP { get; set; }
        public string ZpusobNakladani { get; set; }
        public decimal Prijem { get; set; }
        public decimal Vydej { get; set; }
        public string Poznamka { get; set; }
    }

    public class SubjektEvidenceOdpadu
    {
        public Subjekt Subjekt { get; set; }
        public string ZUJ { get; set; }
        public string IČP { get; set; }
        public string Poznamka { get; set; }
        /// <summary>
        /// A flag for the row; nothing in this class sets it.
        /// </summary>
        public bool chyba { get; set; }
    }

    public class NapocetOdpadu
    {
        public string odpadKod { get; set; }
        public string odpadKategorie { get; set; }
        public string zpusobNabyti { get; set; }
        public decimal pocstav { get; set; }
        public decimal prijem { get; set; }
        public decimal vydej { get; set; }
        /// <summary>
        /// Stored, not computed: nothing here derives zustatek from pocstav, prijem and vydej.
        /// </summary>
        public decimal zustatek { get; set; }
    }

    /// <summary>
    /// The same totals as NapocetOdpadu, without the category and zpusobNabyti breakdown.
    /// </summary>
    public class NapocetOdpadu2
    {
        public string odpadKod { get; set; }
        public decimal pocstav { get; set; }
        public decimal prijem { get; set; }
        public decimal vydej { get; set; }
        public decimal zustatek { get; set; }
    }
}
