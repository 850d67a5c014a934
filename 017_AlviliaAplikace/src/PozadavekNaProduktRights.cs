/*
 * Decides, for each product request and property, whether the user gets full rights or only read
 * access. Requests in a data space driven by the Ukol type, requests on received orders and
 * requests on issued orders follow separate branches. The received-order branch also answers a
 * whole-row query when no property name is given. Anything unmatched gets full rights.
 */
using DevExpress.Xpo;

using Alvilia.Komunikace;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(PozadavekNaProdukt))]
    public class PozadavekNaProduktRights : PravaKDatum
    {
        public PozadavekNaProduktRights(AXSpace dataSpace) : base(dataSpace) { }

        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            if (data is PozadavekNaProdukt)
            {
                PozadavekNaProdukt pozadavek = (PozadavekNaProdukt)data;
                // When the data space's deciding logic type is Ukol, only the processed and
                // to-dispatch quantities stay editable, and every other property is read-only.
                if (pozadavek.DatovyProstor.UrcujiciTypDatLogiky == typeof(Ukol))
                {
                    if (propertyName == nameof(PozadavekNaProdukt.ZpracovanoMnozstvi) || propertyName == nameof(PozadavekNaProdukt.VyskladnitMnozstvi))
                        return RightEnum.UplnePrava;
                    return RightEnum.Cteni;
                }
                else if (pozadavek.Doklad is ObjednavkaDosla)
                {
                    ObjednavkaDosla objednavka = (ObjednavkaDosla)pozadavek.Doklad;
                    // A null property name asks for the right to the whole row.
                    if (propertyName == null)
                    {
                        // A row nested two levels deep in a set, whose set row has its own set
                        // row, is read-only; otherwise the order decides.
                        if (pozadavek.RadekSady != null && pozadavek.RadekSady != pozadavek
                            && pozadavek.RadekSady.RadekSady != null)
                            return RightEnum.Cteni;
                        return objednavka.RozhodniOMoznostechEditaceRadku();
                    }
                    else
                    {
                        // Per property, any row belonging to another set row is read-only, which
                        // is stricter than the two-level row check above.
                        if (pozadavek.RadekSady != null && pozadavek.RadekSady != pozadavek)
                            return RightEnum.Cteni;
                        // Approval state grants full rights before the closed or delivered check,
                        // so a closed or delivered row stays editable while the order is in
                        // Schválení.
                        if (objednavka.SystemovyStav == SystemoveStavyObjednavkyEnum.Schválení)
                            return RightEnum.UplnePrava;
                        // Once a row is closed or linked to a delivery row, only the Uzavreno flag
                        // can still be changed.
                        if (pozadavek.Uzavreno || pozadavek.DodanoRadek != null)
                        {
                            if (propertyName == nameof(PozadavekNaProdukt.Uzavreno))
                                return RightEnum.UplnePrava;
                            return RightEnum.Cteni;
                        }
                        // These early order states allow every property to be edited; in any later
                        // state only the reservation quantity remains editable.
                        if (objednavka.SystemovyStav == SystemoveStavyObjednavkyEnum.Neurčeno
                            || objednavka.SystemovyStav == SystemoveStavyObjednavkyEnum.Zápis
                            || objednavka.SystemovyStav == SystemoveStavyObjednavkyEnum.Doplnění
                            || objednavka.SystemovyStav == SystemoveStavyObjednavkyEnum.Vráceno)
                            return RightEnum.UplnePrava;
                        if (propertyName == nameof(PozadavekNaProdukt.RezervaceMnozstvi))
                            return RightEnum.UplnePrava;
                        return RightEnum.Cteni;
                    }
                }
                else if (pozadavek.Doklad is ObjednavkaVystavena)
                {
                    // For issued orders, closing or any delivered quantity above zero leaves only
                    // Uzavreno editable; otherwise execution reaches the full-rights return.
                    if (pozadavek.Uzavreno || pozadavek.DodanoMnozstvi > 0)
                    {
                        if (propertyName == nameof(PozadavekNaProdukt.Uzavreno))
                            return RightEnum.UplnePrava;
                        return RightEnum.Cteni;
                    }
                }
            }
            return RightEnum.UplnePrava;
        }
    }
}
