/*
 * Document entity contract: a numeric document number and a document type.
 */
namespace Torravio.WMS;

public interface IwmsDocument : IwmsBaseClass
{
    public long DocumentNumber { get; set; }
    public WmsDocumentTypeEnum DocumentType { get; set; }

}
