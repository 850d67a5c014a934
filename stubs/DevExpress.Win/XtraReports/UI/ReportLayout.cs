// Stand-in part of DevExpress.XtraReports.UI (DevExpress isn't served): a report's layout XML is kept as
// it was loaded and given back when saved (a report built in code saves its element with its name). Loading
// builds the report's bands and their controls (name, text, text expression bindings) from the layout's
// Bands/Controls items, each made by its ControlType.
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
            ms.Position = 0;
            var root = System.Xml.Linq.XElement.Load(ms);
            report.DisplayName = (string)root.Attribute("DisplayName") ?? report.DisplayName;
            report.DataMember = (string)root.Attribute("DataMember") ?? report.DataMember;
            report.Bands.Clear();
            foreach (var band in Items(root, "Bands"))
                if (Make(band) is Band b) report.Bands.Add(b);
        }

        private static System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> Items(System.Xml.Linq.XElement e, string name) =>
            e.Element(name)?.Elements() ?? System.Linq.Enumerable.Empty<System.Xml.Linq.XElement>();

        private static XRControl Make(System.Xml.Linq.XElement e)
        {
            string typ = ((string)e.Attribute("ControlType") ?? "").Split(',')[0];
            var t = typeof(XRControl).Assembly.GetType(typeof(XRControl).Namespace + "." + typ.Substring(typ.LastIndexOf('.') + 1));
            if (t == null || !typeof(XRControl).IsAssignableFrom(t)) return null;
            var c = (XRControl)System.Activator.CreateInstance(t);
            c.Name = (string)e.Attribute("Name") ?? "";
            c.Text = (string)e.Attribute("Text") ?? "";
            foreach (var b in Items(e, "ExpressionBindings"))
                c.ExpressionBindings.Add(new ExpressionBinding((string)b.Attribute("EventName") ?? "BeforePrint", (string)b.Attribute("PropertyName"), (string)b.Attribute("Expression")));
            foreach (var x in Items(e, "Controls"))
                if (Make(x) is XRControl d) c.Controls.Add(d);
            return c;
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
