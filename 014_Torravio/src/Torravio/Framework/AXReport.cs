/*
 * An XtraReport whose layout is loaded from the XML of an IAXSerialization. Each instance
 * registers AxResportStorage as its report storage and report provider, so reports referenced by
 * name resolve against the cached serializations. Before printing, the report hooks every
 * XRRichText binding so that bound HTML is restyled in the control's font, switches off image
 * metadata and resolution on picture boxes, and hides detail bands when DetailsVisible is false;
 * the binding hooks are removed again after printing. A subreport replaces its data with a
 * structure built from the master's current detail row. An arbitrary object passed to SetJine can
 * be read back property by property, and the export helpers return either an HTML string or a
 * MemoryStream rewound to position 0.
 */
using DevExpress.XtraPrinting;
using DevExpress.XtraReports.UI;
using DevExpress.Xpo;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.IO;

namespace Torravio.Framework
{
    /// <summary>
    /// Basic general class for all reports directed to a Datavault
    /// </summary>
    public class AXReport : DevExpress.XtraReports.UI.XtraReport
    {
        #region Implementation
        private IAXSerialization _Serialization;
        /// <summary>
        /// Arbitrary object set through SetJine; DejJine reads its public properties by reflection,
        /// and Clone passes the same reference to the copy.
        /// </summary>
        private object? jine;

        /// <summary>
        /// Reference to the Serializing object
        /// </summary>
        public IAXSerialization Serialization
        {
            get
            {
                return _Serialization;
            }
            set
            {
                _Serialization = value;
            }
        }
        #endregion
        protected override void ValidateDataMember(string newMember, string oldMember)
        {
            base.ValidateDataMember(newMember, oldMember);
        }
        /// <summary>
        /// Gets or sets values indicating whether the report can be printed. This property cannot be used to initiate printing.
        /// </summary>
        public bool CanBePrinted { get; set; }

        /// <summary>
        /// Starts at -1; within this class it is only exposed through NumberOfSkippedRecords.
        /// </summary>
        private int _NumberOfSkippedRecords = -1;

        /// <summary>
        /// Read only in BeforeReportPrint; setting it to false hides the detail bands inside
        /// DetailReportBands.
        /// </summary>
        public bool DetailsVisible { get; set; } = true;

        /// <summary>
        /// Registers the services but loads no layout. Serialization stays null until it is
        /// assigned and LoadLayout is called.
        /// </summary>
        public AXReport()
        {
            // Storage and provider get two separate AxResportStorage instances. That class keeps
            // no fields and recomputes its Items on every access, so the two instances behave
            // identically.
            this.AddService(typeof(DevExpress.XtraReports.Native.IReportStorageTool), new AxResportStorage());
            this.AddService(typeof(DevExpress.XtraReports.Services.IReportProvider), new AxResportStorage());
        }
        public void SetJine(object? jine)
        {
            this.jine = jine;
        }
        /// <summary>
        /// Looks for a public property of jine with exactly this name; the match is case-sensitive.
        /// For example, after SetJine(new { Cislo = 5 }), DejJine("Cislo") returns 5 while
        /// DejJine("cislo") returns null. Null is also returned when jine is null or the property's
        /// value is null, so callers cannot tell these cases apart.
        /// </summary>
        public object? DejJine(string name)
        {
            if (jine != null)
            {
                PropertyInfo[] p = jine.GetType().GetProperties();
                PropertyInfo p2 = p.FirstOrDefault(x => x.Name == name);
                if (p2 != null)
                {
                    return p2.GetValue(jine);
                }
            }
            return null;
        }

