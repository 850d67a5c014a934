/*
 * Decides what a user may do with a Doklad, layered on the series checks of its base class.
 * GetDataRightEnum fixes the right level of individual properties, while HasCustomDataRight vets
 * an update against blocking and closed periods: some conditions deny at once, others only add a
 * warning line to a StringBuilder, and the update is then allowed with those warnings as its
 * message. Holding PravoUctovat turns several denials into warnings.
 */
using Torravio.Framework;
using System.Linq;
using System.Text;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Doklad))]
    public class PravaKDokladu : PravaKBlokovanemuCisluDokladu
    {
        public PravaKDokladu(AXSpace dataSpace) : base(dataSpace) { }

        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            if (data is Doklad)
            {
                // Checked first so Popis, Zahlavi and Zapati stay editable even when the DPH month
                // is closed, which would otherwise make them Read below.
                if (propertyName == "Popis" || propertyName == "Zahlavi" || propertyName == "Zapati")
                    return RightEnum.UpdateCreateDelete;
            }

            if (propertyName.IsAnyOf(nameof(Doklad.CastkaBezDPH), nameof(Doklad.CastkaDPH), nameof(Doklad.CastkaOdpocetZalohy), nameof(Doklad.CastkaPoOdpoctuZalohy), nameof(Doklad.Castka), nameof(Doklad.CastkaZaokrouhleni)))
                return RightEnum.Read;

            // Returning here in both branches also keeps UcetniZapisy out of the closed-DPH rule
            // below; a BankovniDoklad with no entries gets only Read.
            if (propertyName == nameof(Doklad.UcetniZapisy))
            {
                if (data is BankovniDoklad bankovniDoklad && !bankovniDoklad.UcetniZapisy.Any())
                    return RightEnum.Read;
                else
                    return base.GetDataRightEnum(propertyName, data);
            }

            // Only property-level requests become Read in a closed DPH month; the object-level
            // right (propertyName null) is left to the base.
            if (data is Doklad doklad && propertyName != null)
            {
                if (doklad.JeUzavrenMesicDPH || doklad.OtevrenJenKZuctovani)
                {
                    return RightEnum.Read;
                }
            }

            return base.GetDataRightEnum(propertyName, data);
        }

        protected override ActionResult HasCustomDataRight(RightEnum rightType, object data)
        {
            if (data is Doklad doklad && rightType == RightEnum.Update)
            {
                StringBuilder sb = new StringBuilder();

                // A blocked document is refused before any other check or warning.
                if (doklad.JeBlokovan)
                {
                    return new ActionResult(false, "Doklad je blokován programem TORRAVIO.");
                }

                if (data is Prijemka || data is DodaciList || data is Vydejka || data is Prevodka)
                {
                    // The comparison is inclusive: a document dated on the cut-off day itself
                    // counts as closed.
                    if (doklad.Datum <= UzaverkaZasob.BlokacePoDatum)
                    {
                        if (Role.RolePrihlasenehouzivatele.PravoUctovat)
                            sb.AppendLine("Období zásob již uzavřeno (upozornění)");
                        else
                            return new ActionResult(false, "Období zásob již uzavřeno");
                    }
                }

                if (data is ZmenaMajetku zmena)
                {
                    // Non-small changes are always checked; small ones only when the setting
                    // UzavritDrobnySDlouhodobym is on.
                    if (!zmena.JeDrobny || SupervisorKlasikCore.Nastaveni.UzavritDrobnySDlouhodobym)
                    {
                        if (zmena.Datum <= UzaverkaMajetku.UzavrenoPoDen)
                        {
                            if (Role.RolePrihlasenehouzivatele.PravoUctovat)
                                sb.AppendLine("Období majetku již uzavřeno (upozornění)");
                            else
                                return new ActionResult(false, "Období majetku již uzavřeno");
                        }
                    }
                }

                if (data is MzdovyDoklad pozadavek)
                {
                    var uzaverka = UzaverkaMezd.DejAktualniObdobi(doklad.Session);
                    if (uzaverka != null)
                    {
                        // Closed when the current period is closed, lies in a later year, or is a
                        // later month of the same year: a period in month 3 closes a document from
                        // month 2 of that year, and any document from an earlier year is closed.
                        // No current period means no check.
                        if (uzaverka.Uzavreno || uzaverka.Rok > pozadavek.Rok || (uzaverka.Rok == pozadavek.Rok && uzaverka.Mesic > pozadavek.Mesic))
                        {
                            if (Role.RolePrihlasenehouzivatele.PravoUctovat)
                                sb.AppendLine("Období mezd již uzavřeno (upozornění)");
                            else
                                return new ActionResult(false, "Pořízení mezd uzavřeno");
                        }
                    }
                }

                if (data is DodaciList dodaciList && dodaciList.Faktura != null)
                {
                    sb.AppendLine("Dodací list je již vyfakturován!");
                }

                if (doklad.JeUcetniDoklad && doklad.JeZuctovan)
                {
                    // Accounted documents may be edited by users with PravoUctovat, or for a
                    // FakturaVystavena when PovolitOpravuZuctovaneFV is set; a closed accounting
                    // month still denies. With NeupozornitPriOpraveZuctovaneFV set, the document
                    // is flagged EditaceZuctovanehoDokladu, whatever its type, and no warning is
                    // added.
                    if (Role.RolePrihlasenehouzivatele.PravoUctovat || (data is FakturaVystavena && SupervisorKlasikCore.Nastaveni.PovolitOpravuZuctovaneFV))
                    {
                        if (doklad.JeUzavrenUcetniMesic)
                        {
                            return new ActionResult(false, "Účetní období uzavřeno");
                        }
                        else if (SupervisorKlasikCore.Nastaveni.NeupozornitPriOpraveZuctovaneFV)
                        {
                            doklad.EditaceZuctovanehoDokladu = true;
                        }
                        else if (!(data is ObecnyUcetniDoklad || data is UzaverkovyUcetniDoklad) && doklad.AutomatickeUctovani == SablonaDokladu.VariantaAutomatickehoUctovaniEnum.Ne)
                        {
                            sb.AppendLine("Doklad již zúčtován");
                        }
                    }
                    else
                        return new ActionResult(false, "Doklad již zúčtován");
                }

                if (doklad.JeRegTrzbaSK)
                {
                    if (doklad.OdeslaniTrzbySK.HasValue)
                        sb.AppendLine("Tržba již odeslána na reg.pokladnu");
                }

                if (doklad.DatumExportu != null)
                {
                    if (Role.RolePrihlasenehouzivatele.PravoUctovat)
                        sb.AppendLine("Doklad již vyexportován");
                    else
                        return new ActionResult(false, "Doklad již vyexportován");
                }

                if (doklad.JeUzavrenMesicDPH)
                {
                    sb.AppendLine("Období DPH již uzavřeno");
                }

                if (doklad.OpravaDokladuEET)
                {
                    sb.AppendLine("Tržba již evidována v EET");
                }

                // Denials above return at once and drop warnings gathered so far; with none
                // gathered the success carries a null message.
                return new ActionResult(true, sb.Length > 0 ? sb.ToString() : null);
            }

            return base.HasCustomDataRight(rightType, data);
        }
    }
}
