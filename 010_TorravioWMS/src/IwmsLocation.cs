/*
 * Storage location contract: code and name, optional document and warehouse ids, group code and
 * storage type.
 */
namespace Torravio.WMS
{
    public interface IwmsLocation : IwmsCodeNameBaseClass
    {
        int? DocumentId { get; set; }
        int? WarehouseId { get; set; }
        string LocatinouGroupCode { get; set; }
        WmsLocationTypeEnum StorageType { get; set; }
    }
}
