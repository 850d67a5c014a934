/*
 * Wraps a framework interaction and its interactive elements to read an element's focused data
 * object, its selected data objects and its bound value. When the element itself does not provide
 * these, the lookups fall back to the element's form.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    public class InformaceOInterakci
    {
        public AXInteraction Akce { get; private set; }
        public InformaceOInterakci(AXInteraction akce)
        {
            Akce = akce;
        }

        /// <summary>
        /// Each read builds a new wrapper: this one around the element that created the
        /// interaction, the next around the interacting object.
        /// </summary>
        public InformaceOInteraktivnimPrvku InformaceOVolajicimPrvku => new(Akce.Creator);
        public InformaceOInteraktivnimPrvku InformaceOVolanemPrvku => new(Akce.InteractingObject);
    }
    public class InformaceOInteraktivnimPrvku
    {
        public IAXInteractive Prvek { get; private set; }

        public InformaceOInteraktivnimPrvku(IAXInteractive prvku)
        {
            Prvek = prvku;
        }

        public Forms.FormKlasik Form => Prvek.Form as Forms.FormKlasik;

        public IAXDataDescription DejDataPrvku() => DejDataPrvku(Prvek);

        public IEnumerable<IAXDataDescription> DejVybranaUrceniDataPrvku()
        => DejVybranaUrceniDatPrvku(Prvek);

        /// <summary>
        /// Checks the element first and then its form; returns null when neither provides a focused
        /// object or the element is null.
        /// </summary>
        public static IAXDataDescription DejDataPrvku(IAXInteractive zPrvku)
        {
            if (zPrvku is IAXFocusedDataProvider dataProvider)
                return dataProvider.FocusedDataObject;
            if (zPrvku?.Form is IAXFocusedDataProvider formDataProvider)
                return formDataProvider.FocusedDataObject;
            return null;
        }

        /// <summary>
        /// Returns at most take objects, 1000 by default, from the element or else its form, and an
        /// empty list when neither provides a selection.
        /// </summary>
        public static IEnumerable<IAXDataDescription> DejVybranaUrceniDatPrvku(
            IAXInteractive zPrvku, int take = 1000)
        {
            var result = new List<IAXDataDescription>();
            if (zPrvku is IAXDataSelectionProvider selectionProvider)
                return selectionProvider.SelectedDataObjects.Take(take);
            if (zPrvku.Form is IAXDataSelectionProvider formSelectionProvider)
                return formSelectionProvider.SelectedDataObjects.Take(take);
            return result;
        }

        /// <summary>
        /// Built anew on each read; Data, JakoClen and Objektu are set only when the element is an
        /// IAXDataProvider, otherwise the new DataStruct is returned as constructed.
        /// </summary>
        public DataStruct Data
        {
            get
            {
                DataStruct data = new DataStruct();

                if (Prvek is IAXDataProvider radic)
                {
                    data.Data = radic.Data;
                    data.JakoClen = radic.FieldName;
                    data.Objektu = DejDataPrvku();
                }
                return data;
            }
        }
    }
}
