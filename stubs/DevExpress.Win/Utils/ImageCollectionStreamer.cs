// Stand-in for DevExpress.Utils.ImageCollectionStreamer (DevExpress isn't served): the serialized images
// of an ImageCollection that designer code reads from its resources; the stand-in keeps none.
namespace DevExpress.Utils
{
    public class ImageCollectionStreamer
    {
    }
}
