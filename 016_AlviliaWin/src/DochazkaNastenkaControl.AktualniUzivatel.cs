/*
 * Two predicates check whether a UzivatelDochazkyNast entry has the same Oid as the control's
 * uzivatel field.
 */
using Alvilia.Aplikace;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;

using System.Windows.Forms;
using DevExpress.XtraScheduler;
using DevExpress.Xpo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;

namespace Alvilia.Win
{
    public partial class DochazkaNastenkaControl : DevExpress.XtraEditors.XtraUserControl, IPrubehSmenyProvider
    {
        /// <summary>
        /// Compares by Oid, so a separate instance with the same Oid still matches; uzivatel must
        /// be set first.
        /// </summary>
        private bool AktualniUzivatel(UzivatelDochazkyNast x)
        {
            return x.Oid == uzivatel.Oid;
        }

        /// <summary>
        /// Uses the same Oid comparison as AktualniUzivatel.
        /// </summary>
        private bool AktualniUzivatel1(UzivatelDochazkyNast x)
        {
            return x.Oid == uzivatel.Oid;
        }
    }
}
