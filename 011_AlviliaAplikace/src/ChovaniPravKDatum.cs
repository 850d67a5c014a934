/*
 * Narrows the lookup for a data right's Rada member to its document type.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Poskytuje chování pro práva v datech.
    /// </summary>
    [AXProxy(typeof(UzivatelskePravoKDatum))]
    public class ChovaniPravKDatum : ChovaniDatVAplikaci
    {
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            base.NastavHledacek(info, zPrvku, jakoClen, data);
            // Runs after the base setup, so the criteria assigned here replace any criteria the
            // base set. It applies only when the right's Data is set.
            if (jakoClen == "Rada")
            {
                if (data is UzivatelskePravoKDatum dataPrava && dataPrava.Data != null)
                {
                    info.Criteria = new BinaryOperator("TypDokladu.Oid", dataPrava.Data.Oid);
                }
            }
        }
    }
}
