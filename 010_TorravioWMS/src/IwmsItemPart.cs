/*
 * Component entry: its own id, the part's id and a quantity.
 */
namespace Torravio.WMS
{
    public interface IwmsItemPart
    {
        int Id { get; set; }

        int ItemPartId { get; set; }

        double Quantity { get; set; }
    }
}
