/*
 * Rule for HodnotaParametruProduktu. On a Changed event, if the value belongs to a product and its
 * Parametr has UrcujeVariantuProduktu set, the product is forced to revalidate. The base handler
 * runs afterwards.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(HodnotaParametruProduktu))]
    public class ValidaceParametruProduktu : Validace<HodnotaParametruProduktu>
    {
        public ValidaceParametruProduktu(AXSpace dataSpace) : base(dataSpace) { }

        public override void OnChanged(HodnotaParametruProduktu data, IAXObjectChangedEventArgs e)
        {
            if (e.Reason == IAXObjectChangedReasonEnum.Changed)
            {
                //revize produktu
                if (data.Produkt != null && data.Parametr != null && data.Parametr.UrcujeVariantuProduktu)
                    data.Produkt.ForceObjectValidation();
            }

            base.OnChanged(data, e);
        }
    }
}
