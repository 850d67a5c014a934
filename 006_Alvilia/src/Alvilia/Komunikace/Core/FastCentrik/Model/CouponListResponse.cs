namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// One page of Coupon items as the list call returns it.
    /// </summary>
    public class CouponListResponse
    {
    }
}
