using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Torravio.Framework.Application;
using DevExpress.Utils;
using DevExpress.Xpo;
using DevExpress.XtraRichEdit;
using DevExpress.XtraRichEdit.API.Native;
using DevExpress.XtraRichEdit.Model;
using DevExpress.Utils.Svg;
using DevExpress.XtraRichEdit.Internal;
using SkiaSharp;
using DocumentFormat = DevExpress.XtraRichEdit.DocumentFormat;
using AppearanceObject = DevExpress.Utils.AppearanceObject;

namespace Torravio.Framework;

/// <summary>
/// Extension helpers for appearance, text format conversion, image decoding and rectangle
/// placement.
/// </summary>
public static class AXExtensions {


    /// <summary>
    /// vrací obrázek v odstínu šedi k dané instanci objektu <see cref="System.Drawing.Image"/>.
    /// </summary>
    /// <param name="image"></param>
    /// <returns></returns>
    public static Image ConvertToGrayScale(this Image image) {
        return Torravio.Graphics.Images.ConvertToGrayscale(image);
    }

    public static void CopyFrom(this AppearanceObject x, AppearanceObject appearance) {
        // The new font is computed from the current font before Combine, because Combine may
        // replace x.Font; it is then applied again with the size delta.
        Font newFont =
            new Font(x.Font.FontFamily, x.Font.Size + appearance.FontSizeDelta, appearance.FontStyleDelta);
        x.Combine(appearance);
        x.Font = newFont;
    }


    /// <summary>
    /// převede prostý text do RTF textu
    /// </summary>
    /// <param name="arr"></param>
    /// <returns></returns>
    public static string ConvertString2RTFString(this string arr) {
        // The document model is disposed by hand at the end, so an exception during conversion
        // leaves it undisposed.
        DocumentModel docModel = new DocumentModel(DocumentFormatsDependencies.Empty);
        StringEditValueToDocumentModelConverter converter =
            new StringEditValueToDocumentModelConverter(DocumentFormat.PlainText, Encoding.Default);

        // Vytvoříme konvertor, který umí převést data z instance "DocumentModel" na text v RTF formátu.
        DocumentModelToStringConverter stringConverter =
            new DocumentModelToStringConverter(DocumentFormat.Rtf, Encoding.Default);

        // Přímo konvertujeme.
        converter.ConvertToDocumentModel(docModel, arr);

        // Obdržíme string s RTF formátem.
        string s = stringConverter.ConvertToEditValue(docModel) as string;

        docModel.Dispose();

        return s;
    }


    /// <summary>
    /// The encoding parameter is not used; output always uses Calibri 10 as the default font.
    /// </summary>
    public static string ConvertString2HTMLString(this string arr, Encoding? encoding = null) {
        using (RichEditDocumentServer server = new RichEditDocumentServer()) {
            server.Text = arr;
            server.Document.DefaultCharacterProperties.FontName = "Calibri";
            server.Document.DefaultCharacterProperties.FontSize = 10;
            return server.HtmlText;
        }
    }

    public static string AddTextToHTMLText(this string arr, String text) {
        using (RichEditDocumentServer server = new RichEditDocumentServer()) {
            // The new HTML is appended after the existing content, and the whole document is
            // produced as HTML again.
            server.HtmlText = arr;
            Document document = server.Document;
            document.AppendHtmlText(text);
            return server.HtmlText;
        }
    }

    public static string ConvertRTF2HTMLString(this string arr) {
        DocumentModel docModel = new DocumentModel(DocumentFormatsDependencies.Empty);
        StringEditValueToDocumentModelConverter converter =
            new StringEditValueToDocumentModelConverter(DocumentFormat.Rtf, Encoding.Default);

        // Vytvoříme konvertor, který umí převést data z instance "DocumentModel" na text v HTML formátu.
        DocumentModelToStringConverter stringConverter =
            new DocumentModelToStringConverter(DocumentFormat.Html, Encoding.Default);

        // Přímo konvertujeme.
        converter.ConvertToDocumentModel(docModel, arr);

        // Obdržíme string s HTML formátem.
        string s = stringConverter.ConvertToEditValue(docModel) as string;

        docModel.Dispose();
        return s;
    }

