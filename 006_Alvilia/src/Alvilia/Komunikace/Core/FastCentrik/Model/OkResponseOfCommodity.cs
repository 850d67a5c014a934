namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying Commodity.
    /// </summary>
    public class OkResponseOfCommodity
    {
        public Commodity Item { get; set; }
    }
}
