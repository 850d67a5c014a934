/*
 * Document viewer subclass whose only change sets Name to "PDFSimpleViewer".
 */
namespace Alvilia.Win
{
    public class PDFSimpleViewer : DocumentViewer
    {
        public PDFSimpleViewer()
        {
            this.Name = "PDFSimpleViewer";
        }
    }
}
