using System;

namespace Torravio.Framework
{
    /// <summary>
    /// Runs an action for the sub-documents of a rich-text document whose content makes up its text: its
    /// main body.
    /// </summary>
    public static class SubDocumentHelper
    {
        public static void ForEachSubDocument(DevExpress.XtraRichEdit.API.Native.Document document, Action<DevExpress.XtraRichEdit.API.Native.SubDocument> action)
        {
            if (document != null)
                action(document);
        }
    }
}
