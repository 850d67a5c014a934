// Stand-in for DevExpress.XtraReports.UI.XtraReport (DevExpress isn't served): a report keeps its bands,
// controls, parameters and data source as the code sets them. Exports list the controls' texts band by
// band (detail bands once per data row, expression bindings evaluated on the row) and hand them to a
// served writer: PDF by PdfPig, DOCX by Open XML SDK, XLSX by ClosedXML, text/CSV as lines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.XtraPrinting;
using DevExpress.XtraPrinting.Native;
using DevExpress.XtraReports.Parameters;

namespace DevExpress.XtraReports.UI
{
    public partial class XtraReport : XtraReportBase, IServiceProvider
    {
        private readonly ServiceContainer services = new ServiceContainer();

        public XtraReport() { }

        public ParameterCollection Parameters { get; } = new ParameterCollection();

        public string DisplayName { get; set; } = "";

        public ExportOptions ExportOptions { get; } = new ExportOptions();

        public PrintingSystem PrintingSystem { get; } = new PrintingSystem();

        public bool RequestParameters { get; set; } = true;

        public bool Landscape { get; set; }

        /// <summary>The page size in report units (see ReportUnit), when the paper kind doesn't give it.</summary>
        public int PageHeight { get; set; }

        public int PageWidth { get; set; }

        /// <summary>The grid the designer snaps controls to, in report units.</summary>
        public float SnapGridSize { get; set; }

        /// <summary>The version of the designer that saved the report.</summary>
        public string Version { get; set; }

        /// <summary>Whether the preview warns about content outside the print margins.</summary>
        public bool ShowPrintMarginsWarning { get; set; } = true;

        public Drawing.Printing.DXPaperKind PaperKind { get; set; } = Drawing.Printing.DXPaperKind.A4;

        public System.Drawing.Printing.Margins Margins { get; set; } = new System.Drawing.Printing.Margins(100, 100, 100, 100);

        public void AddService(Type serviceType, object serviceInstance) => services.AddService(serviceType, serviceInstance);

        public object GetService(Type serviceType) => services.GetService(serviceType);

        protected virtual void ValidateDataMember(string newMember, string oldMember) { }

        /// <summary>The report this one is a subreport of, if any.</summary>
        public XtraReport MasterReport { get; set; }

        protected virtual void OnDataSourceDemanded(EventArgs e) => DataSourceDemanded?.Invoke(this, e);

        public event EventHandler DataSourceDemanded;

        protected virtual void OnDeserialize(Serialization.XRSerializerEventArgs e) { }

        protected virtual void BeforeReportPrint() { }

        protected virtual void AfterReportPrint() { }

        /// <summary>The print sequence a document goes through: data demanded, before/after report print.</summary>
        internal List<string[]> PrintRows()
        {
            OnDataSourceDemanded(EventArgs.Empty);
            BeforeReportPrint();
            if (!RaiseBeforePrint()) return new List<string[]>();
            try { return ReportText.Rows(this); }
            finally { AfterReportPrint(); }
        }

        public void CreateDocument() { }

        public void CreateDocument(bool buildPagesInBackground) { }

        // ---- layout persistence ----

        public void SaveLayoutToXml(Stream stream) => ReportLayout.Save(this, stream);

        public void SaveLayoutToXml(string fileName)
        {
            using (var f = File.Create(fileName)) SaveLayoutToXml(f);
        }

        public void LoadLayoutFromXml(Stream stream) => ReportLayout.Load(this, stream);

        public void LoadLayoutFromXml(string fileName)
        {
            using (var f = File.OpenRead(fileName)) LoadLayoutFromXml(f);
        }

        // ---- exports ----

        /// <summary>The texts of the report as lines: band by band, detail bands once per data row.</summary>
        internal List<string[]> DocumentRows() => PrintRows();

        public void ExportToPdf(Stream stream) => ExportToPdf(stream, null);

        public void ExportToPdf(Stream stream, PdfExportOptions options) => DocumentWriters.WritePdf(DocumentRows(), stream);

        public void ExportToPdf(string path) => ExportToPdf(path, null);

        public void ExportToPdf(string path, PdfExportOptions options)
        {
            using (var f = File.Create(path)) ExportToPdf(f, options);
        }

        public void ExportToDocx(Stream stream) => DocumentWriters.WriteDocx(DocumentRows(), stream);

        public void ExportToDocx(string path)
        {
            using (var f = File.Create(path)) ExportToDocx(f);
        }

        public void ExportToXlsx(Stream stream) => ExportToXlsx(stream, null);

