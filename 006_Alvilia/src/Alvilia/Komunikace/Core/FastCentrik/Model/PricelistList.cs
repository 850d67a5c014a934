namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A FastCentrik price list by its code and name.
    /// </summary>
    public class PricelistList
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
