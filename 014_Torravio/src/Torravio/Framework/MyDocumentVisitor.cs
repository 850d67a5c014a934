/*
 * Builds an HTML string from a DevExpress rich-edit document by acting as its visitor: paragraph
 * start and end visits bracket the text, hyperlink and picture visits, which all write into a
 * per-paragraph builder. Each finished paragraph is post-processed and appended to Buffer, and
 * Complete must be called after the walk to close a list left open. EmailBodyMode switches to
 * margin-free paragraphs, inline-styled text runs and images; otherwise only bold is kept and
 * whitespace-only runs are dropped.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using DevExpress.XtraRichEdit.API.Native;

namespace Torravio.Framework
{
    public class MyDocumentVisitor : IDocumentVisitor
    {
        /// <summary>
        /// HTML of the current paragraph; it is replaced at each paragraph start, so text, link and
        /// image visits depend on a paragraph start having come first.
        /// </summary>
        private StringBuilder parBuilder;
        /// <summary>
        /// Closing tag chosen at paragraph start, "&lt;/li&gt;" for list items and "&lt;/p&gt;"
        /// otherwise.
        /// </summary>
        private string paragrafend;
        /// <summary>
        /// True while a "&lt;ul&gt;" has been written and its "&lt;/ul&gt;" has not.
        /// </summary>
        private bool liststarted;
        /// <summary>
        /// When set, a paragraph made of exactly one bold run is written as an element with this
        /// tag name instead of a paragraph.
        /// </summary>
        public string boldlinetag { get; set; }
        public StringBuilder Buffer { get; set; } = new StringBuilder();
        public bool EmailBodyMode { get; set; }


        #region #Visitor_Members
        public void Visit(DocumentBookmarkStart bookmarkStart)
        {

        }
        public void Visit(DocumentBookmarkEnd bookmarkEnd)
        {

        }
        public void Visit(DocumentCommentStart commentStart)
        {

        }
        public void Visit(DocumentCommentEnd commentEnd)
        {

        }
        public void Visit(DocumentFieldCodeStart fieldCodeStart)
        {

        }
        public void Visit(DocumentFieldCodeEnd fieldCodeEnd)
        {

        }
        public void Visit(DocumentFieldResultEnd fieldResultEnd)
        {

        }
        public void Visit(DocumentHyperlinkStart hyperlinkStart)
        {
            DocumentHyperlink link = (DocumentHyperlink)hyperlinkStart;
            // The URI is HTML-encoded so a quote in it cannot end the href attribute.
            parBuilder.Append($"<a href=\"{WebUtility.HtmlEncode(link.NavigateUri)}\" style=\"color:blue;\">");
        }
        public void Visit(DocumentHyperlinkEnd hyperlinkEnd)
        {
            parBuilder.Append("</a>");
        }
        public void Visit(DocumentInlinePicture inlinePicture)
        {
            AppendImage(inlinePicture.Uri, inlinePicture.ActualSize.Width, inlinePicture.ActualSize.Height);
        }
        public void Visit(DocumentParagraphEnd paragraphEnd)
        {
            parBuilder.Append(paragrafend);
            string paragraph = parBuilder.ToString();

            // An empty email paragraph gets a non-breaking space so it is not written as an empty
            // element.
            if (EmailBodyMode && paragraph == "<p style=\"margin:0;\"></p>")
            {
                paragraph = "<p style=\"margin:0;\">&nbsp;</p>";
            }

            // Empty plain paragraphs are dropped, but an empty "<li></li>" does not match and is
            // kept.
            if (paragraph != "<p></p>")
            {
                if (!(boldlinetag is null))
                {
                    // Splitting "<p><b>Title</b></p>" on "<b>" gives "<p>" and "Title</b></p>",
                    // two entries; a second bold run would give three, so mixed lines stay
                    // paragraphs.
                    if (paragraph.StartsWith("<p><b>") &&
                    paragraph.EndsWith("</b></p>") &&
                    paragraph.Split(new String[] { "<b>" }, StringSplitOptions.RemoveEmptyEntries).Count() == 2)
                    {
                        paragraph = paragraph.Replace("<p><b>", $"<{boldlinetag}>").Replace("</b></p>", $"</{boldlinetag}>");
                    }
                }

                // Runs after the heading check, which looks for the "<b>" form.
                paragraph = paragraph.Replace("<b>", "<strong>").Replace("</b>", "</strong>");
                Buffer.AppendLine(paragraph);
            }
        }
        public void Visit(DocumentParagraphStart paragraphStart)
        {
            parBuilder = new StringBuilder();

            // Every numbered or bulleted paragraph is rendered as a bullet list item.
            if (paragraphStart.ParagraphProperties.NumberingListIndex >= 0)
            {
                if (!liststarted)
                {
                    // The opening tag goes into the paragraph builder, so it is emitted with the
                    // first item, while the closing tag below goes straight to Buffer ahead of the
                    // next plain paragraph.
                    parBuilder.AppendLine("<ul>");
                    liststarted = true;
                }
                parBuilder.Append("<li>");
                paragrafend = "</li>";
            }
            else
            {
                if (liststarted)
                {
                    Buffer.AppendLine("</ul>");
                    liststarted = false;
                }

                parBuilder.Append(EmailBodyMode ? "<p style=\"margin:0;\">" : "<p>");
                paragrafend = "</p>";
            }
        }
        public void Visit(DocumentPicture picture)
        {
            // No size is passed here, so the image gets no width or height attributes.
            AppendImage(picture.Uri, 0, 0);
        }
        public void Visit(DocumentRangePermissionStart rangePermissionStart)
        {

        }
        public void Visit(DocumentRangePermissionEnd rangePermissionEnd)
        {

        }
        public void Visit(DocumentSectionStart sectionStart)
        {

        }
        public void Visit(DocumentSectionEnd sectionEnd)
        {

        }
        public void Visit(DocumentTableCellBorder cellBorder)
        {

        }
        public void Visit(DocumentTextBox textBox)
        {

        }
        public void Visit(DocumentText text)
        {
            // Email mode keeps whitespace-only runs, such as spaces between differently styled
            // runs.
            if (EmailBodyMode)
            {
                if (!string.IsNullOrEmpty(text.Text))
                {
                    AppendEmailText(text);
                }
                return;
            }

            if (!String.IsNullOrWhiteSpace(text.Text))
            {
                string content = WebUtility.HtmlEncode(text.Text);
                if (text.TextProperties.FontBold)
                {
                    parBuilder.Append($"<b>{content}</b>");
                }
                else
                {
                    parBuilder.Append(content);
                }
            }
        }
        /// <summary>
        /// Closes a list that ran to the end of the document, since no later plain paragraph did
        /// so.
        /// </summary>
        public void Complete()
        {
            if (liststarted)
            {
                Buffer.AppendLine("</ul>");
                liststarted = false;
            }
        }

        private void AppendEmailText(DocumentText text)
        {
            ReadOnlyTextProperties properties = text.TextProperties;
            List<string> styles = new List<string>();

            if (!string.IsNullOrWhiteSpace(properties.FontName))
            {
                styles.Add($"font-family:'{WebUtility.HtmlEncode(properties.FontName)}'");
            }

            if (properties.FontSize > 0)
            {
                // Invariant culture keeps a dot separator: 10.5 becomes "10.5pt" and 12 becomes
                // "12pt".
                styles.Add($"font-size:{properties.FontSize.ToString("0.##", CultureInfo.InvariantCulture)}pt");
            }

            // Fully transparent colours are skipped; opaque red becomes "#FF0000".
            if (!properties.ForeColor.IsEmpty && properties.ForeColor.A > 0)
            {
                styles.Add($"color:#{properties.ForeColor.R:X2}{properties.ForeColor.G:X2}{properties.ForeColor.B:X2}");
            }

            if (properties.FontBold)
            {
                styles.Add("font-weight:bold");
            }

            if (properties.FontItalic)
            {
                styles.Add("font-style:italic");
            }

            if (properties.UnderlineType != UnderlineType.None)
            {
                styles.Add("text-decoration:underline");
            }

            // Any U+00A0 left after encoding is written as the named entity.
            string content = WebUtility.HtmlEncode(text.Text).Replace("\u00A0", "&nbsp;");

            if (styles.Count == 0)
            {
                parBuilder.Append(content);
            }
            else
            {
                parBuilder.Append($"<span style=\"{string.Join(";", styles)}\">{content}</span>");
            }
        }

        private void AppendImage(string uri, int widthInTwips, int heightInTwips)
        {
            // Outside email mode, images are left out of the output.
            if (!EmailBodyMode || string.IsNullOrWhiteSpace(uri))
            {
                return;
            }

            // Divides by 15 because 1440 twips per inch at 96 pixels per inch gives 15 twips per
            // pixel, so 1500 becomes 100 px; size attributes are written only when both results
            // are positive.
            int widthInPixels = widthInTwips > 0 ? (int)Math.Round(widthInTwips / 15.0) : 0;
            int heightInPixels = heightInTwips > 0 ? (int)Math.Round(heightInTwips / 15.0) : 0;
            string sizeAttributes = widthInPixels > 0 && heightInPixels > 0
                ? $" width=\"{widthInPixels}\" height=\"{heightInPixels}\""
                : string.Empty;

            parBuilder.Append($"<img src=\"{WebUtility.HtmlEncode(uri)}\"{sizeAttributes} style=\"display:block;max-width:100%;height:auto;\" />");
        }

        /// <summary>
        /// The remaining visits add nothing to the output.
        /// </summary>
        public void Visit(DocumentCheckBox checkBox)
        {
        }

        public void Visit(DocumentFootnoteReference footnoteReference)
        {
        }

        public void Visit(DocumentEndnoteReference endnoteReference)
        {
        }

        public void Visit(DocumentFootnoteEmptyReference footnoteEmptyReference)
        {
        }

        public void Visit(DocumentEndnoteEmptyReference endnoteEmptyReference)
        {
        }

        public void Visit(DocumentFootnoteCustomMark footnoteCustomMark)
        {
        }

        public void Visit(DocumentEndnoteCustomMark endnoteCustomMark)
        {
        }
        #endregion #Visitor_Members
    }
}
