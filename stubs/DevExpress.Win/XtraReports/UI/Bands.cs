// Stand-in for the bands of DevExpress.XtraReports.UI (DevExpress isn't served): containers of report
// controls, kept as the code builds them.
using System.Collections.ObjectModel;
using System.Linq;

namespace DevExpress.XtraReports.UI
{
    public class Band : XRControl
    {
        public int Height { get => (int)HeightF; set => HeightF = value; }
    }

    public class DetailBand : Band
    {
        public PageBreak PageBreak { get; set; }
    }

    public enum PageBreak { None, BeforeBand, AfterBand, BeforeBandExceptFirstEntry, AfterBandExceptLastEntry }

    public enum GroupUnion { None, WholePage, WithFirstDetail }

    public class TopMarginBand : Band { }

    public class BottomMarginBand : Band { }

    public class ReportHeaderBand : Band { }

    public class ReportFooterBand : Band { }

    public class PageHeaderBand : Band { }

    public class PageFooterBand : Band { }

    /// <summary>
    /// Unlike the DevExpress band, this one has no GroupFields, so it groups nothing; its two
    /// settings are only stored.
    /// </summary>
    public class GroupHeaderBand : Band
    {
        public GroupUnion GroupUnion { get; set; }
        public bool RepeatEveryPage { get; set; }
    }

    public class GroupFooterBand : Band { }

    public class BandCollection : Collection<Band>
    {
        private readonly XtraReportBase owner;

        public BandCollection(XtraReportBase owner) { this.owner = owner; }

        public Band this[string name] => this.FirstOrDefault(b => b.Name == name);

        public void AddRange(Band[] bands) { foreach (var b in bands) Add(b); }

        protected override void InsertItem(int index, Band item)
        {
            item.Parent = owner;
            base.InsertItem(index, item);
        }
    }

    public class XtraReportBase : Band
    {
        public XtraReportBase() { Bands = new BandCollection(this); }

        public BandCollection Bands { get; }

        public object DataSource { get; set; }

        public string DataMember { get; set; } = "";

        public string FilterString { get; set; } = "";
    }

    public class DetailReportBand : XtraReportBase
    {
        public int Level { get; set; }

        /// <summary>The row of its data source the band stands on (the first one here).</summary>
        public object GetCurrentRow() => ReportText.DataOf(this)?.Cast<object>().FirstOrDefault();
    }
}
