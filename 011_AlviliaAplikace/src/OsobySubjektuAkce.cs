/*
 * Opens a VazbaOsoby list showing the persons linked under the subjects selected in the calling
 * element. The filter keeps links whose Nadsubjekt is among those keys and whose Podsubjekt is
 * exactly an Osoba, so subclasses are excluded. SpuseniAkce passes the filter on opening.
 * NastavFiltrPriZmeneVyberuDat sets the same filter on the form's collection whenever the
 * selection changes. The two criteria must stay identical.
 */
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Otevře knihu osob subjektu
    /// </summary>
    [AXProxy]
    public class OsobySubjektuAkce : AkceMeziEditovatelnymiFormy
    {
        protected override IAXInteractive SpuseniAkce(IAXInteractive zPrvku, params object[] sParametry)
        {
            return ChovaniAplikace.OtevriKnihu(zPrvku, typeof(VazbaOsoby),
                    (sParametry.Union(new object[] { 
                        new InOperator("Nadsubjekt.Oid", DejKliceVybranychDatVolajicihoPrvku()) & 
                        CriteriaOperator.Parse("IsExactType(Podsubjekt, ?)", typeof(Osoba).FullName)}))
                    .ToArray());
        }

        /// <summary>
        /// Interakce má předepsáno nastavit filtr seznamu při vytvoření a zároveň při 
        /// každé změně vstupu.
        /// </summary>
        /// <param name="vybranaData">Kolekce s daty pro otevření/vytvoření</param>
        public override void NastavFiltrPriZmeneVyberuDat(System.Collections.Generic.ICollection<IAXDataDescription> vybranaData)
        {
            // The criteria are rebuilt from the calling element's selected keys, not from
            // vybranaData. Forms that are not FormEditovatelneData keep their filter, and the base
            // method still runs.
            if(InteractingObject is FormEditovatelneData)
            {
                (InteractingObject as FormEditovatelneData).Collection.Criteria = new InOperator("Nadsubjekt.Oid", DejKliceVybranychDatVolajicihoPrvku()) & 
                    CriteriaOperator.Parse("IsExactType(Podsubjekt, ?)", typeof(Osoba).FullName);
            }
            base.NastavFiltrPriZmeneVyberuDat(vybranaData);
        }
    }
}
