/*
 * Extension methods that load HTML into a DevExpress RichEditDocumentServer and regenerate it by
 * walking the document with a DocumentIterator and feeding each element to MyDocumentVisitor.
 * ToHTML handles every subdocument and wraps the combined output in html and body tags.
 * ToEmailFlowHTML builds an email body with a fixed body style, runs one conversion at a time
 * under a shared lock, and returns the input unchanged if the conversion throws.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Torravio.Framework
{
	public static class DokumentHelper
	{
		public static string SimlifyHTML(this string html, string boldLineHTMLTag = null)
		{
			using (var rs = new DevExpress.XtraRichEdit.RichEditDocumentServer())
			{
				rs.HtmlText = html;
				// Returns null when the server exposes no Document.
				return rs.Document?.ToHTML(boldLineHTMLTag);
			}
		}


        public static string ToEmailFlowHTML(this string html)
        {
            // Null, empty or whitespace-only input is returned unchanged without creating a
            // server.
            if (string.IsNullOrWhiteSpace(html))
            {
                return html;
            }

            // EmailFlowHtmlLock is one static object shared by all callers, so concurrent email
            // conversions wait for each other.
            lock (EmailFlowHtmlLock)
            {
                try
                {
                    using var rs = new DevExpress.XtraRichEdit.RichEditDocumentServer();
                    rs.HtmlText = html;
                    var sb = new StringBuilder();
                    sb.AppendLine("<html><body style=\"margin:0;font-family:Calibri,Arial,sans-serif;\">");

                    var ittr = new DevExpress.XtraRichEdit.API.Native.DocumentIterator(rs.Document, true);
                    var visitor = new MyDocumentVisitor { EmailBodyMode = true };
                    while (ittr.MoveNext())
                    {
                        ittr.Current.Accept(visitor);
                    }
                    visitor.Complete();
                    sb.Append(visitor.Buffer);
                    sb.AppendLine("</body></html>");
                    return sb.ToString();
                }
                catch (Exception ex)
                {
                    // On failure the exception is logged and the original HTML is returned, so
                    // callers always get a usable body.
                    SupervisorCore.LogException(ex, LogSeverityEnum.Error);
                    return html;
                }
			}

		}

		private static readonly object EmailFlowHtmlLock = new object();
        public static string ToHTML(this DevExpress.XtraRichEdit.API.Native.Document document, string boldLineHTMLTag = null)
		{
			StringBuilder html = new StringBuilder();

			html.AppendLine("<html xmlns=\"http://www.w3.org/1999/xhtml\">");
			html.AppendLine("<body>");

			// Each subdocument gets a fresh visitor, and their outputs are appended in the order
			// ForEachSubDocument visits them.
			SubDocumentHelper.ForEachSubDocument(document, delegate(DevExpress.XtraRichEdit.API.Native.SubDocument subdoc) 
			{
				StringBuilder local = new StringBuilder();
				var iterator = new DevExpress.XtraRichEdit.API.Native.DocumentIterator(subdoc, true);
				MyDocumentVisitor visitor = new MyDocumentVisitor { boldlinetag = boldLineHTMLTag };
				while (iterator.MoveNext())
				{
					try
					{
							iterator.Current.Accept(visitor);
					}
					catch (Exception ex)
					{
						// An exception from a single element is logged and skipped, and iteration
						// continues with the next element.
						SupervisorCore.LogException(ex, LogSeverityEnum.Error);
					}

				}
				visitor.Complete();
				local.Append(visitor.Buffer.ToString());
				// Empty paragraphs, written as "<p></p>", are removed from the subdocument's
				// output.
				html.Append(local.ToString().Replace("<p></p>", ""));
			});

			html.AppendLine("</body>");
			html.AppendLine("</html>");
			return html.ToString();
		}

	}
}
