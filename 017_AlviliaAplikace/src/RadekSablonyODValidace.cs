/*
 * Keeps an order's product requests in step with its template rows. On any property change of a
 * row that belongs to an order, it forces the order to revalidate. When the changed property is
 * Mnozstvi, it finds or creates the matching PozadavekNaProdukt and overwrites that request's
 * quantity with the row's quantity converted to the request's unit. PropertiesToValidate lists
 * only Mnozstvi.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(RadekSablonyOD))]
    public class RadekSablonyODValidace : AXDataRule<RadekSablonyOD>
    {
        public RadekSablonyODValidace(AXSpace dataSpace) : base(dataSpace) { }

        public override void OnChanged(RadekSablonyOD data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            // Only property changes are handled; other reasons do nothing beyond the base call.
            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged)
            {
                var objednavka = data.Objednavka;
                if (objednavka != null)
                {
                    // The parent order is revalidated on every property change of the row, not
                    // only Mnozstvi.
                    data.Objednavka.ForceObjectValidation();
                    if (e.PropertyName == nameof(data.Mnozstvi))
                    {
                        //pokud bylo zadano množství, tak se zvyší požadavek dle objednavky 
                        var pozadavek = data.Pozadavek ??
                                        objednavka.PozadavkyNaProdukt.FirstOrDefault(x =>
                                            x.Produkt.Oid == data.Produkt.Oid &&
                                            x.Jednotka2.Oid == data.Jednotka2.Oid);
                        // If there is no linked request and none on the order with the same
                        // product and unit, a new one is created in the order's session, added to
                        // its collection and given the row's product and unit. The same lookup
                        // then finds it on the next change.
                        if (pozadavek == null)
                        {
                            pozadavek = new PozadavekNaProdukt(objednavka.Session);
                            objednavka.PozadavkyNaProdukt.Add(pozadavek);
                            pozadavek.Produkt = data.Produkt;
                            pozadavek.Jednotka2 = data.Jednotka2;
                        }

                        // Converts from the row's Jednotka2 to the request's Jednotka, passing 3
                        // as the last argument. The request's previous quantity is replaced, not
                        // increased.
                        if (pozadavek != null)
                            pozadavek.Mnozstvi =
                                Jednotka.PrepoctiJednotky(data.Jednotka2, pozadavek.Jednotka, data.Mnozstvi, 3);
                    }
                }
            }
        }

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                Collection<string> result = new Collection<string>();

                result.Add(nameof(RadekSablonyOD.Mnozstvi));

                return result;
            }
        }
    }
}
