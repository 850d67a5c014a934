/*
 * Keeps NaLokaci in step across the PredPohybProduktu records of one order. When a record's
 * NaLokaci changes, the previous UlozneMisto is released and a location marked PouzeJedenDoklad is
 * claimed for the order. Each loaded record with the same ObjednavkaOid is then set to the new
 * location.
 */
using System.Linq;
using Alvilia.Aplikace;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(PredPohybProduktu))]
    public class PredPohybProduktuValidace : Validace<PredPohybProduktu>
    {
        public PredPohybProduktuValidace(AXSpace dataSpace) : base(dataSpace)
        {

        }

        public override void OnChanged(PredPohybProduktu data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            // Only records bound to an order (ObjednavkaOid above zero) and not of type DL start
            // the propagation.
            if (e.PropertyName == "NaLokaci" && data.ObjednavkaOid > 0 && data.Typ != PredPohybProduktu.TypPredPohybuProduktuEnum.DL)
            {
                if ((e.OldValue as UlozneMisto) is UlozneMisto oldMisto)
                {
                    oldMisto.Objednavka = 0;
                }

                if(data.NaLokaci?.PouzeJedenDoklad ?? false)
                {
                    data.NaLokaci.Objednavka = data.ObjednavkaOid;
                }


                foreach(PredPohybProduktu i in this.DataSpace.GetLoadedObjects<PredPohybProduktu>().Where(x => x.ObjednavkaOid == data.ObjednavkaOid))
                {
                    i.NaLokaci = data.NaLokaci;
                }
            }
        }

        /// <summary>
        /// Union keeps NaLokaci in the validated list exactly once, even if the base list already
        /// names it.
        /// </summary>
        public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate => new System.Collections.ObjectModel.Collection<string>(base.PropertiesToValidate.Union(new string[] { "NaLokaci" }).ToList());
    }
}
