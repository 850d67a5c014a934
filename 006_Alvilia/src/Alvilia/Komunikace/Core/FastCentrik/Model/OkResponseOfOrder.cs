namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// The API's success answer carrying Order.
    /// </summary>
    public class OkResponseOfOrder
    {
        public Order Item { get; set; }
    }
}
