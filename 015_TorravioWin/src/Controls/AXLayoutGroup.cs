/*
 * Layout group that translates its caption with SupervisorCore.Translate each time Text is read,
 * except while the owning LayoutKlasik reports IsSerializing. In that case it returns the stored
 * text, so a saved layout keeps the untranslated caption. Setting Text stores the value unchanged.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win.Interfaces;
using DevExpress.Utils;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Registrator;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Torravio.Win.Controls
{
    public class AXLayoutGroup : LayoutControlGroup
    {
        public AXLayoutGroup() : base()
        {
        }

        public AXLayoutGroup(LayoutGroup lg) : base(lg)
        {
        }

        public override string Text
        {
            get
            {
                // An owner that is null, or that is not a LayoutKlasik, counts as not serializing,
                // so the caption is translated.
                if (!((Owner as LayoutKlasik)?.IsSerializing ?? false))
                {
                    return SupervisorCore.Translate(base.Text);
                }

                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }
    }
}
