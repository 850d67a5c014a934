using DevExpress.XtraReports.UI;
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace.Forms
{
    /// <summary>
    /// Náhled dat v editovaném formuláři.
    /// </summary>
    public class NahledSestavyControl : AXControl
    {
        private AXReport _Report;

        /// <summary>
        /// Třída NahledSestavyControl.
        /// </summary>
        public NahledSestavyControl(AXForm form, string name = null) 
            : base(form, name)
        {
        }

        /// <summary>
        /// Data pro sestavu.
        /// </summary>
        [AXBindable("Report")]
        public AXReport Report
        {
            get
            {
                // The value is read and written through the member-value helpers instead of the
                // field directly, so the "Report" binding declared above stays involved.
                return GetMemberValue(ref _Report);
            }
            set
            {
                SetMemberValue(value, ref _Report);
            }
        }
    }
}
