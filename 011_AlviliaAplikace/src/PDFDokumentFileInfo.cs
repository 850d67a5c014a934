/*
 * Describes one document file by name, extension, URL and local path, and classifies it by its
 * extension. It decides whether the file is an image, whether it can be sent to AI invoice
 * extraction, and which icon path to show. It also builds full and shortened display names, and
 * lists the extensions that can be previewed.
 */
using Torravio.Framework;
using Torravio.Graphics;
using DevExpress.Pdf;
using DevExpress.XtraReports.UI;
using System;
using System.Linq;

namespace Alvilia.Aplikace
{
    public class PDFDokumentFileInfo
    {
        public string Url { get; set; }
        public string LocalPath { get; set; }
        public string Nazev { get; set; }
        public string Pripona { get; set; }
        public bool JeObrazek
        {
            get
            {
                // The extension is lower-cased, but a leading dot is not stripped here, unlike in
                // JeAiPodporovany.
                return DokumentyHelper.PriponyObrazku.Contains(Pripona?.ToLower());
            }
        }

        /// <summary>
        /// Přípony, které lze poslat do AI extrakce faktury.
        /// </summary>
        public static readonly string[] AiInvoiceExtensions =
        {
            "pdf", "png", "jpg", "jpeg", "tif", "tiff", "bmp",
            "xls", "xlsx", "csv", "tsv",
            "doc", "docx", "rtf", "odt",
            "eml", "txt", "xml", "html", "htm"
        };

        /// <summary>
        /// Přípony, pro které dokážeme vygenerovat náhled.
        /// </summary>
        public static readonly string[] PriponyNahledu =
        {
            "pdf", "xml", "isdoc", "isdocx", "xls", "xlsx", "csv", "doc", "docx", "eml"
        };

        public bool JeAiPodporovany
        {
            get
            {
                // The leading dot is trimmed and case is ignored, so ".PDF" and "pdf" both match.
                // A null Pripona does not match.
                return AiInvoiceExtensions.Contains(Pripona?.TrimStart('.'), StringComparer.OrdinalIgnoreCase);
            }
        }

        public string ToShortString()
        {
            string n = Nazev;
            // Names longer than 12 characters are cut to 10 and followed by "...". For example,
            // "Dodaci_list_abcd" (16 characters) becomes "Dodaci_lis...". Names of 11 or 12
            // characters stay whole. A null name skips the cut.
            if (n?.Length > 12)
            {
                n = n.Substring(0, 10)+"...";
            }
            return n + "." + Pripona;
        }

        public override string ToString()
        {
            return Nazev + "." + Pripona;
        }

        public string image
        {
            get
            {
                // Non-image files get the PDF export icon path; images get the image action icon
                // path.
                if (!JeObrazek)
                {
                    return "export/exporttopdf";
                }

                return "icon%20builder/actions_image";

            }
        }
    }
}
