/*
 * Narrows the lookup for the PolozkaSaldaZalohy member of an OdpocetZalohy to salda items whose
 * Druh fits the parent document and whose CastkaZbyvaDodat is nonzero, then lets the base class
 * finish.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(OdpocetZalohy))]
    public class ChovaniOdpocetZalohy : ChovaniDatVAplikaci
    {
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            if (jakoClen == "PolozkaSaldaZalohy" && data is OdpocetZalohy ozal)
            {
                // FakturaVystavena and DodaciList take Poskytnuta_záloha items and FakturaDosla
                // takes Prijatá_záloha. Any other document leaves info.Criteria unchanged.
                if (ozal.Doklad is FakturaVystavena || ozal.Doklad is DodaciList)
                {
                    info.Criteria = (new BinaryOperator("Druh", DruhPolozkySaldaEnum.Poskytnuta_záloha))
                        & (new BinaryOperator("CastkaZbyvaDodat", 0, BinaryOperatorType.NotEqual));
                    // A document without a PravniSubjekt lists items of every subject.
                    if (ozal.Doklad.PravniSubjekt != null)
                    {
                        info.Criteria &= new BinaryOperator("Subjekt.PravniSubjekt.Oid", ozal.Doklad.PravniSubjekt.Oid);
                    }
                }
                if (ozal.Doklad is FakturaDosla)
                {
                    info.Criteria = (new BinaryOperator("Druh", DruhPolozkySaldaEnum.Prijatá_záloha))
                        & (new BinaryOperator("CastkaZbyvaDodat", 0, BinaryOperatorType.NotEqual));
                    if (ozal.Doklad.PravniSubjekt != null)
                    {
                        info.Criteria &= new BinaryOperator("Subjekt.PravniSubjekt.Oid", ozal.Doklad.PravniSubjekt.Oid);
                    }
                }

            }
            // The base runs in every case, after any criteria have been replaced.
            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }
    }
}
