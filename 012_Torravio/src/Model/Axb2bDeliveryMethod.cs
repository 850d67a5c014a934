/*
 * A delivery method with nullable per-unit, per-order and free-from prices, a delivery type with
 * its own nested enum, and an optional pickup address and link.
 */
namespace Torravio.Model
{
    public class Axb2bDeliveryMethod: Axb2bCodeName
    {
        public decimal? PricePerUnit { get; set; }
        public decimal? PricePerOrder { get; set; }
        public decimal? FreeFrom { get; set; }
        public enum DeliveryTypeEnum { Pickup, Courier, Box, Undefined }
        public DeliveryTypeEnum DeliveryType { get; set; }
        public string? PickupAddres { get; set; }
        public string? PickupAddresUrl { get; set; }
    }
}
