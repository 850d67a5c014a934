/*
 * Limits the VAT group lookup on issued advance-invoice rows to groups offered for sale and, when
 * the row has an invoice, to those whose place of supply matches it or is Neurceno; other members
 * go straight to the base class.
 */
using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(RadekZalohyVystavene))]
    public class ChovaniRadkuZV : ChovaniDatVAplikaci
    {
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            if (jakoClen == "SkupinaDPH" && data is RadekZalohyVystavene)
            {
                var radekFV = data as RadekZalohyVystavene;

                info.Criteria = new BinaryOperator("NabizetProProdej", true);

                if (radekFV.Faktura != null)
                {
                    info.Criteria = info.Criteria & (new BinaryOperator("MistoPlneni", radekFV.Faktura.MistoPlneni) | new BinaryOperator("MistoPlneni", MistoPlneniDPHEnum.Neurceno));
                }
            }
            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }
    }
}
