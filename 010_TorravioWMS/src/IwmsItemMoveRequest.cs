/*
 * Move request for an item quantity between location groups, with done and in-stock amounts and
 * optional parent, document, related and sub-request links. IwmsItemMoveRequestState carries only
 * a request id and its done amount.
 */
using System.Collections.Generic;

namespace Torravio.WMS;

public interface IwmsItemMoveRequest : IwmsBaseClass
{
    public int? ParentId { get; set; }
    public int? DocumentId { get; set; }
    public int? RelatedRequestId { get; set; }
    public IwmsLocationGroup? LocationFrom { get; set; }
    public IwmsLocationGroup? LocationTo { get; set; }

    public int ItemId { get; }
    public wmsItemTypeEnum ItemType { get; set; }

    public double Quantity { get; set; }
    public double Done { get; set; }
    public double InStock { get; set; }

    public IEnumerable<int> SubRequestOids { get; }
}
public interface IwmsItemMoveRequestState
{
    int RequestId { get; set; }

    double Done { get; set; }
}
