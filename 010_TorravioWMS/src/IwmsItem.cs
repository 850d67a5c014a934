/*
 * Stock item contract extended by products, parts and series: codes and barcodes, weight, volume,
 * image, description, unit, scan codes and component parts. Type and Parts are read-only.
 */
using System.Collections.Generic;

namespace Torravio.WMS
{
    public interface IwmsItem : IwmsCodeNameBaseClass
    {
        string BarCode { get; set; }
        string InternalBarCode { get; set; }
        double Weight { get; set; }
        double Volume { get; set; }
        string ImageUrl { get; set; }
        string Description { get; set; }
        string Unit { get; set; }
        wmsItemTypeEnum Type { get; }
        IEnumerable<IwmsScanCode> Codes { get; set; }
        IEnumerable<IwmsItemPart> Parts { get; }
    }
}
