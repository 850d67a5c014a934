/*
 * Customizes the work-trip report data item: it maps a trip to the key of its report and narrows
 * the lookup lists opened from a report's member fields.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Chování datového prvku Výkaz jízd
    /// </summary>
    [AXProxy(typeof(VykazJizd))]
    public class ChovaniVykazuJizd : ChovaniDatVAplikaci
    {
        public override object DejKlicObjektu(IAXDataDescription data)
        {
            // A trip resolves to the Oid of its Vykaz, so trips are keyed by their report; 0 is
            // the fallback value passed to GetValue.
            if (data?.DataType == typeof(Jizda)) return data.GetValue<int>(@"Vykaz.Oid", 0, true);

            return base.DejKlicObjektu(data);
        }

        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            // Base settings run first, so the member-specific criteria below overwrite any
            // criteria base assigned.
            base.NastavHledacek(info, zPrvku, jakoClen, data);

            var vyklad = data as VykazJizd;
            if (vyklad != null)
            {
                if (jakoClen == "VykazPrace") info.Criteria = new BinaryOperator(nameof(Doklad.Datum), vyklad.Datum);
                if (jakoClen == "Stroj") info.Criteria = new NullOperator("TypPrace").Not();
                // Only employees with DatumNastupu set and DatumUkonceni empty are offered.
                if (jakoClen == "Zamestnanec") info.Criteria = new NullOperator("DatumNastupu").Not() & new NullOperator("DatumUkonceni");
            }
        }
    }
}
