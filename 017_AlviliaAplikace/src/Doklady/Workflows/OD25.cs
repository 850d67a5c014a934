/*
 * Decides state entry and allowed moves for received orders whose flow adds a user-defined state
 * between dispatch and completion. LzePrejitDoStavu handles the system states in its switch. It
 * checks Uživatelský afterwards through a member read by name. ExistujeSipka lists the moves in
 * order and returns on the first match.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using Alvilia.Aplikace.Workflow;

namespace Alvilia.Aplikace.Doklady.Workflows
{
    public class OD25 : AXEnumStateMachine<ObjednavkaDosla, StavObjednavkyDosle, SystemoveStavyObjednavkyEnum>
    {
        public override bool LzePrejitDoStavu(StavObjednavkyDosle stav, SystemoveStavyObjednavkyEnum s, ObjednavkaDosla data)
        {
            // True with an open non-cash, non-card deposit of more than 1, or when the payment
            // method type is Záloha and no deposit exists yet. For example, a Záloha order with
            // zero deposits counts as waiting, so Kompletace stays closed.
            var zalohaHotova = data.Zalohy.Any(y => y.CastkaZbyvaUhradit > 1 && y.ZpusobUhrady?.JeUhradaHotoveKartou == false)  || (data.ZpusobUhrady?.Typ == ZpusobUhrady.TypZpusobuUhradyEnum.Záloha && data.Zalohy.Count == 0);

            switch (s)
            {
                case SystemoveStavyObjednavkyEnum.Neurčeno: return false;
                case SystemoveStavyObjednavkyEnum.Zápis: return true;
                case SystemoveStavyObjednavkyEnum.Doplnění: return data.Schvaleno;
                case SystemoveStavyObjednavkyEnum.Schválení:
                    // Approval also needs a payment method, which zalohaHotova reads. Any rejects
                    // an empty line list that All would pass.
                    return data.PozadavkyNaProdukt.All(x => x.Produkt != null) && data.PozadavkyNaProdukt.Any() && data.ZpusobUhrady != null;
                case SystemoveStavyObjednavkyEnum.CekaniNaPlatbu: return zalohaHotova;
                case SystemoveStavyObjednavkyEnum.Kompletace:                   
                        if (data.PozadavkyNaProdukt.All(x => x.Produkt != null && (x.Produkt.JeSkladovaPolozka == false || x.Sklad != null))
                            && data.PozadavkyNaProdukt.Any(x => x.PotvrzeneMnozstvi != 0 ))
                            return !zalohaHotova;

                        return false;
                case SystemoveStavyObjednavkyEnum.Vyskladnění:
                    // Only stock quantity is compared, not reservation. Null products count as
                    // non-stock.
                    if (data.PozadavkyNaProdukt.All(x => x.Produkt?.JeSkladovaPolozka != true || x.DodanoRadek != null || x.Uzavreno || x.PotvrzeneMnozstvi <= x.Skladem)
                        // pro vystavenou ZV je nutné, PU == Skladem (!!!), není vhodné řešit RezervaceMnozstvi
                    )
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
            // Uživatelský has no case, so it reaches this line. The Stav_obj member is read
            // through XPO class metadata, and a null value fails the comparison. Other values
            // without a case, such as Rezervace, return false.
            if (s == SystemoveStavyObjednavkyEnum.Uživatelský && ((PersistentBase)data).ClassInfo.GetMember("Stav_obj")?.GetValue(data)?.ToString().Trim() == "K fakturaci")
                return true;
            return false;
        }

        protected override bool ExistujeSipka(StavObjednavkyDosle S1, SystemoveStavyObjednavkyEnum s1, StavObjednavkyDosle S2, SystemoveStavyObjednavkyEnum s2)
        {
            if (s1 == SystemoveStavyObjednavkyEnum.Neurčeno && s2 == SystemoveStavyObjednavkyEnum.Zápis) return true; //D
            if (s1 == SystemoveStavyObjednavkyEnum.Zápis && s2 == SystemoveStavyObjednavkyEnum.Schválení) return true; //D
            if (s1 == SystemoveStavyObjednavkyEnum.Schválení && s2 == SystemoveStavyObjednavkyEnum.Doplnění) return true; //D
            // Doplnění may go straight to Kompletace or pass through CekaniNaPlatbu.
            if (s1 == SystemoveStavyObjednavkyEnum.Doplnění && s2 == SystemoveStavyObjednavkyEnum.Kompletace) return true;
            if (s1 == SystemoveStavyObjednavkyEnum.Doplnění && s2 == SystemoveStavyObjednavkyEnum.CekaniNaPlatbu) return true;   //D
            if (s1 == SystemoveStavyObjednavkyEnum.Kompletace && s2 == SystemoveStavyObjednavkyEnum.Vyskladnění) return true; //IT
            if (s2 == SystemoveStavyObjednavkyEnum.Vybaveno) return true;
            if (s2 == SystemoveStavyObjednavkyEnum.Zrušeno) return true;  
            // vyskladneni a vybaveno je fakturace
            if (s1 == SystemoveStavyObjednavkyEnum.Vyskladnění && s2 == SystemoveStavyObjednavkyEnum.Uživatelský) return true; 
            // Uživatelský is entered only from Vyskladnění. From it, as from any state, Vybaveno
            // and Zrušeno are reachable.
            if (s1 == SystemoveStavyObjednavkyEnum.Uživatelský && s2 == SystemoveStavyObjednavkyEnum.Vybaveno) return true; // stav X
            return false;
        }
    }
}
