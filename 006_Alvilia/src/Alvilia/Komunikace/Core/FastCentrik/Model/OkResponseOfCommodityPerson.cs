namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying CommodityPerson.
    /// </summary>
    public class OkResponseOfCommodityPerson
    {
    }
}
