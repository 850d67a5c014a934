/*
 * Order lifecycle values; Basket is -1, so it comes before New at 0.
 */
namespace Torravio.Model
{
    public enum Axb2bOrderStatus
    {
        Basket = -1,
        New = 0,
        Ordered = 1,
        Confirmed = 2,
        Sent = 3,
        Delivered = 4,
        Canceled = 5
    }
}
