/*
 * Supplies the Produkt type with extra computed columns, each made of a name, a caption, a data
 * type and a criteria expression evaluated against the product. GetPersistentAliases first adds a
 * rental-warehouse balance tied to the logged-in user. It then adds seven columns per warehouse,
 * one price column per price list and one column per product parameter. The warehouses, price
 * lists and parameters are read from the database on the first call and kept in static fields
 * shared by all instances; nothing here clears them, so rows added later are not offered.
 * ProduktRights then narrows which Produkt fields a user may see or edit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Torravio.Framework;
using Alvilia.Komunikace.Core;
using System.ComponentModel.DataAnnotations;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Produkt))]
    public class ProduktMetadata : Metadata<Produkt>
    {


        /// <summary>
        /// Each cache holds (Oid, Kod, Nazev) per row, and null means not yet loaded.
        /// </summary>
        static List<Tuple<int, string, string>> sklady;
        static List<Tuple<int, string, string>> ceniky;
        static List<Tuple<int, string, string>> parametry;


        /// <summary>
        /// Builds the warehouse balance expression for sets. When the product's material group has
        /// SystemovyDruhProduktu equal to 3, it takes every PolozkaSady of this set with positive
        /// Mnozstvi and divides the component's balance in the given warehouse (null counted as 0)
        /// by that quantity. It then takes the minimum of these ratios and floors it: components
        /// needing 2 with 7 in stock and needing 1 with 5 give min(3.5, 5), floored to 3. Other
        /// products fall back to the sklad_{kod} alias, so that alias must be in the same list.
        /// </summary>
        string getzustateksady(int skladoid, string skladkod)
        {
            return $"iif({nameof(Produkt.MS)}.{nameof(MaterialovaSkupina.SystemovyDruhProduktu)} = 3, floor([<{nameof(PolozkaSady)}>][Sada.Oid=^.Oid and {nameof(PolozkaSady.Mnozstvi)}>0].Min(IsNull(Polozka.{nameof(Produkt.SkladoveZustatky)}[Sklad.Oid={skladoid}].Sum({nameof(SkladovaKarta.ZustatekMnozstvi)}),0) / {nameof(PolozkaSady.Mnozstvi)})), sklad_{skladkod})";
        }
        /// <summary>
        /// Same as getzustateksady but over MnozstviKDispozici, falling back to the skladdisp_{kod}
        /// alias.
        /// </summary>
        string getdispzustateksady(int skladoid, string skladkod)
        {
            return $"iif({nameof(Produkt.MS)}.{nameof(MaterialovaSkupina.SystemovyDruhProduktu)} = 3, floor([<{nameof(PolozkaSady)}>][Sada.Oid=^.Oid and {nameof(PolozkaSady.Mnozstvi)}>0].Min(IsNull(Polozka.{nameof(Produkt.SkladoveZustatky)}[Sklad.Oid={skladoid}].Sum({nameof(SkladovaKarta.MnozstviKDispozici)}),0) / {nameof(PolozkaSady.Mnozstvi)})), skladdisp_{skladkod})";
        }

        public override List<PersistentAliasInfo> GetPersistentAliases()
        {
            // The rental expression is rebuilt on every call from the current user's centre. With
            // a centre Oid above 0 it sums balances of warehouses in that centre plus rental
            // warehouses with no centre; without a centre, or with Oid 0, the column is the
            // literal null.
            var ret = base.GetPersistentAliases();

            // zůstatek na skladu půjčovny
            ret.Add(new PersistentAliasInfo
            {
                Caption = "Zůstatek půjčovna",
                Name = "sklad_pujcovna",
                Expression = (Role.RolePrihlasenehouzivatele?.Stredisko?.Oid ?? 0) > 0 
                    ? $"{nameof(Produkt.SkladoveZustatky)}[{nameof(SkladovaKarta.Sklad)}.{nameof(Sklad.Stredisko)}.Oid={Role.RolePrihlasenehouzivatele.Stredisko.Oid} or ({nameof(SkladovaKarta.Sklad)}.{nameof(Sklad.JeSkladPujcovny)} and {nameof(SkladovaKarta.Sklad)}.{nameof(Sklad.Stredisko)} is null)].Sum({nameof(SkladovaKarta.ZustatekMnozstvi)})"
                    : "null",
                DataType = typeof(double?),
            });


            // Loaded once through a separate session that is disposed after reading, and later
            // calls reuse the static list.
            if (sklady == null)
            {
                using (var s = SupervisorCore.GetSession())
                {
                    var nacteneSklady = new List<Tuple<int, string, string>>();
                    foreach(var item in new XPQuery<Sklad>(s).Select(x=>new { x.Oid, x.Kod,x.Nazev }).ToList())
                    {
                        nacteneSklady.Add(new Tuple<int, string, string>(item.Oid, item.Kod, item.Nazev));
                    }
                    sklady = nacteneSklady;
                }
            }

            // Alias names and captions use the warehouse Kod, while the expressions filter by its
            // Oid.
            foreach(var item in sklady)
            {
                ret.Add(new PersistentAliasInfo
                {
                    Caption = $"Zůstatek sklad {item.Item2}",
                    Name = $"sklad_{item.Item2}",
                    Expression = $"{nameof(Produkt.SkladoveZustatky)}[{nameof(SkladovaKarta.Sklad)}.Oid={item.Item1}].Sum({nameof(SkladovaKarta.ZustatekMnozstvi)})",
                    DataType = typeof(double?),
                });
                // For products that are not sets, the set variants fall back to the sklad_ and
                // skladdisp_ aliases added in this same pass.
                ret.Add(new PersistentAliasInfo
                {
                    Caption = $"Zůstatek sklad sada{item.Item2}",
                    Name = $"skladsada_{item.Item2}",
                    Expression = getzustateksady(item.Item1,item.Item2),
                    DataType = typeof(double?),
                });


                ret.Add(new PersistentAliasInfo
                {
                    Caption = $"K disp. sklad {item.Item2}",
                    Name = $"skladdisp_{item.Item2}",
                    Expression = $"{nameof(Produkt.SkladoveZustatky)}[{nameof(SkladovaKarta.Sklad)}.Oid={item.Item1}].Sum({nameof(SkladovaKarta.MnozstviKDispozici)})",
                    DataType = typeof(double?),
                });
                ret.Add(new PersistentAliasInfo
                {
                    Caption = $"K disp. sklad sada{item.Item2}",
                    Name = $"skladdispsada_{item.Item2}",
                    Expression = getdispzustateksady(item.Item1,item.Item2),
                    DataType = typeof(double?),
                });


                ret.Add(new PersistentAliasInfo
                {
                    Caption = $"K disp. rez. sklad {item.Item2}",
                    Name = $"skladdisp2_{item.Item2}",
                    Expression = $"{nameof(Produkt.SkladoveZustatky)}[{nameof(SkladovaKarta.Sklad)}.Oid={item.Item1}].Sum({nameof(SkladovaKarta.MnozstviKDispozici2)})",
                    DataType = typeof(double?),
                });




                ret.Add(new PersistentAliasInfo
                {
                    Caption = $"Objednáno u dod.{item.Item2}",
                    Name = $"skladocekavano_{item.Item2}",
                    Expression = $"{nameof(Produkt.SkladoveZustatky)}[{nameof(SkladovaKarta.Sklad)}.Oid={item.Item1}].Sum({nameof(SkladovaKarta.AvizoMnozstvi)})",
                    DataType = typeof(double?),
                });
                ret.Add(new PersistentAliasInfo
                {
                    Caption = $"Objednáno{item.Item2}",
                    Name = $"skladobjednano_{item.Item2}",
                    Expression = $"{nameof(Produkt.SkladoveZustatky)}[{nameof(SkladovaKarta.Sklad)}.Oid={item.Item1}].Sum({nameof(SkladovaKarta.ObjednaneMnozstvi)})",
                    DataType = typeof(double?),
                });
            }

            // ceniky
            if (ceniky == null)
            {
                using (var s = SupervisorCore.GetSession())
                {
                    var nacteneCeniky = new List<Tuple<int, string, string>>();
                    foreach (var item in new XPQuery<Cenik>(s).Select(x => new { x.Oid, x.Kod, x.Nazev }).ToList())
                    {
                        nacteneCeniky.Add(new Tuple<int, string, string>(item.Oid, item.Kod, item.Nazev));
                    }
                    ceniky = nacteneCeniky;
                }
            }

            // Each cena_{Kod} column takes the highest Cena among prices whose period belongs to
            // this price list and whose PlatnyOd to PlatnyDo range includes today, both bounds
            // inclusive. The Oid is written as a quoted literal, and no matching period yields
            // null.
            foreach (var item in ceniky)
            {
                ret.Add(new PersistentAliasInfo
                {                    
                    Caption = $"Cena {item.Item2}",
                    Mask= "n3",
                    Name = $"cena_{item.Item2}",
                    Expression = $"{nameof(Produkt.Ceny)}[{nameof(CenaProduktu.CenikNaObdobi)}.{nameof(CenaProduktu.CenikNaObdobi.Cenik)}.Oid='{item.Item1}' and {nameof(CenaProduktu.CenikNaObdobi)}.{nameof(CenikNaObdobi.PlatnyOd)}<=LocalDateTimeToday() and {nameof(CenaProduktu.CenikNaObdobi)}.{nameof(CenikNaObdobi.PlatnyDo)}>=LocalDateTimeToday()].Max({nameof(CenaProduktu.Cena)})",
                    DataType = typeof(decimal?),
                });
            }

            // parametry
            if (parametry == null)
            {
                using (var s = SupervisorCore.GetSession())
                {
                    var nacteneParametry = new List<Tuple<int, string, string>>();
                    foreach (var item in new XPQuery<ParametrProduktu>(s).Select(x => new { x.Oid, x.Kod, x.Nazev }).ToList())
                    {
                        nacteneParametry.Add(new Tuple<int, string, string>(item.Oid, item.Kod, item.Nazev));
                    }
                    parametry = nacteneParametry;
                }
            }

            // Parameter columns are named par_{Oid} but captioned with the Kod. When a product has
            // several values of one parameter, Max compares them as strings, so "9" wins over
            // "10".
            foreach (var item in parametry)
            {
                ret.Add(new PersistentAliasInfo
                {
                    Caption = item.Item2,                    
                    Name = $"par_{item.Item1}",
                    Expression = $"{nameof(Produkt.HodnotyParametru)}[{nameof(HodnotaParametruProduktu.Parametr)}.Oid='{item.Item1}'].Max({nameof(HodnotaParametruProduktu.Hodnota)})",
                    DataType = typeof(string),
                });
            }
            return ret;

                
        }
    }

    /// <summary>
    /// Rights on Produkt fields: Kod is hidden from non-administrators, and the two rental links
    /// are made read-only depending on the product's material group.
    /// </summary>
    [AXProxy(typeof(Produkt))]
    public class ProduktRights : PravaKDatum
    {
        public ProduktRights(AXSpace dataSpace) : base(dataSpace)
        {
        }

        override protected RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            if (data is Produkt p)
            {
                if (propertyName == nameof(Produkt.Kod) && Role.RolePrihlasenehouzivatele?.JeAdministrator != true)
                    return RightEnum.Invisible;

                // RodicPujcovny is editable only when MS exists and marks rental products, and
                // ProduktPujcovny only when MS exists and does not. With MS null, the opposite ??
                // defaults make both NotEditable.
                if (propertyName == nameof(Produkt.RodicPujcovny) && !(p.MS?.JsouProduktyPujcovny ?? false))
                    return RightEnum.NotEditable;

                if (propertyName == nameof(Produkt.ProduktPujcovny) && (p.MS?.JsouProduktyPujcovny ?? true))
                    return RightEnum.NotEditable;
            }
            return base.GetDataRightEnum(propertyName, data);
        }
    }
}
