/*
 * Serves as the shared base for the Slozka and Soubor behaviours; its post-load hook only calls
 * the base, so it adds no behaviour of its own.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    public class ChovaniSouboruSlozek : ChovaniDatVAplikaci
    {
        public override void PoNacteniDat(DatovyObjekt data, AXForm doFormu, IAXDataDescription zDat,
            AXForm veFormu, AXInteraction vInterakci)
        {
            base.PoNacteniDat(data, doFormu, zDat, veFormu, vInterakci);
        }
    }
}
