/*
 * Works as a product finder whose picks become accessory lines on the focused rental document.
 * When the user confirms, each selected product is loaded into the rental's session and added as a
 * new line. The new line is linked to the grid's focused line where that product allows it. Its
 * quantity is then set from the link between the two products.
 */
using Torravio.Framework.Application;
using DevExpress.Xpo;
using System.Linq;

namespace Alvilia.Aplikace
{
    public class AkceVyhledaniPrislusenstvi : AkceOtevreniHledacku
    {
        public AkceVyhledaniPrislusenstvi()
        {
            // Makes the finder list Produkt records, which is what PredejVyhledanouHodnotu later
            // loads by key.
            TypDat = typeof(Produkt);
        }

        /// <summary>
        /// Adds lines only when four things hold: the finder was started from a grid, the grid sits
        /// on a FormDoklad focused on a Zapujcka, and the picks came from a FormKniha. If any of
        /// these fails, nothing happens.
        /// </summary>
        public override void PredejVyhledanouHodnotu(object hodnota)
        {
            var view = Creator as AXGridViewControl;
            if (view != null)
            {
                Forms.FormDoklad f = view.Form as Forms.FormDoklad;
                if (f != null)
                {
                    Zapujcka z = f.FocusedDataObject as Zapujcka;
                    if (z != null)
                    {
                        Forms.FormKniha k = InteractingObject as Forms.FormKniha;
                        if (k != null)
                        {
                            RadekZapujcky kRadku = view.FocusedDataObject as RadekZapujcky;
                            foreach (var d in k.Tabulka?.SelectedDataObjects)
                            {
                                // The product is loaded through the rental's session, so the new
                                // line and its product belong to one session.
                                Produkt produkt = z.Session.GetObjectByKey<Produkt>(d.Key);
                                var novy = new RadekZapujcky(z.Session);
                                novy.Zapujcka = z;
                                if (kRadku != null)
                                {
                                    // With no focused line, or a focused product flagged
                                    // PrislusenstviNetvoriVazbu, the new line stays unlinked.
                                    if (kRadku.Produkt?.PrislusenstviNetvoriVazbu != true) novy.PrislusenstviKRadku = kRadku;
                                }
                                novy.Produkt = produkt;
                                // vp is the focused product's link whose ProduktB is the picked
                                // product. It is null when no line is focused or no such link
                                // exists.
                                VazbaMeziProdukty vp = kRadku?.Produkt?.VazbyNaProdukty.FirstOrDefault(x => x.ProduktB?.Oid == produkt?.Oid);
                                RadekZapujckyValidace.NastavMnozstviPrislusenstvi(kRadku, novy, vp, true);
                            }
                        }
                    }
                }
            }
        }

        protected override string DejNazevSerializace()
        {
            return "hledacek-prislusenstvi";
        }
    }
}
