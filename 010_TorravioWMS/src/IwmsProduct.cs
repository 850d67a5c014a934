/*
 * Product item adding an optional supplier and its code, a parts count and a default location
 * text.
 */
namespace Torravio.WMS
{
    public interface IwmsProduct : IwmsItem
    {
        public int? SupplierId { get; set; }
        public IwmsSubjekt Supplier { get; }
        public string SupplierCode { get; set; }
        public int PartsCount { get; set; }
        public string DefaultLocation { get; set; }
    }
}
