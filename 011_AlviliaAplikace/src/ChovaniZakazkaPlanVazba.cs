using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Chování plánu zakázky.
    /// </summary>
    [AXProxy(typeof(ZakazkaPlanVazba))]
    public class ChovaniZakazkaPlanVazba : ChovaniDatVAplikaci
    {
        /// <summary>
        /// Zařízení pro nastavení hledání.
        /// </summary>
        /// <param name="info">Objekt připravený pro řízení další fáze práce</param>
        /// <param name="zPrvku">Prvek, který volá</param>
        /// <param name="jakoClen">Volaný člen</param>
        /// <param name="data">Data</param>
        public override void NastavHledacek(HledacekInfo info, IAXInteractive? zPrvku, string? jakoClen, IAXDataDescription? data)
        {
            // The following plan can only be chosen from plans that belong to the same order as
            // the preceding plan.
            if (jakoClen == "PlanDalsi")
            {
                // When there is no preceding plan or it has no order, no filter is set here.
                if (data is ZakazkaPlanVazba zakazkaPlanVazba && zakazkaPlanVazba.PlanPredchozi?.Zakazka != null)
                    info.Criteria = new BinaryOperator("Zakazka.Oid", zakazkaPlanVazba.PlanPredchozi.Zakazka.Oid);
            }

            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }
    }
}
