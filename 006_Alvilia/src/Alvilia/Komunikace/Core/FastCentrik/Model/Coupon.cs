namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A FastCentrik Coupon as the API sends and takes it.
    /// </summary>
    public class Coupon
    {
    }
}
