/*
 * Task shown as the stock-cards list. Only the name and caption are set here. All list behaviour
 * comes from FormKnihaSkladovychPolozek, which is created without an owning task.
 */
using System.Linq.Expressions;
using Alvilia.Aplikace.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Data;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace Alvilia.Aplikace;

public class KnihaSkladovychPolozek : Uloha
{
    public KnihaSkladovychPolozek()
    {
        Name    = nameof(KnihaSkladovychPolozek);
        Caption = "Skladové karty";
    }

    protected override object GetFormInternal()
    {
        return new FormKnihaSkladovychPolozek(null);
    }
}
