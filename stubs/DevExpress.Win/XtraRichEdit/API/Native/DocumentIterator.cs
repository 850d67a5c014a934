// Stand-in for the document iterator and visitor of DevExpress.XtraRichEdit.API.Native (DevExpress isn't
// served): walks a document's paragraphs as paragraph start, text and paragraph end elements.
using System.Collections.Generic;
using System.Linq;

namespace DevExpress.XtraRichEdit.API.Native
{
    public interface IDocumentVisitor
    {
        void Visit(DocumentBookmarkStart bookmarkStart);
        void Visit(DocumentBookmarkEnd bookmarkEnd);
        void Visit(DocumentCommentStart commentStart);
        void Visit(DocumentCommentEnd commentEnd);
        void Visit(DocumentFieldCodeStart fieldCodeStart);
        void Visit(DocumentFieldCodeEnd fieldCodeEnd);
        void Visit(DocumentFieldResultEnd fieldResultEnd);
        void Visit(DocumentHyperlinkStart hyperlinkStart);
        void Visit(DocumentHyperlinkEnd hyperlinkEnd);
        void Visit(DocumentInlinePicture inlinePicture);
        void Visit(DocumentParagraphEnd paragraphEnd);
        void Visit(DocumentParagraphStart paragraphStart);
        void Visit(DocumentPicture picture);
        void Visit(DocumentRangePermissionStart rangePermissionStart);
        void Visit(DocumentRangePermissionEnd rangePermissionEnd);
        void Visit(DocumentSectionStart sectionStart);
        void Visit(DocumentSectionEnd sectionEnd);
        void Visit(DocumentTableCellBorder tableCellBorder);
        void Visit(DocumentTextBox textBox);
        void Visit(DocumentText text);
        void Visit(DocumentCheckBox checkBox);
        void Visit(DocumentFootnoteReference footnoteReference);
        void Visit(DocumentEndnoteReference endnoteReference);
        void Visit(DocumentFootnoteEmptyReference footnoteEmptyReference);
        void Visit(DocumentEndnoteEmptyReference endnoteEmptyReference);
        void Visit(DocumentFootnoteCustomMark footnoteCustomMark);
        void Visit(DocumentEndnoteCustomMark endnoteCustomMark);
    }

    public abstract class DocumentElementBase
    {
        public abstract void Accept(IDocumentVisitor visitor);
    }

    public abstract class DocumentHyperlink : DocumentElementBase
    {
        public string NavigateUri { get; internal set; } = "";
    }

    public class DocumentBookmarkStart : DocumentElementBase
    {
        public override void Accept(IDocumentVisitor visitor) => visitor.Visit(this);
    }

    public class DocumentBookmarkEnd : DocumentElementBase
    {
        public override void Accept(IDocumentVisitor visitor) => visitor.Visit(this);
    }

    public class DocumentCommentStart : DocumentElementBase
    {
        public override void Accept(IDocumentVisitor visitor) => visitor.Visit(this);
    }

    public class DocumentCommentEnd : DocumentElementBase
    {
        public override void Accept(IDocumentVisitor visitor) => visitor.Visit(this);
    }

    public class DocumentFieldCodeStart : DocumentElementBase
    {
        public override void Accept(IDocumentVisitor visitor) => visitor.Visit(this);
    }

    public class DocumentFieldCodeEnd : DocumentElementBase
    {
        public override void Accept(IDocumentVisitor visitor) => visitor.Visit(this);
    }

    public class DocumentFieldResultEnd : DocumentElementBase
    {
        public override void Accept(IDocumentVisitor visitor) => visitor.Visit(this);
    }

    public class DocumentHyperlinkStart : DocumentHyperlink
    {
        public override void Accept(IDocumentVisitor visitor) => visitor.Visit(this);
    }

    public class DocumentHyperlinkEnd : DocumentElementBase
    {
        public override void Accept(IDocumentVisitor visitor) => visitor.Visit(this);
    }

    public class DocumentInlinePicture : DocumentElementBase
    {
        public string Uri { get; internal set; } = "";
        public System.Drawing.Size ActualSize { get; internal set; }
        public override void Accept(IDocumentVisitor visitor) => visitor.Visit(this);
    }

    public class DocumentParagraphEnd : DocumentElementBase
    {
        public override void Accept(IDocumentVisitor visitor) => visitor.Visit(this);
    }

    public class DocumentParagraphStart : DocumentElementBase
    {
        /// <summary>
        /// Always reports a NumberingListIndex of -1, so no paragraph shows as part of a list,
        /// unlike DevExpress, which reports the paragraph's list.
        /// </summary>
        public ReadOnlyParagraphProperties ParagraphProperties { get; } = new ReadOnlyParagraphProperties();
        public override void Accept(IDocumentVisitor visitor) => visitor.Visit(this);
    }

