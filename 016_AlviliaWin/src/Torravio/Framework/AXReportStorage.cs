/*
 * Adapts a wrapped AxResportStorage to DevExpress report storage by forwarding data and URL checks
 * to it and listing its items as sorted URL choices.
 */
using DevExpress.XtraReports.Extensions;
using Alvilia.Aplikace;
using System.ComponentModel;
using System.Linq;

namespace Torravio.Framework
{
    public class AXReportStorage: ReportStorageExtension
    {
        AxResportStorage storage = null;


        public AXReportStorage(AxResportStorage storage)
        {
            this.storage = storage;
        }

        public override bool CanSetData(string url) { return storage.CanSetData(url);  }

        public override byte[] GetData(string url) { return storage.GetData(url); }

        public override bool IsValidUrl(string url) { return storage.IsValidUrl(url); }

        public override string[] GetStandardUrls(ITypeDescriptorContext context)
        {
            // Each URL is Varianta and Nazev joined by one space, so Varianta "A" with Nazev "X"
            // yields "A X"; results sort with the default string comparer.
            return storage.Items.Select(x => x.Varianta + " " + x.Nazev).OrderBy(x => x).ToArray();
        }

        /// <summary>
        /// Returning true makes the designer offer the GetStandardUrls list.
        /// </summary>
        public override bool GetStandardUrlsSupported(ITypeDescriptorContext context) { return true; }
    }
}
