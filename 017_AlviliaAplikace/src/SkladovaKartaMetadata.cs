/*
 * Supplies SkladovaKarta metadata: the keyword search goes through the product's keywords, and
 * GetPersistentAliases builds computed criteria columns on each call. The aliases depend on the
 * logged-in user's centre and on today's date, so they reflect the moment they are built. Rental
 * aliases give null for warehouses that are not rental warehouses.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Skladový záznam obsahuje informace o položce, která je ve skladu.
    /// </summary>
    [AXProxy(typeof(SkladovaKarta))]
    public class SkladovaKartaMetadata : Metadata<SkladovaKarta>
    {
        /// <summary>
        /// Oid skladu, do kterého se správně vrací zapůjčené položky.
        /// </summary>
        public static int? SkladPujcovnyOid;

        /// <summary>
        /// Skladova_Zazanam
        /// </summary>
        public SkladovaKartaMetadata()
        {
        }

        /// <summary>
        /// KeywordsProperty
        /// </summary>
        public override string KeywordsProperty => $"{nameof(SkladovaKarta.Polozka)}.{nameof(Produkt.KlicovaSlova)}";

        /// <summary>
        /// GetPersistentAliases
        /// </summary>
        public override List<PersistentAliasInfo> GetPersistentAliases()
        {
            var aliases = base.GetPersistentAliases();


            // If the role, the centre or its Oid is missing, skladOid is null and the comparison
            // with 0 is false, so the "Náš sklad" alias is left out entirely.
            var skladOid = Role.RolePrihlasenehouzivatele?.Stredisko?.Oid;
            if (skladOid > 0)
            {
                aliases.Add(new PersistentAliasInfo
                {
                    Caption = "Náš sklad",
                    DataType = typeof(bool),
                    Expression = skladOid > 0 ? $"{nameof(SkladovaKarta.Sklad)}.{nameof(Sklad.Stredisko)}.Oid = {skladOid.Value}" : "false",
                    Name = "domovskysklad"
                });
            }

            // For rental warehouses, sums Zapujceno over loan rows with state 2 and no return date
            // for this card's product and warehouse; ^ refers to the card being evaluated.
            aliases.Add(new PersistentAliasInfo
            {
                Caption = "Zapůjčeno",
                Name = "pujceno",
                DataType = typeof(double?),
                Expression = "iif(not Sklad.JeSkladPujcovny, null, [<RadekZapujcky>][DatumVratky is null " +
                " and Stav==2 and Produkt.Oid=^.Polozka.Oid and Sklad.Oid = ^.Sklad.Oid].sum(Zapujceno))"
            });

            // Adds one availability column per day for the 14 days starting tomorrow. Each column
            // takes the balance, adds unreturned state-2 loans with a planned end that are due
            // back before that day, and subtracts state-1 rows whose reservation period covers the
            // day; IsNull turns empty sums into 0. Example: balance 5, 2 due back earlier, 3
            // reserved that day gives 4.
            for (int i = 1; i <= 14; i++)
            {
                // The caption uses the short weekday and day.month of the current culture, while
                // the expression embeds the day as a #yyyy-MM-dd# literal.
                var day = DateTime.Today.AddDays(i);
                aliases.Add(new PersistentAliasInfo
                {
                    Caption = day.ToString("ddd dd.MM"),
                    Name = $"pujcovnadostupnost{i}",
                    DataType = typeof(double?),
                    Expression = $"iif(not Sklad.{nameof(Sklad.JeSkladPujcovny)}, null, " +
                    $"{nameof(SkladovaKarta.ZustatekMnozstvi)}+ " +
                    "IsNull([<RadekZapujcky>][Stav==2 and Produkt.Oid=^.Polozka.Oid and Sklad.Oid = ^.Sklad.Oid " +
                        "and DatumVratky is null" +
                        " and Zapujcka.DatumUkonceniPlan is not null" +
                        " and GetDate(DatumVratkyPlan) < " +
                    $"#{day:yyyy-MM-dd}#" +
                        "].sum(Zapujceno),0)" +
                    "-  IsNull([<RadekZapujcky>][Stav==1 and DatumVratkyPlan is null and Produkt.Oid=^.Polozka.Oid and Sklad.Oid = ^.Sklad.Oid" +
                    " and Zapujcka.DatumRezervaceOd is not null and GetDate(Zapujcka.DatumRezervaceOd) <= " +
                    $"#{day:yyyy-MM-dd}# and #{day:yyyy-MM-dd}# <= GetDate(Zapujcka.DatumRezervaceDo)" +
                    "].sum(Zapujceno),0))"
                });
            }
            return aliases;
        }
    }
}