        /// <summary>
        /// Queries Oid and ThisString for every persistent object of type, filtered by criteria
        /// when one is given, and returns lookup settings that show ThisString and store Oid. The
        /// casts require Oid to be an int and ThisString a string; any other type throws
        /// InvalidCastException.
        /// </summary>
        public DevExpress.XtraReports.Parameters.DynamicListLookUpSettings GetParameterLookupSetting(Type type, string? criteria = null)
        {
            DevExpress.XtraReports.Parameters.DynamicListLookUpSettings dynamicListLookUp = new DevExpress.XtraReports.Parameters.DynamicListLookUpSettings();
            using (Session se = SupervisorCore.GetSession())
            {
                DevExpress.Xpo.XPView xPView = new DevExpress.Xpo.XPView(se, type, "Oid;ThisString", null);
                if (criteria != null)
                {
                    xPView.CriteriaString = criteria;
                }
                List<LookupData> datas = new List<LookupData>();
                // The rows are copied into a plain list because the view belongs to the session,
                // and that session is disposed when this using block ends.
                foreach (ViewRecord item in xPView)
                {
                    datas.Add(new LookupData { Oid = (int)item[0]!, ThisString = (string)item[1]! });
                }
                dynamicListLookUp.DataSource = datas;
                dynamicListLookUp.ValueMember = "Oid";
                dynamicListLookUp.DisplayMember = "ThisString";
                return dynamicListLookUp;
            }
        }
        /// <summary>
        /// Selects every lookup value, but only when the data source is an XPView. Settings built
        /// by GetParameterLookupSetting hold a List&lt;LookupData&gt;, so parameters using them are
        /// left unchanged.
        /// </summary>
        public void SetParameterSelectAll(DevExpress.XtraReports.Parameters.Parameter p)
        {
            if (p.LookUpSettings is DevExpress.XtraReports.Parameters.DynamicListLookUpSettings)
            {
                DevExpress.XtraReports.Parameters.DynamicListLookUpSettings dynamicListLookUp = (DevExpress.XtraReports.Parameters.DynamicListLookUpSettings)p.LookUpSettings;
                if (dynamicListLookUp.DataSource is XPView)
                {
                    DevExpress.Xpo.XPView xPView = (XPView)dynamicListLookUp.DataSource;
                    object[] os = new object[xPView.Count];
                    for (int i = 0; i < xPView.Count; i++)
                    {
                        // Takes column 0 of each row. For a view built with the same
                        // "Oid;ThisString" property order, that column is the Oid.
                        os[i] = xPView[i][0];
                    }
                    p.Value = os;
                }
            }
        }
        public class LookupData
        {
            public int Oid { get; set; }
            public string ThisString { get; set; }
            /// <summary>
            /// Returning ThisString makes lookup editors display the text rather than the type
            /// name.
            /// </summary>
            public override string ToString()
            {
                return ThisString;
            }
        }
        /// <summary>
        /// Order matters here. Serialization must be assigned before LoadLayout, because LoadLayout
        /// reads it. dataSource is assigned after the layout has loaded, so it replaces any data
        /// source stored in the XML; passing null, as AxResportStorage.GetReport does, leaves the
        /// report without data.
        /// </summary>
        public AXReport(IAXSerialization serializace, object dataSource)
        {
            this.AddService(typeof(DevExpress.XtraReports.Native.IReportStorageTool), new AxResportStorage());
            this.AddService(typeof(DevExpress.XtraReports.Services.IReportProvider), new AxResportStorage());
            this.Serialization = serializace;
            LoadLayout();
            this.DataSource = dataSource;
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaches the data source before the base dispose runs, so the disposed report no
                // longer references it.
                this.DataSource = null;
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// For a subreport, takes the current row of the master's first DetailReportBand and builds
        /// the data from that row alone; if the master has no such band the subreport keeps its own
        /// data.
        /// </summary>
        protected override void OnDataSourceDemanded(EventArgs e)
        {
            if (MasterReport?.Bands.FirstOrDefault(x => x is DevExpress.XtraReports.UI.DetailReportBand) is DevExpress.XtraReports.UI.DetailReportBand detailReport)
            {
                object? jine = detailReport.GetCurrentRow();
                // If ApplicationSupervisor is null, the null-conditional call yields null and the
                // subreport's DataSource is cleared. The local jine is the master's current row,
                // not the field.
                object? datasource = SupervisorCore.ApplicationSupervisor?.GetReportDataStructure(new System.Collections.ArrayList { jine });
                this.DataSource = datasource;
            }
            base.OnDataSourceDemanded(e);
        }


        protected override void OnDeserialize(DevExpress.XtraReports.Serialization.XRSerializerEventArgs e)
        {
            base.OnDeserialize(e);
        }


        protected override void OnBeforePrint(System.ComponentModel.CancelEventArgs e)
        {
            base.OnBeforePrint(e);
            // Every rich-text control's bound value is sent through FormatHTML during this print;
            // AfterReportPrint removes the same handler.
            foreach (XRRichText item in this.AllControls<XRRichText>())
            {
                item.EvaluateBinding += Rtf_EvaluateBinding;
            }
            foreach (var item in this.AllControls<XRPictureBox>())
            {
                // Same picture settings as in BeforeReportPrint.
                item.UseImageMetadata = false;
                item.UseImageResolution = false;
            }
        }
        protected override void AfterReportPrint()
        {
            base.AfterReportPrint();
            foreach (XRRichText item in this.AllControls<XRRichText>())
            {
                // Unsubscribing after each print keeps handlers from piling up when the same
                // instance is printed again.
                item.EvaluateBinding -= Rtf_EvaluateBinding;
            }
        }

        private void Rtf_EvaluateBinding(object sender, BindingEventArgs e)
        {
            if (sender is XRRichText)
            {
                // e.Value is cast to string, so a non-string bound value throws
                // InvalidCastException, while null is passed on to FormatHTML.
                e.Value = FormatHTML((string)e.Value, (XRRichText)sender);
            }
        }

        protected override void BeforeReportPrint()
        {
            base.BeforeReportPrint();
            // Only DetailBand children of top-level DetailReportBands are hidden; their headers
            // and footers stay visible. Nothing here sets Visible back to true, so bands stay
            // hidden on later prints of this instance even after DetailsVisible is set to true.
            if (!DetailsVisible)
            {
                foreach (var band in Bands)
                {
                    if (band is DetailReportBand)
                    {
                        foreach (var bandik in ((DetailReportBand)band).Bands)
                        {
                            if (bandik is DetailBand)
                            {
                                bandik.Visible = false;
                            }
                        }
                    }
                }
            }
            foreach (var item in this.AllControls<XRPictureBox>())
            {
                item.UseImageMetadata = false;
                item.UseImageResolution = false;
            }
        }


        private void SetDetailInvisible(Band band)
        {
        }
        /// <summary>
        /// The copy goes through the two-argument constructor, so its layout is reloaded from
        /// Serialization, and controls changed at runtime are not carried over. DataSource and jine
        /// are shared by reference. CanBePrinted, SignReport, DetailsVisible and
        /// NumberOfSkippedRecords start at their defaults.
        /// </summary>
        public AXReport Clone()
        {
            AXReport clon = new AXReport(this.Serialization, this.DataSource) { jine = this.jine };
            return clon;
        }
        public override string ToString()
        {
            // Falls back to the control's Name when no serialization is attached.
            return Serialization != null ? Serialization.ToString() : Name;
        }

        /// <summary>
        /// The document server created here is disposed when the method returns.
        /// </summary>
        public string FormatHTML(string html, XRRichText rt)
        {
            using DevExpress.XtraRichEdit.RichEditDocumentServer richEditDocumentServer = new DevExpress.XtraRichEdit.RichEditDocumentServer();
            // Every paragraph takes the font name and size of rt, while other character formatting
            // is kept. For example, a paragraph in Times 14 inside a control set to Arial 9 comes
            // out as Arial 9.
            richEditDocumentServer.HtmlText = (html);
            foreach (var item in richEditDocumentServer.Document.Paragraphs)
            {
                // BeginUpdateCharacters must be paired with EndUpdateCharacters for the change to
                // be applied to the range.
                var charProps = richEditDocumentServer.Document.BeginUpdateCharacters(item.Range);
                charProps.FontName = rt.Font.Name;
                charProps.FontSize = rt.Font.Size;
                richEditDocumentServer.Document.EndUpdateCharacters(charProps);
            }
            return richEditDocumentServer.Document.HtmlText;
        }
        /// <summary>
        /// Not read anywhere in this class.
        /// </summary>
        public bool SignReport { get; set; }

        /// <summary>
        /// Number of records which will not be printed - working only with xps, formatted, ... reports
        /// </summary>
        [MemberDesignTimeVisibility]
        public int NumberOfSkippedRecords 
        { 
            get { return _NumberOfSkippedRecords; }
            set { _NumberOfSkippedRecords = value; }
        }

        public void LoadLayout()
        {
            // Does nothing unless both the serialization and its XML are present, which leaves the
            // current layout untouched.
            if (Serialization != null && Serialization.XmlSerialization != null)
            {
                var stream = Serialization.XmlSerialization.ToStream();
                this.LoadLayoutFromXml(stream);
                // Turns off the designer warning about print margins for layouts loaded this way.
                ShowPrintMarginsWarning = false;
            }
        }

        /// <summary>
        /// When options is null, the report's own ExportOptions.Html is used. Either way, the
        /// options object is modified in place, and the settings stay changed after the call.
        /// Images are embedded inline and CSS is written inline, so the returned string needs no
        /// external files.
        /// </summary>
        public string ExporToHtml(HtmlExportOptions? options = null, bool tableLayout = true)
        {
            string retVal = null;
            using (var stream = new MemoryStream())
            {
                if (options == null)
                {
                    options = this.ExportOptions.Html;
                }
                options.EmbedImagesInHTML = true;
                options.UseHRefHyperlinks = true;
                options.InlineCss = true;
                options.TableLayout = tableLayout;
                this.ExportToHtml(stream, options);
                // Rewinds the stream after writing; otherwise ReadToEnd would start at the end and
                // return an empty string.
                stream.Position = 0;
                using (var reader = new StreamReader(stream))
                {
                    retVal = reader.ReadToEnd();
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns an undisposed MemoryStream at position 0, and disposing it is left to the
        /// caller; ExporToCsv works the same way.
        /// </summary>
        public Stream ExporToXlsx(DevExpress.XtraPrinting.XlsxExportOptions? options = null)
        {
            var stream = new MemoryStream();
            if (options == null)
            {
                options = this.ExportOptions.Xlsx;
            }
            this.ExportToXlsx(stream, options);
            stream.Position = 0;
            return stream;
        }

        public Stream ExporToCsv(DevExpress.XtraPrinting.CsvExportOptions? options = null)
        {
            var stream = new MemoryStream();
            if (options == null)
            {
                options = this.ExportOptions.Csv;
            }
            this.ExportToCsv(stream, options);
            stream.Position = 0;
            return stream;
        }

        /// <summary>
        /// Unlike ExporToHtml, this version does not set EmbedImagesInHTML or TableLayout, so those
        /// come from the options as given. It also modifies the options object in place.
        /// </summary>
        public async Task<string?> ExporToHtmlAsync(HtmlExportOptions? options = null)
        {
            string? retVal = null;
            using (MemoryStream stream = new MemoryStream())
            {
                if (options == null)
                {
                    options = this.ExportOptions.Html;
                }
                options.UseHRefHyperlinks = true;
                options.InlineCss = true;
                await this.ExportToHtmlAsync(stream, options);
                stream.Position = 0;
                using (var reader = new StreamReader(stream))
                {
                    retVal = reader.ReadToEnd();
                }
            }
            return retVal;
        }

        public Stream ExporToPdf(PdfExportOptions? options = null)
        {
            // Registers the fonts from the ttf folder under the application base directory on
            // every call, before exporting, so the PDF can use them.
            var fontDir = Path.Combine(AppContext.BaseDirectory, "ttf");
            DevExpress.Drawing.DXFontRepository.Instance.AddFont(Path.Combine(fontDir, "arial.ttf"));
            DevExpress.Drawing.DXFontRepository.Instance.AddFont(Path.Combine(fontDir, "consola.ttf"));
            DevExpress.Drawing.DXFontRepository.Instance.AddFont(Path.Combine(fontDir, "consolab.ttf"));
            DevExpress.Drawing.DXFontRepository.Instance.AddFont(Path.Combine(fontDir, "consolai.ttf"));
            DevExpress.Drawing.DXFontRepository.Instance.AddFont(Path.Combine(fontDir, "consolaz.ttf"));
            var stream = new MemoryStream();
            if (options == null)
            {
                this.ExportToPdf(stream);
            }
            else
            {
                this.ExportToPdf(stream, options);
            }
            stream.Position = 0;
            return stream;
        }
        /// <summary>
        /// The body never awaits: the export runs synchronously on the calling thread, and the
        /// returned task is already complete.
        /// </summary>
        public async Task<Stream> ExporToPdfAsync(PdfExportOptions? options = null)
        {
            var fontDir = Path.Combine(AppContext.BaseDirectory, "ttf");
            DevExpress.Drawing.DXFontRepository.Instance.AddFont(Path.Combine(fontDir, "arial.ttf"));
            DevExpress.Drawing.DXFontRepository.Instance.AddFont(Path.Combine(fontDir, "consola.ttf"));
            DevExpress.Drawing.DXFontRepository.Instance.AddFont(Path.Combine(fontDir, "consolab.ttf"));
            DevExpress.Drawing.DXFontRepository.Instance.AddFont(Path.Combine(fontDir, "consolai.ttf"));
            DevExpress.Drawing.DXFontRepository.Instance.AddFont(Path.Combine(fontDir, "consolaz.ttf"));
            var stream = new MemoryStream();
            if (options == null)
            {
                this.ExportToPdf(stream);
            }
            else
            {
                this.ExportToPdf(stream, options);
            }
            stream.Position = 0;
            return stream;
        }
    }
}
