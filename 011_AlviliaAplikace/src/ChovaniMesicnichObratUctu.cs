/*
 * Behaviour for MesicniObratUctu records: adds the month number, its year, and the account code
 * and name to the member list returned by the base DejSkryteCleny.
 */
using Torravio.Framework;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(MesicniObratUctu))]
    public class ChovaniMesicnichObratUctu : ChovaniDatVAplikaci
    {
        public override List<string> DejSkryteCleny()
        {
            var result = base.DejSkryteCleny();
            result.Add("UcetniMesic.Cislo");
            result.Add("UcetniMesic.UcetniRok.Rok");
            result.Add("Ucet.Kod");
            result.Add("Ucet.Nazev");
            return result;
        }
    }
}
