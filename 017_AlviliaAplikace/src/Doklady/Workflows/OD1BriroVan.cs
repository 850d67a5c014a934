/*
 * Workflow for a received order whose ExistujeSipka allows Neurčeno to Zápis, Zápis to Schválení
 * and back, Schválení to CekaniNaPlatbu or Kompletace, then Vyskladnění and Vybaveno, plus
 * cancellation. Approval arrows call JeObjednavkaSchválena, which runs the AutomatickeSchvaleni
 * hook before it reads Schvaleno.
 */
using System.Linq;

using Alvilia.Aplikace.Workflow;

namespace Alvilia.Aplikace.Doklady.Workflows
{
    public class OD1BriroVan : AXWorkflow<ObjednavkaDosla, StavObjednavkyDosle>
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
            // A missing source state counts as Neurčeno, so a new order's first arrow is into
            // Zápis.
            SystemoveStavyObjednavkyEnum f = zeStavu?.SystemovyStav ?? SystemoveStavyObjednavkyEnum.Neurčeno;
            SystemoveStavyObjednavkyEnum t = doStavu.SystemovyStav;

            if (t == SystemoveStavyObjednavkyEnum.Zrušeno)
            {
                // Checked before the source state, so it applies from any state: at least one
                // request is needed, and all requests must be closed.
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

            if (f == SystemoveStavyObjednavkyEnum.Schválení && t == SystemoveStavyObjednavkyEnum.CekaniNaPlatbu)
            {
                // Needs approval plus an advance invoice with more than 1 still to pay: 1 fails
                // and 1.5 passes. The Kompletace check below is independent, so an approved order
                // with an unpaid advance has both arrows.
                return JeObjednavkaSchválena(data) && data.ZalohovaFaktura != null && data.ZalohovaFaktura.CastkaZbyvaUhradit > 1;
            }

            if (f == SystemoveStavyObjednavkyEnum.Schválení && t == SystemoveStavyObjednavkyEnum.Kompletace)
            {
                return JeObjednavkaSchválena(data);
            }

            if (f == SystemoveStavyObjednavkyEnum.Kompletace && t == SystemoveStavyObjednavkyEnum.Vyskladnění)
            {
                // A null product counts as a non-stock item here, because null != true.
                return data.PozadavkyNaProdukt.All(x => x.KDispozici >= x.PotvrzeneMnozstvi || x.Produkt?.JeSkladovaPolozka != true);
            }

            if (f == SystemoveStavyObjednavkyEnum.Vyskladnění && t == SystemoveStavyObjednavkyEnum.Vybaveno)
            {
                return data.PozadavkyNaProdukt.All(x => x.DodanoRadek != null || x.Uzavreno);
            }

            // Every pair not matched above has no arrow; for example, nothing leads out of
            // Vybaveno except into Zrušeno.
            return false;
        }
    }
}
