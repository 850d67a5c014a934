/*
 * Only TelefonniHovor is creatable. After the base loading, a call created from a document takes
 * that document's contact phone number.
 */
using Torravio.Framework;
namespace Alvilia.Aplikace
{
    [AXProxy(typeof(TelefonniHovor))]
    public class ChovaniTelefonniHovori : ChovaniAktivitVAplikaci
    {
        public override IList<System.Type> DejTypyDatZalozitelnych(IAXInteractive zPrvku)
        {
            return new List<System.Type>() { typeof(TelefonniHovor) };
        }

        public override void PoNacteniDat(DatovyObjekt data, AXForm doFormu, IAXDataDescription zDat, AXForm veFormu, AXInteraction vInterakci)
        {
            base.PoNacteniDat(data, doFormu, zDat, veFormu, vInterakci);
            var t = data as TelefonniHovor;
            if (t != null && zDat!=null)
            {
                // The copy happens only when the source data type is Doklad or derives from it;
                // other sources leave the number as loaded.
                if (typeof(Doklad).IsAssignableFrom(zDat?.DataType))
                { t.TelefonniCislo = zDat.GetValue<string>(nameof(Doklad.ProvozovnaKontaktniTelefon)); };
            }
        }
    }
}