    /// <summary>
    /// Passing HTML through the document model returns it in the rich edit HTML form.
    /// </summary>
    public static string ConvertHTML2HTMLString(this string arr) {
        DocumentModel docModel = new DocumentModel(DocumentFormatsDependencies.Empty);
        StringEditValueToDocumentModelConverter converter =
            new StringEditValueToDocumentModelConverter(DocumentFormat.Html, Encoding.Default);

        // Vytvoříme konvertor, který umí převést data z instance "DocumentModel" na text v HTML formátu.
        DocumentModelToStringConverter stringConverter =
            new DocumentModelToStringConverter(DocumentFormat.Html, Encoding.Default);

        // Přímo konvertujeme.
        converter.ConvertToDocumentModel(docModel, arr);

        // Obdržíme string s HTML formátem.
        string s = stringConverter.ConvertToEditValue(docModel) as string;

        docModel.Dispose();
        return s;
    }


    /// <summary>
    /// Nastaví z RTF textu jen plain text a odstraní všechny fonty a RTF atributy
    /// </summary>
    /// <param name="arr"></param>
    /// <returns></returns>
    public static string ConvertRTFString2PlainString(this string arr) {
        // Null input gives null; HTMLString2PlainString below gives an empty string instead.
        if (arr == null)
            return null;

        DocumentModel docModel = new DocumentModel(DocumentFormatsDependencies.Empty);
        StringEditValueToDocumentModelConverter converter =
            new StringEditValueToDocumentModelConverter(DocumentFormat.Rtf, Encoding.Default);

        // Vytvoříme konvertor, který umí převést data z instance "DocumentModel" na prostý text.
        DocumentModelToStringConverter stringConverter =
            new DocumentModelToStringConverter(DocumentFormat.PlainText, Encoding.Default);

        // Přímo konvertujeme.
        converter.ConvertToDocumentModel(docModel, arr);

        // Obdržíme prostý text.
        string s = stringConverter.ConvertToEditValue(docModel) as string;

        docModel.Dispose();
        return s;
    }


    public static string ConvertHTMLString2PlainString(this string arr) {
        if (string.IsNullOrWhiteSpace(arr)) {
            return "";
        }

        using (RichEditDocumentServer server = new RichEditDocumentServer()) {
            // Objects, styles, links and fields are turned off so that only the plain text of the
            // HTML is loaded.
            server.Options.DocumentCapabilities.FloatingObjects = DocumentCapability.Disabled;
            server.Options.DocumentCapabilities.InlinePictures = DocumentCapability.Disabled;
            server.Options.DocumentCapabilities.ParagraphStyle = DocumentCapability.Disabled;
            server.Options.DocumentCapabilities.ParagraphTabs = DocumentCapability.Disabled;
            server.Options.DocumentCapabilities.TableStyle = DocumentCapability.Disabled;
            server.Options.DocumentCapabilities.TabSymbol = DocumentCapability.Disabled;
            server.Options.DocumentCapabilities.Hyperlinks = DocumentCapability.Disabled;
            server.Options.DocumentCapabilities.Bookmarks = DocumentCapability.Disabled;
            server.Options.DocumentCapabilities.CharacterStyle = DocumentCapability.Disabled;
            server.Options.DocumentCapabilities.Comments = DocumentCapability.Disabled;
            server.Options.DocumentCapabilities.Fields = DocumentCapability.Disabled;
            server.Options.DocumentCapabilities.HeadersFooters = DocumentCapability.Disabled;

            server.HtmlText = arr;
            // Only one pass of replacement, so three spaces become two, not one.
            return server.Text.Trim().Replace("  ", " ");
        }
    }


    public static string ConvertHTMLEncoding(this string arr, Encoding fromencoding, Encoding toencoding) {
        DocumentModel docModel = new DocumentModel(DocumentFormatsDependencies.Empty);
        StringEditValueToDocumentModelConverter converter =
            new StringEditValueToDocumentModelConverter(DocumentFormat.Html, fromencoding);

        // Vytvoříme konvertor, který umí převést data z instance "DocumentModel" na text v HTML formátu.
        DocumentModelToStringConverter stringConverter = new DocumentModelToStringConverter(
            DocumentFormat
                .Html, toencoding);

        // Přímo konvertujeme.
        converter.ConvertToDocumentModel(docModel, arr);

        // Obdržíme string s HTML formátem.
        string s = stringConverter.ConvertToEditValue(docModel) as string;

        docModel.Dispose();
        return s;
    }



    /// <summary>
    /// vrací rozměr textu pomocí aktuálního fontu.
    /// </summary>
    /// <param name="str">string, jehož rozměr vrací</param>
    /// <param name="g">grafický prostor, kde se bude vypisovat</param>
    /// <returns>rozsah
    /// SizeF
    ///</returns>
    public static SizeF CalculateSize(this string str, System.Drawing.Graphics g) {
        // Measures with the application default font, not the font of the control.
        return g.MeasureString(str, Supervisor.DefaultFont);
    }

