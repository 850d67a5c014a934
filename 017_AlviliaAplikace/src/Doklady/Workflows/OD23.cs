/*
 * Same role as the other received-order machines, but dispatch runs through Kompletace, Rezervace
 * and then Vyskladnění. Reservation checks free quantity, and dispatch then requires the
 * reservation to match. LzePrejitDoStavu chooses a rule from the enum and the order's data.
 * ExistujeSipka lists the allowed moves and tests them in order until one matches.
 */
using Alvilia.Aplikace.Workflow;
using DevExpress.Xpo;
using System.Linq;

namespace Alvilia.Aplikace.Doklady.Workflows
{
    public class OD23 : AXEnumStateMachine<ObjednavkaDosla, StavObjednavkyDosle, SystemoveStavyObjednavkyEnum>
    {
        public override bool LzePrejitDoStavu(StavObjednavkyDosle stav, SystemoveStavyObjednavkyEnum s, ObjednavkaDosla data)
        {
            var naskladnit = data.PozadavkyNaProdukt.Any(x => x.PotvrzeneMnozstvi <= x.KDispozici);
            // A deposit counts only with more than 1 still to pay and a method whose
            // JeUhradaHotoveKartou is false. A null method makes the comparison false.
            var kplatbaOK = data.Zalohy.Any(y => y.CastkaZbyvaUhradit > 1  && y.ZpusobUhrady?.JeUhradaHotoveKartou == false);
            switch (s)
            {
                case SystemoveStavyObjednavkyEnum.Neurčeno: return false;
                case SystemoveStavyObjednavkyEnum.Zápis: return true;
                case SystemoveStavyObjednavkyEnum.Doplnění: return data.Schvaleno;
                case SystemoveStavyObjednavkyEnum.Schválení:
                    // Any is needed because All passes an empty line list.
                    return data.PozadavkyNaProdukt.All(x => x.Produkt != null) && data.PozadavkyNaProdukt.Any();
                case SystemoveStavyObjednavkyEnum.CekaniNaPlatbu: return kplatbaOK;
                case SystemoveStavyObjednavkyEnum.Kompletace:
                    // Both branches need a product on each line and a Sklad on stock products. The
                    // non-CEKA branch also wants a confirmed line with ObjednanoRadek. The result
                    // is !kplatbaOK, so an unpaid non-cash deposit keeps the order out of
                    // Kompletace.
                    if (stav.Kod == "CEKA") //c ast vydane zbozi (cast se k cekajici nepovysuje)
                    {
                        if (data.PozadavkyNaProdukt.All(x => x.Produkt != null && (x.Produkt.JeSkladovaPolozka == false || x.Sklad != null))
                            && data.PozadavkyNaProdukt.Any(x => x.PotvrzeneMnozstvi != 0 ))
                            return !kplatbaOK;
                    }
                    else //dokompletace
                    {
                        if (data.PozadavkyNaProdukt.All(x => x.Produkt != null && (x.Produkt.JeSkladovaPolozka == false || x.Sklad != null))
                            && data.PozadavkyNaProdukt.Any(x => x.PotvrzeneMnozstvi != 0 && x.ObjednanoRadek != null))
                            return !kplatbaOK;
                    }
                    return false;
                case SystemoveStavyObjednavkyEnum.Rezervace:
                    // Each open stock line must have its confirmed amount within KDispozici2. With
                    // 10 confirmed and 8 available, the reservation is refused. Null products
                    // count as non-stock.
                    if (data.PozadavkyNaProdukt
                        .All(x => x.Produkt?.JeSkladovaPolozka != true
                        || x.DodanoRadek != null || x.Uzavreno
                        || x.PotvrzeneMnozstvi <= x.KDispozici2))
                        return true;
                    return false;
                case SystemoveStavyObjednavkyEnum.Vyskladnění:
                    // Dispatch needs the confirmed amount in stock and reserved exactly. For
                    // example, 5 confirmed and 5 in stock but 4 reserved fails.
                    if (data.PozadavkyNaProdukt
                        .All(x => x.Produkt?.JeSkladovaPolozka != true
                        || x.DodanoRadek != null || x.Uzavreno
                        || (x.PotvrzeneMnozstvi <= x.Skladem && x.RezervaceMnozstvi == x.PotvrzeneMnozstvi)))
                        return true;
                    return false;
                case SystemoveStavyObjednavkyEnum.Vybaveno:
                    // Needs a delivered line or JeDokoncen, and then every line must be delivered
                    // or closed.
                    if (data.PozadavkyNaProdukt.Any(x => x.DodanoRadek != null) || data.JeDokoncen)
                        return data.PozadavkyNaProdukt.All(x => x.DodanoRadek != null || x.Uzavreno);
                    return false;
                case SystemoveStavyObjednavkyEnum.Zrušeno: return data.JeStornovano();
            }
            return false;
        }

        /// <summary>
        /// There is no Kompletace to Vyskladnění arrow here, so dispatch always passes Rezervace.
        /// Vybaveno and Zrušeno are reachable from any state.
        /// </summary>
        protected override bool ExistujeSipka(StavObjednavkyDosle S1, SystemoveStavyObjednavkyEnum s1, StavObjednavkyDosle S2, SystemoveStavyObjednavkyEnum s2)
        {
            if (s1 == SystemoveStavyObjednavkyEnum.Neurčeno && s2 == SystemoveStavyObjednavkyEnum.Zápis) return true; //D
            if (s1 == SystemoveStavyObjednavkyEnum.Zápis && s2 == SystemoveStavyObjednavkyEnum.Schválení) return true; //D 
            if (s1 == SystemoveStavyObjednavkyEnum.Schválení && s2 == SystemoveStavyObjednavkyEnum.Doplnění) return true; //IT ( doplneni nemusi jit k financim)
            if (s1 == SystemoveStavyObjednavkyEnum.Doplnění && S2.Kod == "CEKA") return true; //D
            if (S1.Kod == "CEKA" && S2.Kod == "UDOD") return true; //D
            if (s1 == SystemoveStavyObjednavkyEnum.Doplnění && s2 == SystemoveStavyObjednavkyEnum.CekaniNaPlatbu) return true; //optional user (support)
            if (s1 == SystemoveStavyObjednavkyEnum.Kompletace && s2 == SystemoveStavyObjednavkyEnum.Rezervace) return true; //IT
            if (s1 == SystemoveStavyObjednavkyEnum.Rezervace && s2 == SystemoveStavyObjednavkyEnum.Vyskladnění) return true; //taktéž IT
            if (s2 == SystemoveStavyObjednavkyEnum.Vybaveno) return true;  //D
            if (s2 == SystemoveStavyObjednavkyEnum.Zrušeno) return true;
            return false;
        }
    }
}
