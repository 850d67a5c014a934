/*
 * Meetings offer only Schuzka for creation, and the EmailKontakt lookup on a meeting–person link
 * is narrowed to that person's contacts.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;
namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Schuzka))]
    public class ChovaniSchuzek : ChovaniAktivitVAplikaci
    {
        public override IList<System.Type> DejTypyDatZalozitelnych(IAXInteractive zPrvku)
        {
            return new List<System.Type>() { typeof(Schuzka) };
        }

        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            base.NastavHledacek(info, zPrvku, jakoClen, data);
            if (jakoClen == "EmailKontakt" && data is VazbaSchuzkaOsoba vsp)
            {
                // With no person chosen, the always-false 0=1 criterion leaves the lookup empty;
                // otherwise contacts are matched where NaKoho equals the person.
                if (vsp.Osoba == null) { info.Criteria = CriteriaOperator.Parse("0=1"); }
                else info.Criteria = new BinaryOperator(nameof(KontakBase.NaKoho), vsp.Osoba);
            }
        }
    }
}
