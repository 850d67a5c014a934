/*
 * Opens a VazbaOsoby list showing the branches linked under the subjects selected in the calling
 * element. The filter keeps links whose Nadsubjekt is among those keys and whose Podsubjekt is
 * exactly a Pobocka, so subclasses are excluded. The filter is applied when the list is opened and
 * again on each selection change. The two copies of the criteria must match.
 */
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Otevře knihu poboček firmy
    /// </summary>
    [AXProxy]
    public class PobockyFirmyAkce : AkceMeziEditovatelnymiFormy
    {
        protected override IAXInteractive SpuseniAkce(IAXInteractive zPrvku, params object[] sParametry)
        {
            // Union adds the criterion to the caller's parameters and drops duplicate parameters
            // before they go to OtevriKnihu.
            return ChovaniAplikace.OtevriKnihu(zPrvku, typeof(VazbaOsoby),
                    (sParametry.Union(new object[] { 
                        new InOperator("Nadsubjekt.Oid", DejKliceVybranychDatVolajicihoPrvku()) & 
                        CriteriaOperator.Parse("IsExactType(Podsubjekt, ?)", typeof(Pobocka).FullName)}))
                    .ToArray());
        }

        /// <summary>
        /// Interakce má předepsáno nastavit filtr seznamu při vytvoření a zároveň při 
        /// každé změně vstupu.
        /// </summary>
        /// <param name="vybranaData">Kolekce s daty pro otevření/vytvoření</param>
        public override void NastavFiltrPriZmeneVyberuDat(System.Collections.Generic.ICollection<IAXDataDescription> vybranaData)
        {
            // Only a FormEditovatelneData gets the rebuilt criteria, taken from the calling
            // element's keys rather than vybranaData. The base method runs in every case.
            if(InteractingObject is FormEditovatelneData)
            {
                (InteractingObject as FormEditovatelneData).Collection.Criteria = new InOperator("Nadsubjekt.Oid", DejKliceVybranychDatVolajicihoPrvku()) & 
                    CriteriaOperator.Parse("IsExactType(Podsubjekt, ?)", typeof(Pobocka).FullName);
            }
            base.NastavFiltrPriZmeneVyberuDat(vybranaData);
        }
    }
}
