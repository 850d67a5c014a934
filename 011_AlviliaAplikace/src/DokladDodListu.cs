/*
 * Defines the DokladDodListu task. Its caption is the DisplayName from the DodaciList metadata if
 * available, otherwise the declined local type name with a capital first letter, and finally
 * "DL/Prodejka". Each call builds a new FormDokladDodListu.
 */
using Torravio.Framework;
using Torravio.Framework.Core;

namespace Alvilia.Aplikace
{
    public class DokladDodListu : Uloha
    {
        public DokladDodListu()
        {
            Name = "DokladDodListu";
            Caption = SupervisorKlasikCore.DejMetadata(typeof(DodaciList))?.DisplayName ?? Cestina.VysklonujPodstaneJmeno(typeof(DodaciList).GetLocalName()).ToFirstUpper() ?? "DL/Prodejka";
        }
        protected override object GetFormInternal()
        {
            return new FormDokladDodListu(this);
        }
    }
}
