/*
 * A payment method priced either by a flat per-order fee or per unit of quantity.
 */
using System.Collections.Generic;

namespace Torravio.Model
{
    public class Axb2bPaymentMethod: Axb2bCodeName
    {
        public decimal? PricePerUnit { get; set; }
        public decimal? PricePerOrder { get; set; }
        public decimal? FreeFrom { get; set; }
        public decimal CalculatePrice(decimal quantity)
        {
            // A null or non-positive order fee makes the comparison false, so the unit price times
            // quantity is used. Example: fee 0, unit 3, quantity 4 gives 12.
            if (this.PricePerOrder > 0)
                return this.PricePerOrder.Value;
            else
                return this.PricePerUnit.GetValueOrDefault() * quantity;
        }


    }
}