        public void ExportToXlsx(Stream stream, XlsxExportOptions options) => DocumentWriters.WriteXlsx(DocumentRows(), stream);

        public void ExportToXlsx(string path)
        {
            using (var f = File.Create(path)) ExportToXlsx(f);
        }

        public void ExportToText(Stream stream, TextExportOptions options) => DocumentWriters.WriteText(DocumentRows(), stream, options?.Separator ?? "\t");

        public void ExportToCsv(Stream stream, CsvExportOptions options) => DocumentWriters.WriteText(DocumentRows(), stream, options?.Separator ?? ";");

        /// <summary>The report's text rows as the simplest HTML table.</summary>
        public void ExportToHtml(Stream stream, HtmlExportOptions options) => DocumentWriters.WriteHtml(DocumentRows(), stream);

        public System.Threading.Tasks.Task ExportToHtmlAsync(Stream stream, HtmlExportOptions options)
        {
            ExportToHtml(stream, options);
            return System.Threading.Tasks.Task.CompletedTask;
        }

        public System.Net.Mail.MailMessage ExportToMail(string from, string to, string subject) => ExportToMail(ExportOptions.MailMessage, from, to, subject);

        /// <summary>A mail message whose HTML body holds the report's text rows.</summary>
        public System.Net.Mail.MailMessage ExportToMail(MailMessageExportOptions options, string from, string to, string subject)
        {
            var ms = new MemoryStream();
            ExportToHtml(ms, options);
            return new System.Net.Mail.MailMessage(from, to, subject, System.Text.Encoding.UTF8.GetString(ms.ToArray())) { IsBodyHtml = true };
        }

        public void ExportToCsv(string path, CsvExportOptions options)
        {
            using (var f = File.Create(path)) ExportToCsv(f, options);
        }
    }

    /// <summary>Walks a report's bands and evaluates its controls' text bindings on the data rows.</summary>
    internal static class ReportText
    {
        public static List<string[]> Rows(XtraReportBase report)
        {
            var rows = new List<string[]>();
            var data = DataOf(report);
            foreach (var band in report.Bands.OrderBy(Order))
            {
                if (band is DetailReportBand sub) { rows.AddRange(Rows(sub)); continue; }
                if (!band.Visible) continue;
                if (band is DetailBand && data != null)
                    foreach (var row in data) rows.Add(Texts(band, row));
                else
                    rows.Add(Texts(band, data?.Cast<object>().FirstOrDefault()));
            }
            rows.RemoveAll(r => r.Length == 0);
            return rows;
        }

        internal static IList DataOf(XtraReportBase report) => Resolve(report.DataSource, report.DataMember);

        private static int Order(Band b) => b is TopMarginBand ? 0 : b is ReportHeaderBand ? 1 : b is PageHeaderBand ? 2 : b is GroupHeaderBand ? 3
            : b is DetailBand ? 4 : b is DetailReportBand ? 5 : b is GroupFooterBand ? 6 : b is ReportFooterBand ? 7 : b is PageFooterBand ? 8 : 9;

        private static IList Resolve(object source, string member)
        {
            if (source is IListSource ls) source = ls.GetList();
            if (!string.IsNullOrEmpty(member) && source != null)
            {
                var p = TypeDescriptor.GetProperties(source).Find(member, true);
                // A list's member is read on its current (first) row, as a bound control reads it.
                if (p == null && source is IList list && list.Count > 0)
                    p = TypeDescriptor.GetProperties(source = list[0]).Find(member, true);
                source = p?.GetValue(source);
            }
            return source as IList ?? (source as IEnumerable)?.Cast<object>().ToList();
        }

        private static string[] Texts(XRControl band, object row) =>
            band.AllControls<XRControl>().Where(c => c.Visible && c.Controls.Count == 0 && c.RaiseBeforePrint()).Select(c => Text(c, row)).ToArray();

        private static string Text(XRControl c, object row)
        {
            var binding = c.ExpressionBindings.FirstOrDefault(b => b.PropertyName == "Text");
            if (binding == null || row == null) return c.Text ?? "";
            try
            {
                var value = new ExpressionEvaluator(TypeDescriptor.GetProperties(row), CriteriaOperator.Parse(binding.Expression)).Evaluate(row);
                if (c is XRRichText rt) value = rt.RaiseEvaluateBinding(value);
                string fmt = (c as XRLabel)?.TextFormatString;
                return string.IsNullOrEmpty(fmt) ? Convert.ToString(value) : string.Format(fmt, value);
            }
            catch (Exception)
            {
                return c.Text ?? "";
            }
        }
    }
}
