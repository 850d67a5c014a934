/*
 * Sets lookup filters for rental-acquisition rows. Series follow the chosen rental product, goods
 * and rental products are split by MS.Kod, and the two store lookups are split by JeSkladPujcovny.
 * Each matching branch replaces info.Criteria, and the base class is called last.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(RadekPorizeniPujcovny))]
    public class ChovaniRadkuPorizeniPujcovny : ChovaniDatVAplikaci
    {
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            // No filter is set while the row has no ProduktPujcovna.
            if (jakoClen == "SeriePujcovna")
            {
                var radek = data as RadekPorizeniPujcovny;
                if (radek?.ProduktPujcovna != null)
                {
                    info.Criteria = new BinaryOperator("Produkt.Oid", radek.ProduktPujcovna.Oid);
                }
            }


            if (jakoClen == "ProduktZbozi" && data is RadekPorizeniPujcovny)
            {
                // The two product lookups are complementary on MS.Kod "5" and share one
                // NazevSerializaceHledacku value.
                info.Criteria = new UnaryOperator(UnaryOperatorType.Not, new BinaryOperator("MS.Kod", "5"));
                info.NazevSerializaceHledacku = "HledacekZboziPorizeniPujcovna";
            }

            if (jakoClen == "ProduktPujcovna" && data is RadekPorizeniPujcovny)
            {
                info.Criteria = new BinaryOperator("MS.Kod", "5");
                info.NazevSerializaceHledacku = "HledacekZboziPorizeniPujcovna";
            }

            if (jakoClen == "NaSkladProdejny" && data is RadekPorizeniPujcovny)
            {
                info.Criteria = new BinaryOperator("JeSkladPujcovny", false);
                
            }

            if (jakoClen == "NaSkladPujcovny" && data is RadekPorizeniPujcovny)
            {
                
                    info.Criteria = new BinaryOperator("JeSkladPujcovny", true);
                
            }

            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }

    }
}
