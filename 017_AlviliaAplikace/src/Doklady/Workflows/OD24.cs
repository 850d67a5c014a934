/*
 * A shorter flow for received orders, where Schválení needs Vyrizuje set and later steps wait for
 * Schvaleno. LzePrejitDoStavu answers per enum value, and values with no case, such as Doplnění
 * and Rezervace, fall through to false. ExistujeSipka lets Schválení go straight to Kompletace or
 * via CekaniNaPlatbu.
 */
using System.Linq;
using Alvilia.Aplikace.Workflow;

namespace Alvilia.Aplikace.Doklady.Workflows
{
    public class OD24 : AXEnumStateMachine<ObjednavkaDosla, StavObjednavkyDosle, SystemoveStavyObjednavkyEnum>
    {
        public override bool LzePrejitDoStavu(StavObjednavkyDosle stav, SystemoveStavyObjednavkyEnum s, ObjednavkaDosla data)
        {
            var naskladnit = data.PozadavkyNaProdukt.Any(x => x.PotvrzeneMnozstvi <= x.KDispozici);
            // True for a deposit with more than 1 left and a non-cash, non-card method. The same
            // flag both opens CekaniNaPlatbu and blocks Kompletace.
            var kplatbaOK = data.Zalohy.Any(y => y.CastkaZbyvaUhradit > 1 && y.ZpusobUhrady?.JeUhradaHotoveKartou == false);

            switch (s)
            {
                case SystemoveStavyObjednavkyEnum.Neurčeno: return false;
                case SystemoveStavyObjednavkyEnum.Zápis: return true;
                case SystemoveStavyObjednavkyEnum.Schválení:
                    return data.Vyrizuje != null;
                // Waiting for payment needs approval as well as an open deposit.
                case SystemoveStavyObjednavkyEnum.CekaniNaPlatbu: return data.Schvaleno && kplatbaOK;
                case SystemoveStavyObjednavkyEnum.Kompletace:                    
                        // Kompletace needs approval, a product on each line, a Sklad on stock
                        // products, a nonzero confirmed line and no open deposit.
                        if (data.Schvaleno && data.PozadavkyNaProdukt.All(x => x.Produkt != null && (x.Produkt.JeSkladovaPolozka == false || x.Sklad != null))
                            && data.PozadavkyNaProdukt.Any(x => x.PotvrzeneMnozstvi != 0 ))
                            return !kplatbaOK;
                    return false;
                case SystemoveStavyObjednavkyEnum.Vyskladnění:
                    // Dispatch depends only on these two order flags, not on stock quantities.
                    if (data.PovolenoVyskladnit || data.MobilniSkladnik)
                        return true;
                    return false;
                // pro sluzby se vynecha rezervace a lze pokracovat v provozu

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

        protected override bool ExistujeSipka(StavObjednavkyDosle S1, SystemoveStavyObjednavkyEnum s1, StavObjednavkyDosle S2, SystemoveStavyObjednavkyEnum s2)
        {
            if (s1 == SystemoveStavyObjednavkyEnum.Neurčeno && s2 == SystemoveStavyObjednavkyEnum.Zápis) return true; //D
            if (s1 == SystemoveStavyObjednavkyEnum.Zápis && s2 == SystemoveStavyObjednavkyEnum.Schválení) return true; //IT
            if (s1 == SystemoveStavyObjednavkyEnum.Schválení && s2 == SystemoveStavyObjednavkyEnum.CekaniNaPlatbu) return true;
            if (s1 == SystemoveStavyObjednavkyEnum.Schválení && s2 == SystemoveStavyObjednavkyEnum.Kompletace) return true;  //IT
            if (s1 == SystemoveStavyObjednavkyEnum.CekaniNaPlatbu  && s2 == SystemoveStavyObjednavkyEnum.Kompletace) return true; //IT
            if (s1 == SystemoveStavyObjednavkyEnum.Kompletace && s2 == SystemoveStavyObjednavkyEnum.Vyskladnění) return true; //IT
            // Vybaveno and Zrušeno can be entered from any state.
            if (s2 == SystemoveStavyObjednavkyEnum.Vybaveno) return true;  //IT
            if (s2 == SystemoveStavyObjednavkyEnum.Zrušeno) return true;   //IT
            return false;
        }
    }
}
