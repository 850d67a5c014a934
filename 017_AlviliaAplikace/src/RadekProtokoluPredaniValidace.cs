/*
 * Propagates edits of a handover line to its parent protocol and, for a set's header line, to the
 * lines of the set's items. Any local change forces the protocol to be saved and validated again.
 * Ticking or unticking the header, or changing its lent quantity, is copied to the item lines of
 * the same set in the same protocol, with validations suspended during the copy.
 */
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(RadekProtokoluPredani))]
    public class RadekProtokoluPredaniValidace : Validace<RadekProtokoluPredani>
    {
        public RadekProtokoluPredaniValidace(AXSpace dataSpace) : base(dataSpace)
        {
            
        }

        public override void OnChanged(RadekProtokoluPredani data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            if (e.Reason == IAXObjectChangedReasonEnum.LocalChanged)
            {
                if (data.ProtokolPredani != null)
                {
                    data.ProtokolPredani.ForceObjectSaving();
                    data.ProtokolPredani.ForceObjectValidation();
                }

                // A header line is one whose loan line is its own RadekSady; item lines point at
                // the header instead. For each set item with a product, only the first protocol
                // line of that set with a matching product is updated.
                if (e.PropertyName == "ZahrnoutDoProtokoluPredani" && data.RadekZapujcky.RadekSady != null && data.RadekZapujcky.RadekSady == data.RadekZapujcky)
                {
                    e.SuspendValidations();
                    foreach (var polozkaSady in data.RadekZapujcky.Produkt.PolozkyVSade.Where(x => x.Polozka != null))
                    {
                        var radekPolozkySadyPredava = data.ProtokolPredani.Radky.Where(x => x.RadekZapujcky.RadekSady == data.RadekZapujcky &&
                                x.RadekZapujcky.Produkt == polozkaSady.Polozka).FirstOrDefault();
                        
                        if (radekPolozkySadyPredava != null)
                            radekPolozkySadyPredava.ZahrnoutDoProtokoluPredani = data.ZahrnoutDoProtokoluPredani;
                    }
                    e.ResumeValidations();
                }

                if (e.PropertyName == "Zapujceno" && data.RadekZapujcky.RadekSady != null && data.RadekZapujcky.RadekSady == data.RadekZapujcky)
                {
                    e.SuspendValidations();
                    foreach (var polozkaSady in data.RadekZapujcky.Produkt.PolozkyVSade.Where(x => x.Polozka != null))
                    {
                        var radekPolozkySadyPredava = data.ProtokolPredani.Radky.Where(x => x.RadekZapujcky.RadekSady == data.RadekZapujcky &&
                                x.RadekZapujcky.Produkt == polozkaSady.Polozka).FirstOrDefault();

                        // Item quantity is the header quantity times the item's per-set quantity,
                        // rounded to 3 places. For example, 2 sets of an item counted 1.5 per set
                        // give 3, and 0.333 × 3 gives 0.999.
                        if (radekPolozkySadyPredava != null)
                            radekPolozkySadyPredava.Zapujceno = AXMath.Round(data.Zapujceno * polozkaSady.Mnozstvi, 3);
                    }
                    e.ResumeValidations();
                }


            }
        }

        public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate
        {
            get
            {
                return new System.Collections.ObjectModel.Collection<string>() { "ZahrnoutDoProtokoluPredani", "Zapujceno" };
            }
        }

    }
}
