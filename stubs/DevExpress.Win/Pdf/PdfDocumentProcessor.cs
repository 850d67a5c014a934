// Stand-in for DevExpress.Pdf.PdfDocumentProcessor (DevExpress isn't served): loads, appends and saves
// PDF files through PdfPig (reading pages and text, merging documents). Form fields, attachments and
// drawing the code adds are kept but not written; encryption, signing and printing are refused, since
// no served package does them here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DevExpress.Pdf
{
    /// <summary>
    /// Keeps the loaded file as a byte array that every call goes through: each load replaces it,
    /// rebuilds Document's page list from it and resets DocumentFacade, appending merges the new
    /// file after it, and saving writes those bytes as they are.
    /// </summary>
    public class PdfDocumentProcessor : IDisposable
    {
        private byte[] bytes;

        public PdfDocument Document { get; private set; }

        public PdfDocumentFacade DocumentFacade { get; private set; } = new PdfDocumentFacade();

        public List<PdfAcroFormField> AddedFormFields { get; } = new List<PdfAcroFormField>();

        public void LoadDocument(string path) => LoadDocument(File.ReadAllBytes(path));

        /// <summary>
        /// The flag is ignored in this stub; the whole file is always read into memory first.
        /// </summary>
        public void LoadDocument(string path, bool detachStreamAfterLoadComplete) => LoadDocument(path);

        public void LoadDocument(Stream stream)
        {
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            LoadDocument(ms.ToArray());
        }

        public void LoadDocument(Stream stream, bool detachStreamAfterLoadComplete) => LoadDocument(stream);

        private void LoadDocument(byte[] data)
        {
            bytes = data;
            Document = PdfDocument.Read(data);
            DocumentFacade = new PdfDocumentFacade();
        }

        public void CreateEmptyDocument()
        {
            var b = new UglyToad.PdfPig.Writer.PdfDocumentBuilder();
            b.AddPage(UglyToad.PdfPig.Content.PageSize.A4);
            LoadDocument(b.Build());
        }

        /// <summary>Appends the pages of another PDF (merged by PdfPig).</summary>
        public void AppendDocument(Stream stream)
        {
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            if (bytes == null) { LoadDocument(ms.ToArray()); return; }
            LoadDocument(UglyToad.PdfPig.Writer.PdfMerger.Merge(new[] { bytes, ms.ToArray() }, null, UglyToad.PdfPig.Writer.PdfAStandard.None, null));
        }

        public void AppendDocument(string path)
        {
            using (var f = File.OpenRead(path)) AppendDocument(f);
        }

        /// <summary>The text of all pages, page after page.</summary>
        public string Text
        {
            get
            {
                if (bytes == null) return "";
                using (var doc = UglyToad.PdfPig.PdfDocument.Open(bytes))
                    return string.Join(Environment.NewLine, doc.GetPages().Select(p => p.Text));
            }
        }

        /// <summary>
        /// DevExpress adds these fields to the document; this stub only keeps them in
        /// AddedFormFields, so they are neither in Text nor in the saved file.
        /// </summary>
        public void AddFormFields(params PdfAcroFormField[] fields) => AddedFormFields.AddRange(fields);

        public void AddFormFields(IEnumerable<PdfAcroFormField> fields) => AddedFormFields.AddRange(fields);

        public bool RemoveFormField(string name) => AddedFormFields.RemoveAll(f => f.Name == name) > 0;

        /// <summary>
        /// The attachment stays in this list and is not embedded in the saved file, unlike
        /// DevExpress.
        /// </summary>
        public void AttachFile(PdfFileAttachment attachment) => Attachments.Add(attachment);

        public List<PdfFileAttachment> Attachments { get; } = new List<PdfFileAttachment>();

        public PdfGraphics CreateGraphics() => new PdfGraphics();

        /// <summary>Rendering a page to a bitmap needs a renderer the stand-in doesn't have.</summary>
        public Drawing.DXBitmap CreateDXBitmap(int pageIndex, int largestEdgeLength) => throw new NotSupportedException("The PDF stand-in cannot render pages.");

        public void SaveDocument(string path) => SaveDocument(path, null);

        public void SaveDocument(string path, PdfSaveOptions options)
        {
            using (var f = File.Create(path)) SaveDocument(f, options);
        }

        public void SaveDocument(Stream stream) => SaveDocument(stream, null);

        public void SaveDocument(Stream stream, PdfSaveOptions options)
        {
            if (options?.EncryptionOptions != null)
                throw new NotSupportedException("The PDF stand-in cannot encrypt documents.");
            if (options?.Signature != null)
                throw new NotSupportedException("The PDF stand-in cannot sign documents.");
            if (bytes == null) CreateEmptyDocument();
            // Writes only the bytes last loaded or merged, so added fields, attachments and
            // graphics are lost, where DevExpress saves them with the document.
            stream.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// DevExpress prints the document; this stub always throws.
        /// </summary>
        public void Print(PdfPrinterSettings settings) => throw new NotSupportedException("The PDF stand-in cannot print (no renderer).");

        public void CloseDocument()
        {
            bytes = null;
            Document = null;
        }

        public void Dispose() => CloseDocument();
    }

    public class PdfDocument
    {
        public List<PdfPage> Pages { get; } = new List<PdfPage>();

        internal static PdfDocument Read(byte[] data)
        {
            var d = new PdfDocument();
            using (var doc = UglyToad.PdfPig.PdfDocument.Open(data))
                foreach (var p in doc.GetPages())
                    d.Pages.Add(new PdfPage(new PdfRectangle(0, 0, p.Width, p.Height), p.Rotation.Value));
            return d;
        }
    }

    public class PdfPage
    {
        internal PdfPage(PdfRectangle mediaBox, int rotate)
        {
            MediaBox = mediaBox;
            CropBox = mediaBox;
            Rotate = rotate;
        }

        public PdfRectangle MediaBox { get; }
        public PdfRectangle CropBox { get; }
        public int Rotate { get; }
    }

    public class PdfRectangle
    {
        public PdfRectangle(double left, double bottom, double right, double top)
        {
            Left = left; Bottom = bottom; Right = right; Top = top;
        }

        public double Left { get; }
        public double Bottom { get; }
        public double Right { get; }
        public double Top { get; }
        public double Width => Right - Left;
        public double Height => Top - Bottom;
    }

    public class PdfRGBColor
    {
        public PdfRGBColor(double r, double g, double b) { R = r; G = g; B = b; }
        public double R { get; }
        public double G { get; }
        public double B { get; }
    }

    public class PdfSaveOptions
    {
        public PdfEncryptionOptions EncryptionOptions { get; set; }
        public PdfSignature Signature { get; set; }
    }

    public enum PdfEncryptionAlgorithm { ARC4, AES128, AES256 }

    public class PdfEncryptionOptions
    {
        public string UserPasswordString { get; set; }
        public string OwnerPasswordString { get; set; }
        public PdfEncryptionAlgorithm Algorithm { get; set; }
    }

    public class PdfSignature
    {
        public PdfSignature(System.Security.Cryptography.X509Certificates.X509Certificate2 certificate) { Certificate = certificate; }
        public System.Security.Cryptography.X509Certificates.X509Certificate2 Certificate { get; }
        public string Reason { get; set; }
        public string Name { get; set; }
        public string Location { get; set; }
        public string ContactInfo { get; set; }
    }

    public class PdfFileAttachment
    {
        public string FileName { get; set; }
        public byte[] Data { get; set; }
        public string MimeType { get; set; }
        public string Description { get; set; }
        public DateTimeOffset? CreationDate { get; set; }
        public PdfAssociatedFileRelationship Relationship { get; set; }
    }

    public enum PdfAssociatedFileRelationship { Unspecified, Source, Data, Alternative, Supplement }

    public class PdfPrinterSettings
    {
        public System.Drawing.Printing.PrinterSettings Settings { get; } = new System.Drawing.Printing.PrinterSettings();
    }

    /// <summary>Drawing on a page (kept as a no-op: nothing is rendered into the PDF).</summary>
    public class PdfGraphics : IDisposable
    {
        public void RotateTransform(float degree) { }
        public void TranslateTransform(float dx, float dy) { }
        public void DrawImage(System.Drawing.Image image, System.Drawing.RectangleF bounds) { }
        public void DrawImage(byte[] image, System.Drawing.RectangleF bounds) { }
        public void DrawImage(Stream image, System.Drawing.RectangleF bounds) { }
        public void DrawString(string text, System.Drawing.Font font, System.Drawing.Brush brush, System.Drawing.PointF point) { }
        public void AddToPageForeground(PdfPage page) { }
        public void AddToPageForeground(PdfPage page, float dpiX, float dpiY) { }
        public void Dispose() { }
    }
}
