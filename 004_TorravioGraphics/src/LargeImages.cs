/*
 * LargeImages fixes the size at 32x32, giving the suffix "_32x32". Its fallback is one lazily
 * created DefaultLargeImages that reads the project resources. That fallback is owned and disposed
 * with this collection.
 */
using System.ComponentModel;
using System.Drawing;

namespace Torravio.Graphics;

public abstract class LargeImages : Images
{
    private Images _DefaultImages;
    //---------------------------------------------------------------------------
    public LargeImages() { }

    public LargeImages(IContainer container) : base(container) { }

    //---------------------------------------------------------------------------
    public override Size MyImageSize => new(32, 32);

    public override Images DefaultImages
    {
        get
        {
            // The default set itself returns null, so the indexer's chain stops there and gives
            // the question icon.
            if (GetType() == typeof(DefaultLargeImages)) return null;
            _DefaultImages ??= new DefaultLargeImages();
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
public class DefaultLargeImages : LargeImages
{
    public DefaultLargeImages() { }

    public override System.Resources.ResourceManager Resources => Properties.Resources.ResourceManager;
}
