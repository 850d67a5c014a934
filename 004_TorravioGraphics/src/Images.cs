/*
 * Images lazily fills a DevExpress ImageCollection from resources. The string indexer capitalizes
 * the name and returns an image already in the collection. Otherwise it loads the name plus a size
 * suffix from the subclass's ResourceManager. If that fails, it asks the DefaultImages set (passed
 * through AdjustDefaultImage) and caches what it finds. Subclasses supply the size, the resources
 * and the default set. The class also offers grayscale conversion and round color swatches, which
 * are cached in a static dictionary.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using DevExpress.Utils;
using Torravio.Graphics.Properties;

namespace Torravio.Graphics;

public abstract class Images : ImageCollection
{
    public Images() => Init();

    public Images(IContainer container) : base(container) => Init();

    /// <summary>
    /// Runs from both constructors so the collection's ImageSize always equals the subclass's
    /// MyImageSize.
    /// </summary>
    private void Init() => ImageSize = MyImageSize;

    /// <summary>
    /// Shared by every instance and subclass and keyed by ARGB value; GetColorImage creates it on
    /// first use.
    /// </summary>
    private static Dictionary<int, Image> ColorImages;

    public abstract Size MyImageSize { get; }
    //---------------------------------------------------------------------------
    public Image this[string name]
    {
        get
        {
            if (name is null) return null;

            // Upper-cases only the first letter, so "open" becomes "Open"; a one-letter name is
            // left unchanged.
            if (name?.Length > 1)
            {
                name = name.Substring(0, 1).ToUpper() + name.Substring(1);
            }

            if (Images.Keys.Contains(name))
            {
                return Images[name];
            }

            Resources.IgnoreCase = true;
            // Resource names carry a size suffix, so "Open" in a 16x16 set looks up "Open_16x16".
            // A missing or non-image resource gives null.
            Image img = Resources.GetObject(name + ResourcesExtension) as Image;
            if (img is null)
            {
                // A null DefaultImages ends the fallback chain, and the question icon is returned
                // without being added to the collection.
                if (DefaultImages is null)
                {
                    return Properties.Resources.Question_16x16;
                }
                // Uses the default set's own indexer, which can fall back further, then lets
                // subclasses adjust the result.
                img = AdjustDefaultImage(DefaultImages[name]);
            }

            // Caching under the capitalized name makes later calls take the Keys check path.
            if (img is not null)
            {
                Images.Add(img, name);
            }
            return img;
        }
    }
    //---------------------------------------------------------------------------
    public virtual Image AdjustDefaultImage(Image image) => image;
    //---------------------------------------------------------------------------
    public abstract Images DefaultImages { get; }

    public static Image ConvertToGrayscale(Bitmap source)
    {
        Bitmap resultImage = new(source.Width, source.Height);

        for (int i = 0; i < resultImage.Height; ++i)
        {
            for (int j = 0; j < resultImage.Width; ++j)
            {
                Color originalColor = source.GetPixel(j, i);
                // The weights sum to 1, so the shade stays within 0..255. For example, R=200,
                // G=100, B=50 gives 60+59+5.5=124.5, truncated to 124. Alpha is kept.
                var grayShade = (int)(originalColor.R * 0.3 + originalColor.G * 0.59 + originalColor.B * 0.11);
                resultImage.SetPixel(j, i, Color.FromArgb(originalColor.A, grayShade, grayShade, grayShade));
            }
        }
        return resultImage;
    }
    //---------------------------------------------------------------------------
    public static Image ConvertToGrayscale(Image sourceimage)
    {
        // Copies into a Bitmap so GetPixel works for any Image; otherwise it matches the Bitmap
        // overload.
        Bitmap source = new(sourceimage);
        Bitmap resultImage = new(source.Width, source.Height);

        for (int i = 0; i < resultImage.Height; ++i)
        {
            for (int j = 0; j < resultImage.Width; ++j)
            {
                Color originalColor = source.GetPixel(j, i);
                var grayShade = (int)(originalColor.R * 0.3 + originalColor.G * 0.59 + originalColor.B * 0.11);
                resultImage.SetPixel(j, i, Color.FromArgb(originalColor.A, grayShade, grayShade, grayShade));
            }
        }
        return resultImage;
    }
    //---------------------------------------------------------------------------
    protected string ResourcesExtension => $"_{MyImageSize.Width}x{MyImageSize.Height}";
    //---------------------------------------------------------------------------
    public abstract ResourceManager Resources { get; }
    //---------------------------------------------------------------------------
    public Image GetImageByName(string name) => this[name];

    public Image GetColorImage(Color color, int alpha = 255)
    {
        ColorImages ??= [];
        // The alpha argument replaces the color's own alpha, so the same color at different alphas
        // gets separate cache entries.
        color = Color.FromArgb(alpha, color);
        int ci = color.ToArgb();
        // A cached swatch of another size is not reused; it is redrawn below and overwrites the
        // shared entry.
        if (ColorImages.TryGetValue(ci, out Image value) && value.Size == MyImageSize) return value;

        int h = MyImageSize.Height;
        int w = MyImageSize.Width;
        Bitmap bmp = new(w, h);
        using (System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(bmp))
        {
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            // The ellipse box is 2 pixels smaller than the image (14x14 in a 16x16 image), leaving
            // a margin on the right and bottom.
            g.FillEllipse(new SolidBrush(color), new RectangleF(0, 0, w - 2, h - 2));
        }
        ColorImages[ci] = bmp;
        return bmp;
    }
}
