namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A FastCentrik CommodityParameter as the API sends and takes it.
    /// </summary>
    public class CommodityParameter
    {
    }
}
