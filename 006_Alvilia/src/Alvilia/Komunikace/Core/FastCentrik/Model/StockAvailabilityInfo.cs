namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A FastCentrik StockAvailabilityInfo as the API sends and takes it.
    /// </summary>
    public class StockAvailabilityInfo
    {
    }
}
