/*
 * Holds two workflows for a received order. OD2 decides in ExistujeSipka both which arrows exist
 * and whether the data allow them. It adds an advance-payment branch for payment code "ZAL" and
 * arrows into states identified by the codes "K2" and "K3", which compare the order's requests
 * against those on its issued order. OD21 splits this into an arrow table by system state and a
 * per-target data check in LzePrejitDoStavu.
 */
using System.Linq;

using Alvilia.Aplikace.Workflow;

namespace Alvilia.Aplikace.Doklady.Workflows
{
    public class OD2 : AXWorkflow<ObjednavkaDosla, StavObjednavkyDosle>
    {
        public virtual bool JeObjednavkaValidni(ObjednavkaDosla data)
        {
            return true;
        }

        public virtual void AutomatickeSchvaleni(ObjednavkaDosla data)
        {

        }

        public virtual bool JeObjednavkaSchválena(ObjednavkaDosla data)
        {
            AutomatickeSchvaleni(data);

            return data.Schvaleno;
        }

        protected override bool ExistujeSipka(ObjednavkaDosla data, StavObjednavkyDosle zeStavu, StavObjednavkyDosle doStavu)
        {            
            // Threshold for the amount still to pay on the advance invoice; at 1 or more, an order
            // in advance mode goes to VyzvaKZaplacení instead of Kompletace.
            int ck = 1;
            SystemoveStavyObjednavkyEnum f = zeStavu?.SystemovyStav ?? SystemoveStavyObjednavkyEnum.Neurčeno;
            SystemoveStavyObjednavkyEnum t = doStavu.SystemovyStav;
            // The state codes and the payment method code are compared as plain strings against
            // Kod.
            string k2 = "K2";
            string k3 = "K3";
            string zal = "ZAL";

            if (t == SystemoveStavyObjednavkyEnum.Zrušeno)
            {
                if (data.PozadavkyNaProdukt.Any()) return data.PozadavkyNaProdukt.All(x => x.Uzavreno);
                return false;
            }

            if (f == SystemoveStavyObjednavkyEnum.Neurčeno && t == SystemoveStavyObjednavkyEnum.Zápis) return true;            
            // Any non-initial source state, Zrušeno included, may return to Zápis, but only when
            // approval was sent back for rework.
            if (f != SystemoveStavyObjednavkyEnum.Neurčeno && t == SystemoveStavyObjednavkyEnum.Zápis)
            {
                return data.Schvaleni == SchvaleniDokladuEnum.VrácenoKPřepracování;
            }            

            if (f == SystemoveStavyObjednavkyEnum.Zápis && t == SystemoveStavyObjednavkyEnum.Schválení)
            {
                return JeObjednavkaSchválena(data);
            }

            // With code ZAL and at least 1 left to pay, Schválení leads only to VyzvaKZaplacení,
            // and other targets fall through to false. A null invoice makes the lifted comparison
            // false, so the else branch applies. Example: 500 to pay allows only VyzvaKZaplacení;
            // 0 to pay allows Kompletace once the order is approved.
            bool jeZalohaMod = data.ZpusobUhrady?.Kod == zal;
            if (f == SystemoveStavyObjednavkyEnum.Schválení && jeZalohaMod && (data.ZalohovaFaktura?.CastkaZbyvaUhradit >= ck))
            {
                if (t == SystemoveStavyObjednavkyEnum.VyzvaKZaplacení)
                    return data.ZalohovaFaktura != null;                    

            }
            else if (f == SystemoveStavyObjednavkyEnum.Schválení && t == SystemoveStavyObjednavkyEnum.Kompletace)
            {
                return JeObjednavkaSchválena(data);
            }


            if (f == SystemoveStavyObjednavkyEnum.VyzvaKZaplacení && t == SystemoveStavyObjednavkyEnum.CekaniNaPlatbu)
            {
                return data.ZalohovaFaktura != null;
            }

            if (f == SystemoveStavyObjednavkyEnum.Kompletace && t == SystemoveStavyObjednavkyEnum.Vyskladnění)
            {
                // Non-stock items get no exception here: every request needs the available
                // quantity to cover its confirmed quantity.
                return data.PozadavkyNaProdukt.All(x => x.KDispozici >= x.PotvrzeneMnozstvi);
            }            

            // Matched by state code and checked after the Vyskladnění test above. For each
            // request, the issued order's quantities for the same product Oid are summed; example:
            // confirmed 10 against issued 6 and 4 gives 10 >= 10, so true.
            if (f == SystemoveStavyObjednavkyEnum.Kompletace && doStavu.Kod == k2)
            {
                return data.PozadavkyNaProdukt.All(x => data.ObjednavkaVystavena.PozadavkyNaProdukt.Where(y => y.Produkt.Oid == x.Produkt.Oid).Sum(y => y.Mnozstvi) >= x.PotvrzeneMnozstvi);
            }

            // Uses the same per-product sum, but of the issued order's confirmed quantities, for
            // the move from K2 to K3.
            if (zeStavu?.Kod == k2 && doStavu.Kod == k3)
            {
                return data.PozadavkyNaProdukt.All(x => data.ObjednavkaVystavena.PozadavkyNaProdukt.Where(y => y.Produkt.Oid == x.Produkt.Oid).Sum(y => y.PotvrzeneMnozstvi) >= x.PotvrzeneMnozstvi);                
            }

            if (f == SystemoveStavyObjednavkyEnum.Vyskladnění && t == SystemoveStavyObjednavkyEnum.Vybaveno)
            {
                return data.PozadavkyNaProdukt.All(x => x.DodanoRadek != null || x.Uzavreno);
            }

            if (f == SystemoveStavyObjednavkyEnum.Vybaveno && t == SystemoveStavyObjednavkyEnum.Kompletace)
            {
                return data.PozadavkyNaProdukt.Any(x => x.DodanoRadek == null && !x.Uzavreno);
            }

            if (f == SystemoveStavyObjednavkyEnum.Zrušeno && t == SystemoveStavyObjednavkyEnum.Zápis)
                return data.PozadavkyNaProdukt.Any(x => !x.Uzavreno);

            return false;
        }
    }

