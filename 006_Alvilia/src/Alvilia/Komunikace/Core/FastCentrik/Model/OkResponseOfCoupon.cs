namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying Coupon.
    /// </summary>
    public class OkResponseOfCoupon
    {
    }
}
