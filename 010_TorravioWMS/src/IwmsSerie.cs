/*
 * Item with a text number under an optional parent product.
 */
namespace Torravio.WMS
{
    public interface IwmsSerie : IwmsItem
    {
        public int? ParentId { get; set; }

        public IwmsProduct Parent { get; }

        public string Number { get; set; }
    }
}
