using Alvilia.Aplikace;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.ZalriVel
{
    /// <summary>One line of a casing receipt: how many pieces of a casing with its tread come for a retread cycle.</summary>
    public class DataProPrijemKosterSolrozo
    {
        public Produkt Kostra { get; set; }
        public PripustnaHodnotaParametruProduktu Dezen { get; set; }
        /// <summary>The retread cycle (1 to 3), kept in the series' RezervaInt.</summary>
        public int PocetCyklu { get; set; }
        /// <summary>Pieces to add; a negative count takes off that many pieces of the cycle.</summary>
        public int Kusu { get; set; }
    }

    /// <summary>The tyre retreading business rules of ZalriVel's terminal.</summary>
    public static class BLSolrozo
    {
        /// <summary>
        /// Adds the casings to the receipt piece by piece: each piece is one movement with its own
        /// series, which carries the retread cycle in RezervaInt and the tread as its "profile" value.
        /// A negative count removes the cycle's last pieces. False with the reason when a line has no casing.
        /// </summary>
        public static bool DoplnPRoKostry(Prijemka prijemka, List<DataProPrijemKosterSolrozo> data, ref string chyba)
        {
            foreach (var radek in data.Where(x => x.Kusu != 0))
            {
                if (radek.Kostra == null)
                {
                    chyba = "Není vybrána kostra.";
                    return false;
                }
                if (radek.Kusu < 0)
                {
                    foreach (var pohyb in prijemka.PohybyProduktu.Where(x => x.Serie?.RezervaInt == radek.PocetCyklu).Reverse().Take(-radek.Kusu).ToList())
                        pohyb.Delete();
                    continue;
                }
                var session = prijemka.Session;
                // The series' own rules (its number from the internal EAN series) run in the receipt's data space.
                prijemka.DatovyProstor?.PridejValidacniLogiku(typeof(Serie));
                for (int i = 0; i < radek.Kusu; i++)
                {
                    var serie = new Serie(session) { Produkt = radek.Kostra, RezervaInt = radek.PocetCyklu };
                    if (radek.Dezen != null)
                        serie.HodnotyParametru.Add(new HodnotaParametruProduktu(session) { Parametr = radek.Dezen.Parametr, HodnotaVybrana = radek.Dezen, HodnotaText = radek.Dezen.Hodnota });
                    var pohyb = new PohybProduktu(session) { Produkt = radek.Kostra, Serie = serie, Mnozstvi = 1 };
                    prijemka.PohybyProduktu.Add(pohyb);
                }
            }
            return true;
        }
    }
}
