// Stand-in part of DevExpress.XtraReports.UI (DevExpress isn't served): a report's layout XML is kept as
// it was loaded and given back when saved (a report built in code saves its element with its name); the
// stand-in reads nothing out of it.
using System.IO;
using System.Runtime.CompilerServices;

namespace DevExpress.XtraReports.UI
{
    internal static class ReportLayout
    {
        private static readonly ConditionalWeakTable<XtraReport, byte[]> layouts = new ConditionalWeakTable<XtraReport, byte[]>();

        public static void Load(XtraReport report, Stream stream)
        {
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            layouts.Remove(report);
            layouts.Add(report, ms.ToArray());
        }

        public static void Save(XtraReport report, Stream stream)
        {
            if (layouts.TryGetValue(report, out var bytes))
                stream.Write(bytes, 0, bytes.Length);
            else
                new System.Xml.Linq.XElement(nameof(XtraReport), new System.Xml.Linq.XAttribute("Name", report.Name ?? "")).Save(stream);
        }
    }
}
