namespace Alvilia.Komunikace.Core.FastCentrik.Model
{
    /// <summary>
    /// A FastCentrik CommodityPerson as the API sends and takes it.
    /// </summary>
    public class CommodityPerson
    {
        public string PersonCode { get; set; }
    }
}