    public class OD21 : AXEnumStateMachine<ObjednavkaDosla, StavObjednavkyDosle, SystemoveStavyObjednavkyEnum>
    {
        public override bool LzePrejitDoStavu(StavObjednavkyDosle stav, SystemoveStavyObjednavkyEnum s, ObjednavkaDosla data)
        {
                // Computed once because CekaniNaPlatbu and Kompletace both use it. It is true when
                // some advance has more than 1 left to pay and its payment method is explicitly
                // not cash or card; a null payment method gives null == false, which is false.
                var zaloha= data.Zalohy.Any(y => y.CastkaZbyvaUhradit > 1 &&
                 y.ZpusobUhrady?.JeUhradaHotoveKartou == false);

            switch (s)
            {
                case SystemoveStavyObjednavkyEnum.Neurčeno:
                    return false;
                case SystemoveStavyObjednavkyEnum.Zápis:
                    return true;
                case SystemoveStavyObjednavkyEnum.Doplnění:
                    return data.Schvaleno;
                case SystemoveStavyObjednavkyEnum.CekaniNaPlatbu:
                    return zaloha;
                case SystemoveStavyObjednavkyEnum.Schválení:
                    {
                        // Needs at least one request, and each request must have a product.
                        return data.PozadavkyNaProdukt.All(x => x.Produkt != null) && data.PozadavkyNaProdukt.Any();
                    }
                case SystemoveStavyObjednavkyEnum.Kompletace:
                    {
                        // Every request needs a product that is either non-stock or has a
                        // warehouse, at least one confirmed quantity must be non-zero, and no open
                        // advance may remain. This makes Kompletace and CekaniNaPlatbu mutually
                        // exclusive.
                        return data.PozadavkyNaProdukt.All(x => x.Produkt != null && (x.Produkt.JeSkladovaPolozka == false || x.Sklad != null))
                            && data.PozadavkyNaProdukt.Any(x => x.PotvrzeneMnozstvi != 0) && !zaloha;
                    }
                case SystemoveStavyObjednavkyEnum.Vyskladnění:
                    {
                        // A request passes if its product is null or not a stock item, if it is
                        // delivered or closed, or if stock covers its confirmed quantity.
                        return data.PozadavkyNaProdukt.All(x => x.Produkt?.JeSkladovaPolozka != true || x.DodanoRadek != null || x.Uzavreno || x.PotvrzeneMnozstvi <= x.Skladem);
                    }
                case SystemoveStavyObjednavkyEnum.Vybaveno:
                    {
                        // Needs some delivered request or a finished order; with JeDokoncen set
                        // and no requests at all, All over the empty list gives true.
                        if (data.PozadavkyNaProdukt.Any(y => y.DodanoRadek != null) || data.JeDokoncen)
                            return data.PozadavkyNaProdukt.All(x => x.DodanoRadek != null || x.Uzavreno);
                        return false;
                    }

                case SystemoveStavyObjednavkyEnum.Zrušeno:
                    return data.JeStornovano();
                default:
                    return false;
            }
        }

        protected override bool ExistujeSipka(StavObjednavkyDosle S1, SystemoveStavyObjednavkyEnum s1, StavObjednavkyDosle S2, SystemoveStavyObjednavkyEnum s2)
        {
            if (s1 == SystemoveStavyObjednavkyEnum.Neurčeno && s2 == SystemoveStavyObjednavkyEnum.Zápis) return true;
            if (s1 == SystemoveStavyObjednavkyEnum.Zápis && s2 == SystemoveStavyObjednavkyEnum.Schválení) return true;
            if (s1 == SystemoveStavyObjednavkyEnum.Schválení && s2 == SystemoveStavyObjednavkyEnum.Doplnění) return true;
            if (s1 == SystemoveStavyObjednavkyEnum.Doplnění && s2 == SystemoveStavyObjednavkyEnum.Kompletace) return true;
            if (s1 == SystemoveStavyObjednavkyEnum.Doplnění && s2 == SystemoveStavyObjednavkyEnum.CekaniNaPlatbu) return true;
            if (s1 == SystemoveStavyObjednavkyEnum.Kompletace && s2 == SystemoveStavyObjednavkyEnum.Vyskladnění) return true;
            // Vybaveno and Zrušeno have arrows from every source state, Neurčeno included.
            if (s2 == SystemoveStavyObjednavkyEnum.Vybaveno) return true;
            if (s2 == SystemoveStavyObjednavkyEnum.Zrušeno)
            {
                return true;
            }

            return false;
        }
    }
}
