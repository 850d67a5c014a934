/*
 * Item that is a numbered part of a parent product.
 */
namespace Torravio.WMS
{
    public interface IwmsProductPart : IwmsItem
    {
        public int ParentId { get; set; }

        public IwmsProduct Parent { get; }

        public int Number { get; set; }

    }
}