    /// <summary>
    /// vrací informaci o tom, zda je property serializovatelná a zda je v daném módu viditelná
    /// </summary>
    /// <param name="info">informace o property</param>
    /// <param name="inMode">režim</param>
    /// <returns>
    /// <c>true</c> pokud je informace serializovatelná, jinak <c>false</c>
    ///</returns>
    public static bool IsSerializable(this PropertyInfo info, SupervisorCore.UserTypeEnum inMode = SupervisorCore.UserTypeEnum.Field) {
        object[] attrs = info.GetCustomAttributes(typeof(AXSerializableAttribute), false);
        if (attrs.Length == 0) return false;
        // The property counts as visible when its declared user type is not above the given mode
        // in enum order.
        return (int)(attrs[0] as AXSerializableAttribute).PropertyType <= (int)inMode;
    }




    public static Color ToColor(this int? i) {
        // A null value gives Color.Empty instead of black.
        return i.HasValue ? Color.FromArgb(i.Value) : Color.Empty;
    }


    /// <summary>
    /// vrací URI obrázku přiřazeného k hodnotě enumu.
    /// </summary>
    /// <param name="md"><see cref="AXMetadata"/></param>
    /// <param name="value"><see cref="Enum"/></param>
    /// <returns><see cref="string"/></returns>
    public static string EnumToImage(this AXMetadata md, Enum value) {
        AXEnumImagesDescriptionAttribute? attribute = value.GetType().GetCustomAttribute<AXEnumImagesDescriptionAttribute>();
        return attribute?[value].ToSvgUri();
    }

    /// <summary>
    /// vrací obrázek z metadat
    /// </summary>
    /// <param name="md">metadata</param>
    /// <param name="propertyName">člen jehož metadata chceme</param>
    /// <param name="data">instance objektu, která obsahuje concrét metadata pro daný objekt</param>
    /// <returns></returns>
    public static Image GetImage(this AXMetadata md, string propertyName = null, IAXDataDescription? data = null) {
        // A dotted path is resolved one member at a time through recursion; when no image is found
        // there, the image name of this metadata is used.
        if (propertyName != null && propertyName.Contains('.')) {
            AXMetadata emd = md.GetMemberMetadata(propertyName, data, out string emdPropertyName);
            Image? im = emd?.GetImage(emdPropertyName, data); //recursion
            if (im != null)
                return im;
        }

        string imageName = md.GetImageName(propertyName, data);
        return imageName == null ? null : Supervisor.GetSmallImage(imageName);
    }


    /// <summary>
    /// nastaví vzhled
    /// </summary>
    /// <param name="md">metadata</param>
    /// <param name="appearance">vzhled</param>
    /// <param name="propertyName">member, kde je definován vzhled</param>
    /// <param name="data">záznam objektu</param>
    /// <returns></returns>
    public static void SetAppearance(this AXMetadata md, AppearanceObject appearance, string propertyName = null, object data = null) {
        if (!string.IsNullOrWhiteSpace(propertyName)) {
            AXMetadata emd = md.GetMemberMetadata(propertyName);
            emd?.SetAppearance(appearance);
        }
    }

    /// <summary>
    /// vrací barvu zobrazování
    /// </summary>
    /// <param name="md"></param>
    /// <param name="data"></param>
    /// <returns></returns>
    public static Color? GetColor(this AXMetadata md, IAXDataDescription? data = null) {
        return default;
    }


    public static Rectangle PlaceIntoRectangle(this Image image, Rectangle intoRectangle) {
        return PlaceIntoRectangle(image.Size, intoRectangle);
    }

    public static Rectangle PlaceIntoRectangle(this SvgImage image, Rectangle intoRectangle) {
        return PlaceIntoRectangle(new Size(Convert.ToInt32(image.Width), Convert.ToInt32(image.Height)),
            intoRectangle);
    }

    public static Rectangle PlaceIntoRectangle(this Size size, Rectangle intoRectangle) {
        // The size is clipped to the target and centered; e.g. 16x16 in a 20x30 rectangle at (0,0)
        // gives (2,7,16,16).
        int newWidth = Math.Min(intoRectangle.Width, size.Width);
        int newHeight = Math.Min(intoRectangle.Height, size.Height);

        int yOffset = Convert.ToInt32(intoRectangle.Y +
                                      Convert.ToInt16(AXMath.Round((intoRectangle.Height - newHeight) / 2d, 0)));

        return new Rectangle(
            Convert.ToInt32(intoRectangle.X +
                            Convert.ToInt16(AXMath.Round((intoRectangle.Width - newWidth) / 2d, 0))), yOffset, newWidth,
            newHeight);
    }


