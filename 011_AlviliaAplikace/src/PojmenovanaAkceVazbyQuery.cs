/*
 * Base for actions that open a form of type T filtered by the selection in the calling element,
 * and that refilter the form when that selection changes. Both paths build the same filter. When
 * the caller has no selected Oids, the criterion 0=1 matches nothing; otherwise the subclass
 * supplies the filter through DejFiltrVazby.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Akce pro provedení na datech vazby formuláře
    /// </summary>
    /// <typeparam name="T"></typeparam>
    [AXProxy]
    public abstract class PojmenovanaAkceVazbyQuery<T> : AkceMeziEditovatelnymiFormy where T : AXFormTask
    {
        /// <summary>
        /// Spuštění formuláře
        /// </summary>
        /// <param name="zPrvku"></param>
        /// <param name="sParametry"></param>
        /// <returns></returns>
        protected override IAXInteractive SpuseniAkce(IAXInteractive zPrvku, params object[] sParametry)
        {
            // T is created through its parameterless constructor. Only a FormData result is run
            // and returned; any other form gives null without being run.
            AXForm vystup = Activator.CreateInstance<T>().GetForm(null, null);

            if (vystup is FormData)
            {
                CriteriaOperator filtrVazby;

                // With nothing selected, the form shows no rows instead of an unfiltered list.
                if (!DejOidVybranychDatVolajicihoPrvku().Any())
                {
                    filtrVazby = CriteriaOperator.Parse("0=1");
                }
                else
                {
                    filtrVazby = DejFiltrVazby();
                }

                // The parent form is linked only when the action comes from a menu action button.
                if (zPrvku is TlacitkoMenuAkce)
                {
                    (vystup as FormData).ParentForm = zPrvku.Form;
                }
                // The filter is passed as the named parameter filtrVazeb; Union also drops
                // duplicate entries from sParametry.
                vystup.Run(sParametry.Union(new object[] { new NamedParameter { Name = "filtrVazeb", Value = filtrVazby } }).ToArray());

                return vystup;
            }

            return null;
        }

        /// <summary>
        /// Metoda posloupnost akcí spouští jako reakci na změnu výběru vazby
        /// </summary>
        /// <param name="vybranaData"></param>
        public override void NastavFiltrPriZmeneVyberuDat(ICollection<IAXDataDescription> vybranaData)
        {
            // Refilters an already open FormData from the caller's current selection before the
            // base handling; other interacting objects are left to the base call alone.
            if (InteractingObject is FormData)
            {
                FormData fd = InteractingObject as FormData;
                CriteriaOperator filtrVazby;

                if (!DejOidVybranychDatVolajicihoPrvku().Any())
                {
                    filtrVazby = CriteriaOperator.Parse("0=1");
                }
                else
                {
                    filtrVazby = DejFiltrVazby();
                }

                fd.FiltrVazeb = filtrVazby;
            }
            base.NastavFiltrPriZmeneVyberuDat(vybranaData);
        }

        /// <summary>
        /// Vrací filtr, který je přenesen z otevřeného okna formuláře
        /// </summary>
        /// <returns></returns>
        public abstract CriteriaOperator DejFiltrVazby();
    }
}
