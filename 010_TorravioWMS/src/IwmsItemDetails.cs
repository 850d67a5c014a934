/*
 * Pairs an item with a separate description text.
 */
namespace Torravio.WMS;

public interface IwmsItemDetails
{
    IwmsItem Item { get; set; }
    string Description { get; set; }
}
