/*
 * Restricts the lookups for a Rezervace's members: Co offers only FiremniAutomobil records, while
 * Kdo offers only Uzivatel records that pass a criteria check, left unsorted.
 */
using static Alvilia.Aplikace.SupervisorKlasikCore;
using DevExpress.Data.Filtering;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Rezervace))]
    public class ChovaniRezervace : ChovaniDatVAplikaci
    {
        public override AXLookupInfoBase DefinujInfoHledacku(IAXInteractive proPrvek, string jakoClen, IAXDataDescription data)
        {
            var info = base.DefinujInfoHledacku(proPrvek, jakoClen, data);

            // Only AXGUIDLookUpInfo lookups are adjusted; any other lookup info from the base is
            // returned untouched.
            if (info is AXGUIDLookUpInfo hledacek)
            {                
                if (jakoClen == "Co")
                {
                    if (data is Rezervace)
                    {
                        hledacek.CriteriaTypes = [typeof(FiremniAutomobil)];
                    }
                }
                else if (jakoClen == "Kdo")
                {
                    if (data is Rezervace)
                    {
                        hledacek.CriteriaTypes = [typeof(Uzivatel)];
                        // Keeps a candidate only if some Uzivatel with the same GUID is active and
                        // has a Subjekt; the ^ refers to the outer candidate.
                        hledacek.Criteria = CriteriaOperator.Parse("[<Uzivatel>][GUID.GUID = ^.GUID and Aktivni and Subjekt is not null].Exists()");
                        hledacek.LookupInfoSortingType = AXLookupInfoBase.LookupInfoSortingTypeEnum.None;
                    }
                }
            }

            return info;
        }
    }
}
