/*
 * A color repository item whose GetDisplayText returns null for every format and edit value
 * instead of a formatted color text.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace Torravio.Win.Controls
{
    public partial class AXColorRepositoryEdit : DevExpress.XtraEditors.Repository.RepositoryItemColorEdit
    {
        public override string? GetDisplayText(FormatInfo format, object? editValue)
        {
            return null;
        }
    }
}
