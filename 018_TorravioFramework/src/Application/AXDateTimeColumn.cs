/*
 * Grid column whose IsWithTime flag is derived from the display mask that the view's metadata
 * reports for its field. The flag is recomputed after base handling whenever FieldName or Mask
 * changes, or on a reset.
 */
using Torravio.Framework.Core;

namespace Torravio.Framework.Application
{
    public class AXDateTimeColumn : AXColumnBase
    {
        private bool _IsWithTime;

        public AXDateTimeColumn(AXForm form, string name = null) : base(form, name)
        {
        }

        public bool IsWithTime
        {
            get { return GetMemberValue("IsWithTime", ref _IsWithTime); }
            set { SetMemberValue("IsWithTime", value, ref _IsWithTime); }
        }

        protected override void OnAXObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            base.OnAXObjectChanged(sender, e);
            if (e.IsResetOrPropertyName(new[] { "FieldName", "Mask" }))
            {
                // Without a view (a column not yet added to one) or its metadata, IsWithTime keeps its earlier value.
                if (View?.DataSourceMetadata != null)
                {
                    // Only the date-only masks "d" and "D" yield false. Any other mask, including
                    // null or "g", yields true.
                    IsWithTime = View.DataSourceMetadata.GetMask(FieldName) != "d" && View.DataSourceMetadata.GetMask(FieldName) != "D";
                }
            }
        }
    }
}
