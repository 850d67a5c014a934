namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A FastCentrik CommodityCategory as the API sends and takes it.
    /// </summary>
    public class CommodityCategory
    {
        public string CategoryCode { get; set; }
        public bool IsMain { get; set; }
    }
}
