/*
 * Form for checking or repairing stock cards. Both buttons call BLSklady.OpravSkladoveKarty with a
 * boolean and a ref protocol string. The check button passes false and the repair button passes
 * true. Each shows the returned protocol in the memo, or "OK" when the protocol comes back null or
 * blank.
 */
using System;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using DevExpress.Data;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace Alvilia.Aplikace;

public class PrepocetSkladovychKaretForm : FormKlasik
{
    private AXMemoDataField MemoDataFieldProtokol;

    public PrepocetSkladovychKaretForm(Torravio.Framework.AXFormTask task = null)
        : base(task)
    {
    }


    protected override void Init()
    {
        base.Init();
        var button1 = new AXButtonDataField(this, "kontrolaButton");
        button1.Caption = "Zkontroluj";
        button1.Name = "kontrolaButton";
        Add(button1);
        button1.Clicked += kontrolaButton_Clicked;

        var button2 = new AXButtonDataField(this, "opravaButton");
        button2.Caption = "Oprav karty";
        button2.Name = "opravaButton";
        Add(button2);
        button2.Clicked += opravaButton_Clicked;
        MemoDataFieldProtokol =new AXMemoDataField(this, "MemoDataFieldProtokol");
        MemoDataFieldProtokol.Caption = "Protokol";
        Add(MemoDataFieldProtokol);
    }

    private void opravaButton_Clicked(object sender, EventArgs e)
    {
        string protokol = null;
        // The protocol starts as null, so the memo shows "OK" unless the call fills it in.
        BLSklady.OpravSkladoveKarty(true, ref protokol);
        MemoDataFieldProtokol.Data = string.IsNullOrWhiteSpace(protokol)?"OK":protokol;
           
    }

    private void kontrolaButton_Clicked(object sender, EventArgs e)
    {
        string protokol = null;
        BLSklady.OpravSkladoveKarty(false, ref protokol);
        MemoDataFieldProtokol.Data = string.IsNullOrWhiteSpace(protokol)?"OK":protokol;
    }
}
