/*
 * Picks a report layout and builds reports for data objects or saved report definitions, then
 * exports them to HTML, CSV, XLSX or PDF. Every export goes through DejReport. DejReport wraps the
 * data in an XPO collection, resolves the serialized layout through DejVychoziSestavu under the
 * fixed class tridaReportu, and pairs that layout with the data structure from the application
 * supervisor. When the caller gives no report name, the name is looked up from the document's
 * subject, its legal subject or its template. When no report can be built, each export returns
 * null instead of throwing.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.XtraPrinting;
using DevExpress.XtraRichEdit;
using DevExpress.XtraReports.Parameters;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    public static class ChovaniAplikaceCore
    {


        /// <summary>
        /// Report class passed to every Serializace lookup; it is a public mutable static, so
        /// changing it redirects all later lookups.
        /// </summary>
        public static string tridaReportu = "tisk";

        /// <summary>
        /// Resolves the layout by class, variant and optional name; when no name is given but data
        /// is, the name comes from the per-document lookup below.
        /// </summary>
        public static Serializace DejVychoziSestavu(string nazev = null, string varianta = null, IAXDataDescription data = null)
        {

            if (nazev == null && data != null)
            {
                nazev = DejVychoziSestavu(data);
            }
            // Still null when no data was given or the lookup found nothing; the lookup then runs
            // by class and variant only.
            if (nazev == null)
            {
                return Serializace.DejSerializaci(tridaReportu, varianta!);
            }
            return Serializace.DejSerializaci(tridaReportu, varianta!, nazev);
        }

        /// <summary>
        /// Always returns null, so reports built from data objects get a null description object.
        /// </summary>
        public static object DejObjektPopisu(DatovyObjekt data)
        {
            return null;
        }

        public static AXReport DejReport(IAXDataDescription data, string nazevSestavy = null, string variantaSestavy = null)
        {
            return DejReport(new IAXDataDescription[] { data }, nazevSestavy, variantaSestavy);
        }

        /// <summary>
        /// Only the first element is checked: it must be a printable DatovyObjekt, and its session
        /// and class info define the collection that holds all elements; an empty array or a
        /// non-printable first item gives null.
        /// </summary>
        public static AXReport DejReport(IAXDataDescription[] data, string nazevSestavy = null, string variantaSestavy = null)
        {
            if (data.FirstOrDefault() is DatovyObjekt objekt && objekt.CanBePrinted())
            {
                XPCollection colldata = new XPCollection(objekt.Session, objekt.ClassInfo, false);
                colldata.AddRange(data);
                // Without an explicit variant, the local name of the first object's type is used
                // as the layout variant.
                var serial = DejVychoziSestavu(nazevSestavy, variantaSestavy ?? objekt.GetType().GetLocalName(), objekt);
                var popisData = DejObjektPopisu(objekt);
                return new AXReport(serial, SupervisorCore.ApplicationSupervisor.GetReportDataStructure(colldata, popisData));
            }

            return null;
        }

        /// <summary>
        /// Takes its data, description and layout variant from the saved report definition itself;
        /// a null definition gives null.
        /// </summary>
        public static AXReport DejReport(Sestavy.Sestava sestava, string nazevSestavy = null)
        {
            if (sestava != null)
            {
                var serial = DejVychoziSestavu(nazevSestavy, sestava.VariantaSerializaceReportu);
                var coll = sestava.DejData();
                var popisData = sestava.DejPopisObjektu(coll);
                return new AXReport(serial, SupervisorCore.ApplicationSupervisor.GetReportDataStructure(coll, popisData));
            }

            return null;
        }

        /// <summary>
        /// When the report cannot be built, null flows through; in email mode that null is handed
        /// to ToEmailFlowHTML.
        /// </summary>
        public static string VyexportujDataDoHtml(IAXDataDescription data, string nazevSestavy, bool emailBody = false)
        {
            var report = ChovaniAplikaceCore.DejReport(data, nazevSestavy, null);
            var html = report?.ExporToHtml(null, !emailBody);
            if (!emailBody)
            {
                return html;
            }
            else
            {
                return DokumentHelper.ToEmailFlowHTML(html);
            }
        }

        /// <summary>
        /// Same as the single-object overload, but every element goes into one report whose
        /// collection type follows the first element.
        /// </summary>
        public static string VyexportujDataDoHtml(IAXDataDescription[] data, string nazevSestavy, bool emailBody = false)
        {
            var report = ChovaniAplikaceCore.DejReport(data, nazevSestavy, null);
            var html = report?.ExporToHtml(null, !emailBody);
            if (!emailBody)
            {
                return html;
            }
            else
            {
                return DokumentHelper.ToEmailFlowHTML(html);
            }
        }

        /// <summary>
        /// Returns null when no report is built; a null separator is assigned to the options as is.
        /// </summary>
        public static Stream VyexportujDataDoCsv(IAXDataDescription data, string nazevSestavy, string oddelovac = null)
        {
            var report = ChovaniAplikaceCore.DejReport(data, nazevSestavy, null);
            if (report == null) { return null; }
            var options = new CsvExportOptions();
            options.Separator = oddelovac;
            return report.ExporToCsv(options);
        }

        public static Stream VyexportujDataDoXls(IAXDataDescription data, string nazevSestavy)
        {
            var report = ChovaniAplikaceCore.DejReport(data, nazevSestavy, null);
            return report?.ExporToXlsx();
        }

        /// <summary>
        /// When no report is built, this returns null itself rather than a Task, so callers must
        /// check before awaiting.
        /// </summary>
        public static Task<string> VyexportujDataDoHtmlAsync(IAXDataDescription data, string nazevSestavy)
        {
            var report = ChovaniAplikaceCore.DejReport(data, nazevSestavy);
            return report?.ExporToHtmlAsync();
        }
        public static Stream VyexportujDataDoPdf(IAXDataDescription data, string nazevSestavy)
        {
            var report = ChovaniAplikaceCore.DejReport(data, nazevSestavy);
            return report?.ExporToPdf();
        }

        public static Task<Stream> VyexportujDataDoPdfAsync(IAXDataDescription data, string nazevSestavy, string variantaSestavy = null)
        {
            var report = ChovaniAplikaceCore.DejReport(data, nazevSestavy, variantaSestavy);
            return report?.ExporToPdfAsync();
        }

        /// <summary>
        /// Lookup order for documents: for a delivery note of type Prodejka, the template's receipt
        /// report; then a ReportSubjektu entry for the document's subject and type key; then one
        /// for the subject's legal subject; finally the template's document report. Non-document
        /// data and null give null.
        /// </summary>
        public static string DejVychoziSestavu(IAXDataDescription proData)
        {
            if (proData != null && typeof(Doklad).IsAssignableFrom(proData.DataType))
            {
                var klictypu = SupervisorKlasikCore.DejKlicDataInfa(proData.DataType);
                if (proData.DataType == typeof(DodaciList) && proData.GetValue<TypDodacihoListuEnum>("Typ", TypDodacihoListuEnum.Dodací_list, true) == TypDodacihoListuEnum.Prodejka)
                {
                    var nazevReportuDI = proData.GetValue<string>("Sablona.ReportProdejky.Nazev", null, true);
                    if (nazevReportuDI != null) { return nazevReportuDI; }
                }

                // A default of 0 marks a missing subject, so that database query is skipped.
                var klicsubjektu = proData.GetValue<int>("Subjekt.Oid", 0, true);
                if (klicsubjektu != 0)
                {
                    using (var ss = SupervisorCore.GetSession())
                    {
                        // Each query opens its own short-lived session and takes the first
                        // matching report name, so duplicate entries resolve to an arbitrary one.
                        var nazevReportu = ss.Query<ReportSubjektu>().Where(x => x.Subjekt.Oid == klicsubjektu && x.TypObjektu.Oid == klictypu).Select(x => x.Report.Nazev).FirstOrDefault();
                        if (nazevReportu != null)
                        {
                            return nazevReportu;
                        }
                    }
                }

                klicsubjektu = proData.GetValue<int>("Subjekt.PravniSubjekt.Oid", 0, true);
                if (klicsubjektu != 0)
                {
                    using (var ss = SupervisorCore.GetSession())
                    {
                        var nazevReportu = ss.Query<ReportSubjektu>().Where(x => x.Subjekt.Oid == klicsubjektu && x.TypObjektu.Oid == klictypu).Select(x => x.Report.Nazev).FirstOrDefault();
                        if (nazevReportu != null)
                        {
                            return nazevReportu;
                        }
                    }
                }

                // May itself be null when the template has no document report, leaving the caller
                // to use the unnamed layout.
                return proData.GetValue<string>("Sablona.ReportDokladu.Nazev", null, true);
            }
            return null;
        }

    }
}