    public class DocumentPicture : DocumentElementBase
    {
        public string Uri { get; internal set; } = "";
        public System.Drawing.Size ActualSize { get; internal set; }
        public override void Accept(IDocumentVisitor visitor) => visitor.Visit(this);
    }

    public class DocumentRangePermissionStart : DocumentElementBase
    {
        public override void Accept(IDocumentVisitor visitor) => visitor.Visit(this);
    }

    public class DocumentRangePermissionEnd : DocumentElementBase
    {
        public override void Accept(IDocumentVisitor visitor) => visitor.Visit(this);
    }

    public class DocumentSectionStart : DocumentElementBase
    {
        public override void Accept(IDocumentVisitor visitor) => visitor.Visit(this);
    }

    public class DocumentSectionEnd : DocumentElementBase
    {
        public override void Accept(IDocumentVisitor visitor) => visitor.Visit(this);
    }

    public class DocumentTableCellBorder : DocumentElementBase
    {
        public override void Accept(IDocumentVisitor visitor) => visitor.Visit(this);
    }

    public class DocumentTextBox : DocumentElementBase
    {
        public override void Accept(IDocumentVisitor visitor) => visitor.Visit(this);
    }

    public class DocumentText : DocumentElementBase
    {
        internal DocumentText(string text) { Text = text; }
        public string Text { get; }
        /// <summary>
        /// Always the defaults (Calibri, 11, not bold or italic, no underline, empty color), not
        /// the text's own formatting as in DevExpress.
        /// </summary>
        public ReadOnlyTextProperties TextProperties { get; } = new ReadOnlyTextProperties();
        public override void Accept(IDocumentVisitor visitor) => visitor.Visit(this);
    }

    public class DocumentCheckBox : DocumentElementBase
    {
        public override void Accept(IDocumentVisitor visitor) => visitor.Visit(this);
    }

    public class DocumentFootnoteReference : DocumentElementBase
    {
        public override void Accept(IDocumentVisitor visitor) => visitor.Visit(this);
    }

    public class DocumentEndnoteReference : DocumentElementBase
    {
        public override void Accept(IDocumentVisitor visitor) => visitor.Visit(this);
    }

    public class DocumentFootnoteEmptyReference : DocumentElementBase
    {
        public override void Accept(IDocumentVisitor visitor) => visitor.Visit(this);
    }

    public class DocumentEndnoteEmptyReference : DocumentElementBase
    {
        public override void Accept(IDocumentVisitor visitor) => visitor.Visit(this);
    }

    public class DocumentFootnoteCustomMark : DocumentElementBase
    {
        public override void Accept(IDocumentVisitor visitor) => visitor.Visit(this);
    }

    public class DocumentEndnoteCustomMark : DocumentElementBase
    {
        public override void Accept(IDocumentVisitor visitor) => visitor.Visit(this);
    }

    public class ReadOnlyTextProperties
    {
        public bool FontBold { get; internal set; }
        public bool FontItalic { get; internal set; }
        public string FontName { get; internal set; } = "Calibri";
        public float FontSize { get; internal set; } = 11;
        public System.Drawing.Color ForeColor { get; internal set; } = System.Drawing.Color.Empty;
        public UnderlineType UnderlineType { get; internal set; }
    }

    public enum UnderlineType { None, Single, Double, Dotted, Dashed, Thick }

    public class ReadOnlyParagraphProperties
    {
        public int NumberingListIndex { get; internal set; } = -1;
    }

    /// <summary>Goes through a document's elements: each paragraph's start, its text (if any) and its end.</summary>
    public class DocumentIterator
    {
        private readonly List<DocumentElementBase> elements = new List<DocumentElementBase>();
        private int index = -1;

        /// <summary>
        /// visitFieldResults is ignored, and each paragraph yields only a start, its text as one
        /// element when not empty, and an end; DevExpress also yields section, picture, hyperlink,
        /// field and other elements and splits text by its formatting.
        /// </summary>
        public DocumentIterator(SubDocument document, bool visitFieldResults)
        {
            foreach (var line in document.Text.Split('\n'))
            {
                elements.Add(new DocumentParagraphStart());
                if (line.Length > 0) elements.Add(new DocumentText(line));
                elements.Add(new DocumentParagraphEnd());
            }
        }

        public DocumentElementBase Current => index >= 0 && index < elements.Count ? elements[index] : null;

        public bool MoveNext() => ++index < elements.Count;
    }
}
