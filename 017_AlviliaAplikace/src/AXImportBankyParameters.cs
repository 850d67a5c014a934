/*
 * Holds the text and whole-number settings handed to an AXTask, on top of the empty
 * AXTaskParameters base.
 */
namespace Alvilia.Aplikace
{
    public class AXImportBankyParameters : AXTaskParameters
    {
        public string Token { get; set; }

        public string Url { get; set; }
    
        public string PdfUrl { get; set; }
        public int RokVypisu { get; set; }
        public int CisloVypisu { get; set; }

    }
}
