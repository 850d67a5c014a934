/*
 * Builds a dialog for picking an existing CenikNaObdobi to load another price list from. Init adds
 * a lookup over CenikNaObdobi and a Načti button. Clicking the button copies the lookup's
 * selection into VybranyCenik, where a caller can read it, and closes the dialog with true.
 */
using System;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;
public class DialogNacteniCenikuPodleJineho : FormKlasik
{
    private AXLookUpControl cenikyLookup;
    private AXButtonDataField ButtonImport;
    private Alvilia.Aplikace.CenikNaObdobi _VybranyCenik;

    public DialogNacteniCenikuPodleJineho(AXFormTask task = null) : base(task)
    {
    }

    protected override void Init()
    {
        base.Init();
        cenikyLookup = new AXLookUpControl(this, nameof(cenikyLookup));
        cenikyLookup.Caption = "Podle ceníku";
            // Class info is read through DataSpace.Session, so a session must exist when Init
            // runs.
            cenikyLookup.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(CenikNaObdobi));
            cenikyLookup.DataMemberInfo = new Torravio.Framework.AXMemberInfo(typeof(CenikNaObdobi));
        cenikyLookup.AlwaysEditable = true;
        Add(cenikyLookup);


        ButtonImport = new AXButtonDataField(this);
        ButtonImport.Name = nameof(ButtonImport);
        ButtonImport.Caption = "Načti";
        Add(ButtonImport);
        ButtonImport.Clicked += this.ButtonImport_Clicked;
    }


    public override string GetCaption()
    {
        return "Načtení podle jiného ceníku";
    }

    public override string SerializationType
    {
        get
        {
            return base.SerializationType;
        }
    }


    private void ButtonImport_Clicked(object? sender, EventArgs e)
    {
            // If nothing is selected, or the data is not a CenikNaObdobi, VybranyCenik keeps its
            // previous value, null on a fresh dialog. The dialog still closes with true, so a true
            // result alone does not mean a price list was chosen.
            if (cenikyLookup.Data is CenikNaObdobi dCenik)
            {
                this.VybranyCenik = dCenik;
            }
            this.Close(true);
    }

    public CenikNaObdobi VybranyCenik
    {
        get
        {
            return this._VybranyCenik;
        }
        set
        {
            this._VybranyCenik = value;
        }
    }
}
