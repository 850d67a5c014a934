using System;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Společný základ importů bankovních výpisů z rozhraní bank a platebních bran (Fio,
    /// GlobalPayment, Amazon Settlement). Potomci stahují výpis a převádějí jej do
    /// <see cref="BLBankovniVypis"/>; ten je na bance nezávislý.
    /// </summary>
    public class AXImportBanky
    {
        /// <summary>
        /// Výpis z jedné banky za jedno období: hlavička a jeho pohyby v pořadí, jak je banka vydala.
        /// </summary>
        public class BLBankovniVypis
        {
            /// <summary>Zdroj výpisu ("Fio", "GlobalPayment", "AmazonSettlement").</summary>
            public string NazevBanky { get; set; }
            public DateTime DatumOd { get; set; }
            public DateTime DatumDo { get; set; }
            public int CisloVypisu { get; set; }
            public int RokVypisu { get; set; }
            public decimal PocatecniZustatek { get; set; }
            public decimal KonecnyZustatek { get; set; }
            /// <summary>Označení výpisu u jeho vydavatele (u Amazonu číslo vyúčtování).</summary>
            public string CiziID { get; set; }
            public List<BLBankovniTransakce> Transakce { get; set; } = new List<BLBankovniTransakce>();
        }

        /// <summary>
        /// Jeden pohyb výpisu. <see cref="Castka"/> je hrubá částka v měně účtu, poplatky a výnosy
        /// z DCC jsou vedeny zvlášť.
        /// </summary>
        public class BLBankovniTransakce
        {
            /// <summary>Identifikace pohybu u banky; podle ní se pohyb nenačte dvakrát.</summary>
            public string IDTransakce { get; set; }
            public DateTime Datum { get; set; }
            public decimal Castka { get; set; }
            public decimal Poplatky { get; set; }
            public decimal VynosyDCC { get; set; }
            public string ProtiucetCislo { get; set; }
            public string KodBanky { get; set; }
            public string ProtiucetNazev { get; set; }
            public string UzivatelskaIdentifikace { get; set; }
            public string KS { get; set; }
            public string VS { get; set; }
            public string SS { get; set; }
            public string ZpravaProPrijemce { get; set; }
            public string Komentar { get; set; }
            public string Typ { get; set; }
            /// <summary>Den výplaty (u karetních transakcí platební brány).</summary>
            public DateTime? PayDate { get; set; }
            /// <summary>Číslo souhrnné výplaty, do níž transakce patří.</summary>
            public string SummaryNumber { get; set; }
        }

        /// <summary>
        /// Výpis ve formátu PDF, jak jej banka vydala.
        /// </summary>
        public class BLBankovniVypisPDF
        {
            public byte[] PdfVypis { get; set; }
        }
    }
}
