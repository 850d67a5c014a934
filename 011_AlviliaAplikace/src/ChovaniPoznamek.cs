/*
 * Note activities offer only the Poznamka type for creation, returned as a new single-item list on
 * each call.
 */
using System.Collections.Generic;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Poznamka))]
    public class ChovaniPoznamek : ChovaniAktivitVAplikaci
    {
        public override IList<System.Type> DejTypyDatZalozitelnych(IAXInteractive zPrvku)
        {
            return new List<System.Type>() { typeof(Poznamka) };
        }
    }
}
