using System.Collections.Generic;
using System.Linq;
using Alvilia.Komunikace;

namespace Alvilia.Win
{
    /// <summary>
    /// Stav plateb jednoho dokladu na platebnim terminalu: kolik terminal schvalil, posledni transakce
    /// (tu lze stornovat) a zda je vysledek posledni operace overen. Zije dele nez dialog, takze opakovane
    /// otevreni dialogu pokracuje od jiz zaplacene castky.
    /// </summary>
    public class StavPlatbyTerminalu
    {
        private readonly List<KeyValuePair<PlatebniOdpoved, decimal>> platby = new List<KeyValuePair<PlatebniOdpoved, decimal>>();
        private PlatebniOdpoved posledni;
        private decimal? castkaPosledni;
        private PlatebniOdpoved predchozi;
        private decimal? castkaPredchozi;

        /// <summary>Soucet castek, ktere terminal schvalil, po odecteni storen a vraceni.</summary>
        public decimal CelkemZaplaceno { get; private set; }

        /// <summary>Zustava-li po stornech a vracenich neco zaplaceno.</summary>
        public bool ZaplacenoUspesne => CelkemZaplaceno > 0;

        /// <summary>False od odeslani preruseni do jeho potvrzeni (nebo do zjisteni posledni transakce).</summary>
        public bool VysledekOveren { get; private set; } = true;

        public string ReferenceProStorno => posledni?.ReferenceProStorno;

        /// <summary>Castka posledni transakce, jak ji terminal schvalil.</summary>
        public decimal? CastkaProStorno => castkaPosledni ?? posledni?.Castka;

        /// <summary>Zaznamenana platba, kterou by storno zrusilo (null, neni-li posledni transakce platbou z tohoto stavu).</summary>
        public PlatebniOdpoved UhradaProStorno => platby.Select(x => x.Key).LastOrDefault(x => ReferenceEquals(x, posledni) || (!string.IsNullOrEmpty(x.ReferenceProStorno) && x.ReferenceProStorno == ReferenceProStorno));

        public void OznacNejistyVysledek() => VysledekOveren = false;

        public void PotvrdPreruseni() => VysledekOveren = true;

        /// <summary>Transakce se stava posledni (stornovatelnou); jeji vysledek je znam.</summary>
        public void NastavPosledniTransakci(PlatebniOdpoved odpoved, decimal? castka = null)
        {
            predchozi = posledni;
            castkaPredchozi = castkaPosledni;
            posledni = odpoved;
            castkaPosledni = castka ?? odpoved?.Castka;
            VysledekOveren = true;
        }

        /// <summary>Vrati posledni transakci pred poslednim NastavPosledniTransakci (stornovana platba se nepocita).</summary>
        public void ObnovPosledniPlatbu()
        {
            posledni = predchozi;
            castkaPosledni = castkaPredchozi;
            predchozi = null;
            castkaPredchozi = null;
        }

        /// <summary>Zapocte schvalenou platbu (pozadovanou castku, neuvede-li terminal jinou); vraci odpoved jako klic platby.</summary>
        public PlatebniOdpoved ZaznamenejPlatbu(PlatebniOdpoved odpoved, decimal castka)
        {
            decimal schvaleno = odpoved.Castka ?? castka;
            platby.Add(new KeyValuePair<PlatebniOdpoved, decimal>(odpoved, schvaleno));
            CelkemZaplaceno += schvaleno;
            return odpoved;
        }

        /// <summary>Odecte stornovanou platbu; posledni transakci uz nelze stornovat. Vraci stornovanou castku.</summary>
        public decimal ZaznamenejStorno()
        {
            decimal castka = CastkaProStorno ?? 0;
            PlatebniOdpoved uhrada = UhradaProStorno;
            if (uhrada != null)
            {
                var platba = platby.Last(x => ReferenceEquals(x.Key, uhrada));
                platby.Remove(platba);
                CelkemZaplaceno -= platba.Value;
            }
            posledni = null;
            castkaPosledni = null;
            return castka;
        }

        /// <summary>Vracene penize se odectou od zaplaceneho.</summary>
        public void ZaznamenejVraceni(decimal castka) => CelkemZaplaceno -= castka;
    }
}
