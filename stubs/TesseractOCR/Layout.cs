// Stand-in for TesseractOCR's page layout: blocks, paragraphs and text lines as the tesseract
// program reports them (TSV levels 2, 3 and 4), with their boxes and confidences.
using System.Collections.Generic;

namespace TesseractOCR
{
    /// <summary>
    /// A box in image pixels; X1/Y1 is the top left corner.
    /// </summary>
    public struct Rect
    {
        public Rect(int x1, int y1, int width, int height)
        {
            X1 = x1;
            Y1 = y1;
            Width = width;
            Height = height;
        }

        public int X1 { get; }
        public int Y1 { get; }
        public int Width { get; }
        public int Height { get; }
        public int X2 => X1 + Width;
        public int Y2 => Y1 + Height;
    }
}

namespace TesseractOCR.Layout
{
    public sealed class Block
    {
        public Rect? BoundingBox { get; internal set; }
        public List<Paragraph> Paragraphs { get; } = new List<Paragraph>();
    }

    public sealed class Paragraph
    {
        public Rect? BoundingBox { get; internal set; }
        public List<TextLine> TextLines { get; } = new List<TextLine>();
    }

    public sealed class TextLine
    {
        internal readonly List<string> Words = new List<string>();
        internal readonly List<float> WordConfidences = new List<float>();

        public Rect? BoundingBox { get; internal set; }

        public string Text => string.Join(" ", Words);

        /// <summary>
        /// Mean confidence of the line's words, 0 to 100.
        /// </summary>
        public float Confidence
        {
            get
            {
                if (WordConfidences.Count == 0)
                    return 0f;
                float sum = 0f;
                foreach (float confidence in WordConfidences)
                    sum += confidence;
                return sum / WordConfidences.Count;
            }
        }
    }
}
