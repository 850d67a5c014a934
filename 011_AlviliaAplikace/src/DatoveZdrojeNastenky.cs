/*
 * Holds static state shared across this partial class: a public flag that starts off, and a
 * private field that only members of this class can reach.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.XtraRichEdit;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Windows.Forms;
using static System.Windows.Forms.VisualStyles.VisualStyleElement.TrackBar;

namespace Alvilia.Aplikace
{
    public static partial class DatoveZdrojeNastenky
    {
        /// <summary>
        /// Public and not readonly, so any caller can switch it at run time.
        /// </summary>
        public static bool IsLoadingEnabled = false;

        /// <summary>
        /// Has no initializer, so it holds its type's default value until something assigns it.
        /// </summary>
        private static AXSpace DataSpace;
    }
}
