/*
 * Defines a Uloha subclass that sets a fixed caption and supplies a HlaseniZmenZPForm as its form.
 */
using DevExpress.Spreadsheet;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.Xpo;
using System.Windows.Forms;

namespace Alvilia.Aplikace;

public class HlaseniZmenZP : Uloha
{
    public HlaseniZmenZP()
    {
        Caption = "Hromadné oznámení změn pro zdravotní pojišťovny";
    }

    protected override object GetFormInternal()
    {
        // Passes this task into the form, and builds a new form on every call.
        return new HlaseniZmenZPForm(this);
    }
}
