/*
 * Builds the lookup filters for a complaint's sale and purchase document fields, and declares a
 * delivery-note action proxy. NastavHledacek writes info.Criteria from the complaint's product,
 * supplier and sale date. It then calls the base method with the same, already modified info
 * object.
 */
using DevExpress.Data.Filtering;
using DevExpress.XtraVerticalGrid;
using System;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// třída obsluhuje prokliky na reklamaci
    /// </summary>
    [Torravio.Framework.AXProxy(typeof(Reklamace))]
    public class ChovaniReklamaci : ChovaniDokladu
    {
        public override bool JeRychlaEditace
        {
            get { return true; }
        }

        /// <summary>
        /// Určuje kriteria hledání. Modifikuje se na objektu info.
        /// </summary>
        public override void NastavHledacek(HledacekInfo info, Torravio.Framework.IAXInteractive zPrvku, string jakoClen, Torravio.Framework.IAXDataDescription data)
        {
            if (jakoClen == "ProdejniDoklad")
            {
                if (data is Reklamace reklamace)
                {
                    // A missing product becomes 0, so the criterion text still parses.
                    var produkt = reklamace.Produkt?.Oid ?? 0;
                    // najde všechny dodací listy a faktury, které obsahují daný produkt
                    var dataInfoIdentifikatorDL = SupervisorKlasikCore.DejKlicDataInfa(typeof(DodaciList));
                    var dataInfoIdentifikatorFV = SupervisorKlasikCore.DejKlicDataInfa(typeof(FakturaVystavena));
                    // In C#, & binds tighter than |, so this reads as (delivery-note data info AND
                    // a movement of the product) OR (issued-invoice data info AND the record,
                    // viewed as an issued invoice, has a line with the product).
                    info.Criteria =
                        CriteriaOperator.Parse($"DataInfo.Oid = {dataInfoIdentifikatorDL}") &
                            CriteriaOperator.Parse($"PohybyProduktu[Produkt.Oid = {produkt}]")
                        |
                        (
                            CriteriaOperator.Parse($"DataInfo.Oid = {dataInfoIdentifikatorFV}") &
                                CriteriaOperator.Parse($"[<FakturaVystavena>][Oid = ^.Oid and Radky[Produkt.Oid = {produkt}]]")
                        );
                }
            }
            if (jakoClen == "NakupniDoklad")
            {
                if (data is Reklamace reklamace)
                {
                    var produkt = reklamace.Produkt?.Oid ?? 0;
                    // Without a sale document the date falls back to DateTime.MaxValue, so the
                    // date condition below keeps every movement.
                    var datum = reklamace.ProdejniDoklad?.Datum ?? DateTime.MaxValue;
                    // Keeps only documents of the complaint's supplier that have a movement of the
                    // product dated no later than the sale. A missing supplier becomes Oid 0, and
                    // the date is embedded in yyyy.MM.dd form.
                    info.Criteria =
                                           CriteriaOperator.Parse($"Subjekt.Oid = {reklamace.Dodavatel?.Oid ?? 0} AND PohybyProduktu[Produkt.Oid = {produkt} AND Datum <= '{datum.ToString("yyyy.MM.dd")}']");
                    // sloupec
                    info.NazevZobrazovanehoSloupce = "Concat(ThisString,"
                    + "' - ',iif(Datum is null,'',Concat(ToStr(GetDay(Datum)),'.',ToStr(GetMonth(Datum)),'.',ToStr(GetYear(Datum))))"
                    + ",iif(HS_Obj is null,'',Concat(' - ',HS_Obj))"
                    + ")";
                }
            }
            // Runs for every member, including the two handled above, after their criteria have
            // been set.
            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }


    }
    /// <summary>
    /// The constructor only sets the data type this named-data action works with.
    /// </summary>
    [Torravio.Framework.AXProxy(typeof(DodaciList))]
    public class AkceVyfakturovatDodaciList : Alvilia.Aplikace.AkceSPojmenovanymiDaty
    {
        public AkceVyfakturovatDodaciList()
        {
            this.TypDat = typeof(DodaciList);
        }

    }
}
