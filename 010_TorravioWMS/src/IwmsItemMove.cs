/*
 * One stock movement of an item: quantity and date, optional source and target location ids, and
 * optional user, document, request and completing-user links. The item identity is read-only.
 */
using System;

namespace Torravio.WMS;


public interface IwmsItemMove : IwmsBaseClass
{
    public string BarCode { get; set; }
    public int ItemId { get; }
    public wmsItemTypeEnum ItemType { get; }
    public IwmsItem Item { get; }
    public int? LocationFromId { get; set; }
    public int? LocationToId { get; set; }
    public double Quantity { get; set; }
    public DateTime Date { get; set; }
    public int? UserId { get; set; }
    public int? DocumentId { get; set; }
    public int? RequestId { get; set; }
    public int? CompletedById { get; set; }
}
