/*
 * Scan code attached to an object: the code text, two barcode-type fields, and the owning object's
 * type and id.
 */
namespace Torravio.WMS
{
    public interface IwmsScanCode : IwmsBaseClass
    {
        string Code { get; set; }

        wmsItemBarCodeTypeEnum CodeType { get; set; }

        wmsItemBarCodeTypeEnum BarCodeType { get; set; }

        wmsObjectTypeEnum ItemType { get; set; }

        int ObjectId { get; set; }
    }
}
