/*
 * Workflow for a received order (ObjednavkaDosla) in which ExistujeSipka both names the allowed
 * arrows between system states and checks the order's data for each one. Approval arrows go
 * through JeObjednavkaSchválena, which runs the overridable AutomatickeSchvaleni hook before it
 * reads Schvaleno.
 */
using System.Linq;

using Alvilia.Aplikace.Workflow;

namespace Alvilia.Aplikace.Doklady.Workflows
{
    public class OD1 : AXWorkflow<ObjednavkaDosla, StavObjednavkyDosle>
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
            // The hook runs first so that an override can set the approval before Schvaleno is
            // read.
            AutomatickeSchvaleni(data);

            return data.Schvaleno;
        }

        protected override bool ExistujeSipka(ObjednavkaDosla data, StavObjednavkyDosle zeStavu, StavObjednavkyDosle doStavu)
        {            
            // A missing source state counts as Neurčeno, which is how a new order gets its first
            // arrow into Zápis.
            SystemoveStavyObjednavkyEnum f = zeStavu?.SystemovyStav ?? SystemoveStavyObjednavkyEnum.Neurčeno;
            SystemoveStavyObjednavkyEnum t = doStavu.SystemovyStav;

            // Cancellation is checked before the source state, so it applies from any state. It
            // needs at least one product request, and every request must be closed; an order with
            // no requests cannot be cancelled.
            if (t == SystemoveStavyObjednavkyEnum.Zrušeno)
            {
                if (data.PozadavkyNaProdukt.Any()) return data.PozadavkyNaProdukt.All(x => x.Uzavreno);
                return false;
            }

            if (f == SystemoveStavyObjednavkyEnum.Neurčeno && t == SystemoveStavyObjednavkyEnum.Zápis) return true;
            if (f == SystemoveStavyObjednavkyEnum.Zápis && t == SystemoveStavyObjednavkyEnum.Schválení)
            {
                return JeObjednavkaSchválena(data);
            }
            if (f == SystemoveStavyObjednavkyEnum.Schválení && t == SystemoveStavyObjednavkyEnum.Zápis)
            {
                return data.Schvaleni == SchvaleniDokladuEnum.VrácenoKPřepracování;
            }

            if (f == SystemoveStavyObjednavkyEnum.Schválení && t == SystemoveStavyObjednavkyEnum.Kompletace)
            {
                return JeObjednavkaSchválena(data);
            }

            if (f == SystemoveStavyObjednavkyEnum.Kompletace && t == SystemoveStavyObjednavkyEnum.Vyskladnění)
            {
                // A request passes when the available stock covers the confirmed quantity or its
                // product is not a stock item. A null product also passes, because null != true.
                // Example: 5 available against 8 confirmed blocks a stock item.
                return data.PozadavkyNaProdukt.All(x => x.KDispozici >= x.PotvrzeneMnozstvi || x.Produkt?.JeSkladovaPolozka != true);
            }

            if (f == SystemoveStavyObjednavkyEnum.Vyskladnění && t == SystemoveStavyObjednavkyEnum.Vybaveno)
            {
                return data.PozadavkyNaProdukt.All(x => x.DodanoRadek != null || x.Uzavreno);
            }

            if (f == SystemoveStavyObjednavkyEnum.Vybaveno && t == SystemoveStavyObjednavkyEnum.Kompletace)
            {
                // Reopens Kompletace while some request is neither delivered nor closed, which is
                // the exact opposite of the condition for entering Vybaveno.
                return data.PozadavkyNaProdukt.Any(x => x.DodanoRadek == null && !x.Uzavreno);
            }

            if (f == SystemoveStavyObjednavkyEnum.Zrušeno && t == SystemoveStavyObjednavkyEnum.Zápis)
                return data.PozadavkyNaProdukt.Any(x => !x.Uzavreno);

            return false;
        }
    }
}
