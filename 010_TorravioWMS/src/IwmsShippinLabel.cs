/*
 * Shipping label entity linking a document id to a label URL.
 */
namespace Torravio.WMS;

public interface IwmsShippinLabel : IwmsBaseClass
{
    public int DocumentId { get; set; }

    public string LabelUrl { get; set; }
}
