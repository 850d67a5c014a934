// Stand-in for DevExpress.XtraLayout.Utils (DevExpress isn't served): padding, visibility and mode values
// of layout items.
namespace DevExpress.XtraLayout.Utils
{
    public struct Padding
    {
        public Padding(int all) : this(all, all, all, all) { }

        public Padding(int left, int right, int top, int bottom)
        {
            Left = left; Right = right; Top = top; Bottom = bottom;
        }

        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
        public int All { get => Left; set { Left = Right = Top = Bottom = value; } }
        public int Width => Left + Right;
        public int Height => Top + Bottom;

        public static readonly Padding Empty = new Padding(0);
    }

    public enum LayoutVisibility { Always, Never, OnlyInCustomization, OnlyInRuntime }

    public enum LayoutMode { Regular, Flow, Table }

    public enum LayoutType { Horizontal, Vertical }

    public enum InsertType { Left, Right, Top, Bottom }
}