    public static Rectangle PlaceIntoRectangleLeft(this Size size, Rectangle intoRectangle) {
        int newWidth = Math.Min(intoRectangle.Width, size.Width);
        int newHeight = Math.Min(intoRectangle.Height, size.Height);

        int yOffset = Convert.ToInt32(intoRectangle.Y +
                                      Convert.ToInt16(AXMath.Round((intoRectangle.Height - newHeight) / 2d, 0)));

        return new Rectangle(Convert.ToInt32(intoRectangle.X), yOffset, newWidth, newHeight);
    }

    public static Rectangle PlaceIntoRectangle(this Size size, Rectangle intoRectangle, HorzAlignment alignment) {
        int newWidth = Math.Min(intoRectangle.Width, size.Width);
        int newHeight = Math.Min(intoRectangle.Height, size.Height);

        int yOffset = Convert.ToInt32(intoRectangle.Y +
                                      Convert.ToInt16(AXMath.Round((intoRectangle.Height - newHeight) / 2d, 0)));

        int x = Convert.ToInt32(intoRectangle.X);
        switch (alignment) {
            case HorzAlignment.Center:
                // The center is taken from the middle of the width, measured from X.
                x = intoRectangle.X + Convert.ToInt32((intoRectangle.Width - Convert.ToInt32(size.Width)) / 2);
                break;
            case HorzAlignment.Far:
                x = intoRectangle.Right - Convert.ToInt32(size.Width);
                break;
        }

        return new Rectangle(x, yOffset, newWidth, newHeight);
    }

    public static Rectangle PlaceIntoRectangle(this Rectangle client, Rectangle intoRectangle) {
        int newWidth = Math.Min(intoRectangle.Width, client.Width);
        int newHeight = Math.Min(intoRectangle.Height, client.Height);

        // The client is moved to stay inside the target: offsets before the target's top or left go
        // to that edge, and overflow is pushed back so the right and bottom edges fit.
        int yOffset = client.Top;
        if (yOffset < intoRectangle.Top)
            yOffset = intoRectangle.Top;

        if (yOffset > intoRectangle.Bottom - newHeight - 0)
            yOffset = intoRectangle.Bottom - newHeight - 0;

        int xOffset = client.Left;
        if (xOffset < intoRectangle.Left)
            xOffset = intoRectangle.Left;

        if (xOffset > intoRectangle.Right - newWidth - 0)
            xOffset = intoRectangle.Right - newWidth - 0;

        return new Rectangle(xOffset, yOffset, newWidth, newHeight);
    }


    public static Rectangle CutByRectangle(this Rectangle client, Rectangle intoRectangle) {
        int top = Math.Max(client.Top, intoRectangle.Top);
        int left = Math.Max(client.Left, intoRectangle.Left);
        // When the rectangles do not overlap, the width or height comes out negative.
        int height = Math.Min(client.Bottom, intoRectangle.Bottom) - top;
        int width = Math.Min(client.Right, intoRectangle.Right) - left;
        return new Rectangle(left, top, width, height);
    }

    public static Image ToImage(this byte[] bytes) {
        if (bytes == null || bytes.Length == 0) return null;
        // SkiaSharp decodes any format it supports, not only WebP; undecodable bytes throw.
        using var bmp = SkiaSharp.SKBitmap.Decode(bytes);
        if (bmp == null)
            throw new Exception("Nepodařilo se dekódovat WebP.");

        using var image = SKImage.FromBitmap(bmp);
        using var data = image.Encode(SKEncodedImageFormat.Png, 100); // lossless
        using var stream = new MemoryStream(data.ToArray());

        // The image is copied into a new Bitmap because an Image from a stream needs that stream
        // open, and the stream is disposed here.
        using var original = Image.FromStream(stream);
        return new Bitmap(original); // bezpečná kopie mimo dispose stream
    }


    public static Image GetThumbnail(this AXImage i) {
        if (i == null) return null;
        byte[] bts = i.ThumbnailData;
        if (bts == null) return null;
        return bts.ToImage();
    }


    public static Image GetImage(this AXImage i) {
        if (i == null) return null;
        byte[] bts = i.GetImageData();
        // Empty image data gives null instead of an exception.
        if (bts == null || bts.Length <= 0) return null;
        return bts.ToImage();
    }
}
