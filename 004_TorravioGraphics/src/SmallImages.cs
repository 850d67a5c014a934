/*
 * SmallImages fixes the size at 16x16, giving the suffix "_16x16". Its fallback is a
 * DefaultSmallImages that reads the project resources. That fallback is disposed with this
 * collection.
 */
using System.ComponentModel;
using System.Drawing;

namespace Torravio.Graphics;
public abstract class SmallImages : Images
{
    private Images _DefaultImages;
    //---------------------------------------------------------------------------
    public SmallImages() { }

    public SmallImages(IContainer container) : base(container) { }

    //---------------------------------------------------------------------------
    public override Size MyImageSize => new(16, 16);

    public override Images DefaultImages
    {
        get
        {
            // For the default small set the fallback is a DefaultLargeImages. A missing 16x16
            // resource is therefore looked up as "_32x32" before the question icon is used.
            if (GetType() == typeof(DefaultSmallImages))
            {
                _DefaultImages = new DefaultLargeImages();
            }

            _DefaultImages ??= new DefaultSmallImages();
            return _DefaultImages;
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            _DefaultImages?.Dispose();
            _DefaultImages = null;
        }
        base.Dispose(disposing);
    }
}
//---------------------------------------------------------------------------
public class DefaultSmallImages : SmallImages
{
    public DefaultSmallImages() { }

    public override System.Resources.ResourceManager Resources => Properties.Resources.ResourceManager;
}
