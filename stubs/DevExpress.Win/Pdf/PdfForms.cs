// Stand-in for the AcroForm types of DevExpress.Pdf (DevExpress isn't served): form fields the code
// creates or reads, kept as set (the stand-in does not write them into the file).
using System.Collections;
using System.Collections.Generic;

namespace DevExpress.Pdf
{
    /// <summary>
    /// Two sides of a form: fields the code builds to add to a document, each with its appearance,
    /// and a read-only facade listing fields with their widgets, pages and rectangles.
    /// </summary>
    public enum PdfFormFieldType { Unknown, Text, CheckBox, RadioGroup, ComboBox, ListBox, Signature }

    public enum PdfAcroFormButtonStyle { Check, Circle, Cross, Diamond, Square, Star }

    public enum PdfAcroFormBorderStyle { Solid, Dashed, Beveled, Inset, Underline }

    public abstract class PdfAcroFormField
    {
        protected PdfAcroFormField(string name) { Name = name; }
        public string Name { get; }
        public string ToolTip { get; set; }
        public bool ReadOnly { get; set; }
        public bool Required { get; set; }
        public PdfAcroFormFieldAppearance Appearance { get; } = new PdfAcroFormFieldAppearance();
    }

    public abstract class PdfAcroFormVisualField : PdfAcroFormField
    {
        protected PdfAcroFormVisualField(string name, int pageNumber, PdfRectangle rectangle) : base(name)
        {
            PageNumber = pageNumber;
            Rectangle = rectangle;
        }

        public int PageNumber { get; }
        public PdfRectangle Rectangle { get; }
    }

    public class PdfAcroFormTextBoxField : PdfAcroFormVisualField
    {
        public PdfAcroFormTextBoxField(string name, int pageNumber, PdfRectangle rectangle) : base(name, pageNumber, rectangle) { }
        public string Text { get; set; }
        public bool Multiline { get; set; }
        public int MaxLength { get; set; }
    }

    public class PdfAcroFormCheckBoxField : PdfAcroFormVisualField
    {
        public PdfAcroFormCheckBoxField(string name, int pageNumber, PdfRectangle rectangle) : base(name, pageNumber, rectangle) { }
        public bool IsChecked { get; set; }
        public PdfAcroFormButtonStyle ButtonStyle { get; set; }
    }

    public class PdfAcroFormRadioGroupField : PdfAcroFormField
    {
        public PdfAcroFormRadioGroupField(string name, int pageNumber) : base(name) { PageNumber = pageNumber; }
        public int PageNumber { get; }
        public PdfAcroFormButtonStyle ButtonStyle { get; set; }
        public int SelectedIndex { get; set; } = -1;
        public List<KeyValuePair<string, PdfRectangle>> Buttons { get; } = new List<KeyValuePair<string, PdfRectangle>>();
        public void AddButton(string name, PdfRectangle rectangle, object appearance) => Buttons.Add(new KeyValuePair<string, PdfRectangle>(name, rectangle));
    }

    public class PdfAcroFormFieldAppearance
    {
        public PdfAcroFormBorderAppearance BorderAppearance { get; set; }
        public PdfRGBColor BackgroundColor { get; set; }
        public PdfRGBColor ForeColor { get; set; }
        public double FontSize { get; set; }
        public string FontFamily { get; set; }
    }

    public class PdfAcroFormBorderAppearance
    {
        public PdfRGBColor Color { get; set; }
        public double Width { get; set; } = 1;
        public PdfAcroFormBorderStyle Style { get; set; }
    }

    /// <summary>The loaded document's form as read access (a PDF read by PdfPig carries no fields here).</summary>
    public class PdfDocumentFacade
    {
        public PdfAcroFormFacade AcroForm { get; } = new PdfAcroFormFacade();
    }

    public class PdfAcroFormFacade
    {
        internal List<PdfFormFieldFacade> Fields { get; } = new List<PdfFormFieldFacade>();
        public IList<PdfFormFieldFacade> GetFields() => Fields;
    }

    public class PdfFormFieldFacade : IEnumerable<PdfWidgetFacade>
    {
        private readonly List<PdfWidgetFacade> widgets = new List<PdfWidgetFacade>();
        public string FullName { get; internal set; }
        public PdfFormFieldType Type { get; internal set; }
        public IEnumerator<PdfWidgetFacade> GetEnumerator() => widgets.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => widgets.GetEnumerator();
    }

    public class PdfWidgetFacade
    {
        public int PageNumber { get; internal set; }
        public PdfRectangle Rectangle { get; internal set; }
        public double FontSize { get; set; }
    }
}
