// Stand-in for DevExpress.XtraRichEdit.Internal.DocumentFormatsDependencies (DevExpress isn't served).
namespace DevExpress.XtraRichEdit.Internal
{
    public class DocumentFormatsDependencies
    {
        public static readonly DocumentFormatsDependencies Empty = new DocumentFormatsDependencies();
    }
}
