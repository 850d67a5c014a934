/*
 * Decides, for received orders, whether a state may be entered and whether a move between two
 * states exists. LzePrejitDoStavu picks a rule by the system state enum and tests the order's
 * lines, deposits and flags. ExistujeSipka lists the allowed moves, matched by enum or by a
 * state's Kod. Neither keeps anything between calls.
 */
using System.Linq;
using Alvilia.Aplikace.Workflow;

namespace Alvilia.Aplikace.Doklady.Workflows
{
    public class OD22 : AXEnumStateMachine<ObjednavkaDosla, StavObjednavkyDosle, SystemoveStavyObjednavkyEnum>
    {
        public override bool LzePrejitDoStavu(StavObjednavkyDosle stav, SystemoveStavyObjednavkyEnum s, ObjednavkaDosla data)
        {
            var naskladnit = data.PozadavkyNaProdukt.Any(x => x.PotvrzeneMnozstvi <= x.KDispozici);
            // True when a deposit has more than 1 still to pay and a payment method whose
            // JeUhradaHotoveKartou is false. A deposit with 500 left counts. One with 1 left does
            // not, and neither does one with no method, because null == false is false.
            var kplatbaOK = data.Zalohy.Any(y => y.CastkaZbyvaUhradit > 1  && y.ZpusobUhrady?.JeUhradaHotoveKartou == false);

            switch (s)
            {
                case SystemoveStavyObjednavkyEnum.Neurčeno: return false;
                case SystemoveStavyObjednavkyEnum.Zápis: return true;
                case SystemoveStavyObjednavkyEnum.Doplnění: return data.Schvaleno;
                case SystemoveStavyObjednavkyEnum.Schválení:
                    // All is true on an empty list, so Any is what refuses an order with no lines.
                    return data.PozadavkyNaProdukt.All(x => x.Produkt != null) && data.PozadavkyNaProdukt.Any();
                case SystemoveStavyObjednavkyEnum.CekaniNaPlatbu: return kplatbaOK;
                case SystemoveStavyObjednavkyEnum.Kompletace:                    
                    // A product coded neznamy blocks Kompletace before any other test.
                    if (data.PozadavkyNaProdukt.Any(x => x.Produkt?.Kod == "neznamy"))
                        return false;
                    // Each line needs a product, and each stock product needs a Sklad. For CEKA
                    // one confirmed line is enough, while other states also need ObjednanoRadek on
                    // it. Either way the move waits until kplatbaOK turns false.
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
                case SystemoveStavyObjednavkyEnum.Vyskladnění:
                    // A null product counts as non-stock. With a Zakazka only the MONTAZ state
                    // passes, and without one every state but MONTAZ passes.
                    if (   data.PozadavkyNaProdukt.All(x => x.Produkt?.JeSkladovaPolozka != true || x.DodanoRadek != null || x.Uzavreno || x.PotvrzeneMnozstvi <= x.Skladem)
                        // pro vystavenou ZV je nutné,PU == Skladem (!!!), není vhodné řešit RezervaceMnozstvi
                            && ((data.Zakazka != null && stav.Kod == "MONTAZ")||
                                data.Zakazka == null && stav.Kod != "MONTAZ")
                            )
                        return true;
                    return false;
                // pro sluzby se vynecha rezervace a lze pokracovat v provozu

                case SystemoveStavyObjednavkyEnum.Rezervace:
                    // Open stock lines must also be reserved for exactly the confirmed amount, and
                    // the VYZ state further needs DatumVyzvaniKOdberu.
                    if (data.PozadavkyNaProdukt.All(x => x.Produkt?.JeSkladovaPolozka != true || x.DodanoRadek != null || x.Uzavreno || (x.PotvrzeneMnozstvi <= x.Skladem && x.RezervaceMnozstvi == x.PotvrzeneMnozstvi)))
                        if (stav.Kod != "VYZ" || data.DatumVyzvaniKOdberu != null)
                            return true;
                    return false;
                case SystemoveStavyObjednavkyEnum.Vybaveno:
                    // With no lines and JeDokoncen true, All on the empty list gives true.
                    if (data.PozadavkyNaProdukt.Any(x => x.DodanoRadek != null) || data.JeDokoncen)
                        return data.PozadavkyNaProdukt.All(x => x.DodanoRadek != null || x.Uzavreno);
                    return false;
                case SystemoveStavyObjednavkyEnum.Zrušeno: return data.JeStornovano();
            }
            return false;
        }

        /// <summary>
        /// The first matching check returns true. Each arrow tests either the system enum or a
        /// state's Kod.
        /// </summary>
        protected override bool ExistujeSipka(StavObjednavkyDosle S1, SystemoveStavyObjednavkyEnum s1, StavObjednavkyDosle S2, SystemoveStavyObjednavkyEnum s2)
        {
            if (s1 == SystemoveStavyObjednavkyEnum.Neurčeno && s2 == SystemoveStavyObjednavkyEnum.Zápis) return true; //D
            if (s1 == SystemoveStavyObjednavkyEnum.Zápis && s2 == SystemoveStavyObjednavkyEnum.Schválení) return true; //D
            if (s1 == SystemoveStavyObjednavkyEnum.Schválení && s2 == SystemoveStavyObjednavkyEnum.Doplnění) return true; //IT
            if (s1 == SystemoveStavyObjednavkyEnum.Doplnění && S2.Kod == "CEKA") return true; //D
            if (S1.Kod == "CEKA" && S2.Kod == "UDOD") return true; //D
            if (s1 == SystemoveStavyObjednavkyEnum.Doplnění && s2 == SystemoveStavyObjednavkyEnum.CekaniNaPlatbu) return true; //support
            if (s1 == SystemoveStavyObjednavkyEnum.Kompletace && s2 == SystemoveStavyObjednavkyEnum.Vyskladnění) return true; //IT
            if (s1 == SystemoveStavyObjednavkyEnum.Vyskladnění && S2.Kod == "REZ") return true; // D 
            if (S1.Kod == "REZ" && S2.Kod == "VYZ") return true; // D 

            // Vybaveno and Zrušeno can be entered from any state.
            if (s2 == SystemoveStavyObjednavkyEnum.Vybaveno) return true;  //IT
            if (s2 == SystemoveStavyObjednavkyEnum.Zrušeno) return true;   //IT

            return false;
        }

    }
}
