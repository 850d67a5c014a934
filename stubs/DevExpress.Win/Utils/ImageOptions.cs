// Stand-in for DevExpress.Utils image options and tool tips (DevExpress isn't served): they keep the image,
// SVG image and tip the code sets; SVG images are not drawn.
using System.Drawing;
using DevExpress.Utils.Svg;

namespace DevExpress.Utils
{
    public class ImageOptions
    {
        public int ImageToTextDistance { get; set; }

        public DxImageUri ImageUri { get; set; } = new DxImageUri();

        /// <summary>Where the image sits in its owner.</summary>
        public ContentAlignment Alignment { get; set; }

        public DefaultBoolean AllowGlyphSkinning { get; set; }

        public Image Image { get; set; }
        public SvgImage SvgImage { get; set; }
        public Size SvgImageSize { get; set; }
        public int ImageIndex { get; set; } = -1;
        public object Images { get; set; }
        public DevExpress.XtraEditors.ImageLocation Location { get; set; }
        public XtraEditors.ImageAlignToText ImageToTextAlignment { get; set; }
    }

    public enum ToolTipAnchor { Default, Object, Cursor }

    public enum ToolTipIconType { None, Application, Asterisk, Error, Exclamation, Hand, Information, Question, Warning, WindLogo }

    public class KeyShortcut
    {
        public static readonly KeyShortcut Empty = new KeyShortcut(System.Windows.Forms.Keys.None);

        public KeyShortcut(System.Windows.Forms.Keys key) => Key = key;

        public System.Windows.Forms.Keys Key { get; }
    }

    public class SuperToolTip
    {
        public DefaultBoolean AllowHtmlText { get; set; }

        public ToolTipItemCollection Items { get; } = new ToolTipItemCollection();
    }

    /// <summary>The lines of a super tip: texts, titles among them.</summary>
    public class ToolTipItemCollection : System.Collections.Generic.List<object>
    {
        public void AddTitle(string title) => Add(title);
    }

    public class SerializableAppearanceObject : AppearanceObject
    {
    }
}

namespace DevExpress.Utils
{
    /// <summary>The name of a built-in image; the stand-in keeps it and shows no image for it.</summary>
    public class DxImageUri
    {
        public DxImageUri() { }

        public DxImageUri(string uri) => Uri = uri;

        public string Uri { get; set; }

        public static implicit operator DxImageUri(string uri) => new DxImageUri(uri);

        public static explicit operator string(DxImageUri uri) => uri?.Uri;
    }

    public enum GroupStyle { Default, Title, Card, Inherited, Light }

    /// <summary>Something that gives editors a common style (a LayoutControl).</summary>
    public interface IStyleController
    {
    }
}

namespace DevExpress.XtraEditors
{
    public enum ImageAlignToText { None, LeftTop, LeftCenter, LeftBottom, RightTop, RightCenter, RightBottom, TopLeft, TopCenter, TopRight, BottomLeft, BottomCenter, BottomRight }
}
