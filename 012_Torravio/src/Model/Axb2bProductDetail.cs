/*
 * Product description with image and file attachments, where each Axb2bFileInfo carries an Oid, an
 * Order, a Name and a Url.
 */
namespace Torravio.Model
{
    public class Axb2bProductDetail
    {
        public string Description { get; set; }

        public Axb2bFileInfo[] Images { get; set; }

        public Axb2bFileInfo[] Files { get; set; }
    }

    public class Axb2bFileInfo : Axb2bBase
    {
        public int Order { get; set; }

        public string Name { get; set; }

        public string Url { get; set; }
    }
}
