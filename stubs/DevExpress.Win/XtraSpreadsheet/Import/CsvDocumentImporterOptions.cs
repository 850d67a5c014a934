// Stand-in for DevExpress.XtraSpreadsheet.Import.CsvDocumentImporterOptions (DevExpress isn't served):
// how a CSV or text file is read into a workbook.
using System.Globalization;
using System.Text;

namespace DevExpress.XtraSpreadsheet.Import
{
    public class CsvDocumentImporterOptions
    {
        public CsvDocumentImporterOptions(char delimiter) { Delimiter = delimiter; }
        public Encoding Encoding { get; set; }
        public bool AutoDetectEncoding { get; set; } = true;
        public char Delimiter { get; set; }
        public bool AutoDetectDelimiter { get; set; }
        public CultureInfo Culture { get; set; }
    }
}
