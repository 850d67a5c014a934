/*
 * Fills an existing issue document with one product movement per item of the chosen bill of
 * materials, scaled by a number of products. Init builds lookups for the movement type, the
 * warehouse and the bill of materials, plus a quantity spinner and a load button. The button
 * handler copies the chosen values onto each new movement and then closes the dialog. The caller
 * must assign doklad before the button is clicked.
 */
using System;
using System.Linq;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace;

public class DialogNacteniZKusovniku : Alvilia.Aplikace.Forms.FormKlasik
{
    /// <summary>
    /// Target document; the handler sets its description and adds movements to it, so it must not
    /// be null when a bill of materials is selected.
    /// </summary>
    public Vydejka doklad;
    private AXLookUpControl dpLookup;
    private AXLookUpControl kusovnikLookup;
    private AXLookUpControl skladLookup;

    private AXSpinControl PocetVyrobkuSpin;

    private AXButtonDataField ButtonNacist;

    public DialogNacteniZKusovniku(Torravio.Framework.AXFormTask task = null)
        : base(task)
    {
     
    }
    
    protected override void Init()
    {
        base.Init();

        ReadOnly = false;

        dpLookup = new AXLookUpControl(this, "dpLookup");
        dpLookup.Caption = "DP";
        dpLookup.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(DruhPohybuMaterialu));
        dpLookup.DataMemberInfo = new AXMemberInfo(typeof(DruhPohybuMaterialu));
        dpLookup.AlwaysEditable = true;
        Add(dpLookup);

        skladLookup = new AXLookUpControl(this, "skladLookup");
        skladLookup.Caption = "Sklad";
        skladLookup.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(Sklad));
        skladLookup.DataMemberInfo = new AXMemberInfo(typeof(Sklad));
        skladLookup.AlwaysEditable = true;
        Add(skladLookup);

        kusovnikLookup = new AXLookUpControl(this, "kusovnikLookup");
        kusovnikLookup.Caption = "Kusovník";
        kusovnikLookup.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(Kusovnik));
        kusovnikLookup.DataMemberInfo = new AXMemberInfo(typeof(Kusovnik));
        kusovnikLookup.AlwaysEditable = true;
        Add(kusovnikLookup);

        PocetVyrobkuSpin = new AXSpinControl(this, "PocetVyrobkuSpin");
        PocetVyrobkuSpin.Caption = "Počet výrobků";
        PocetVyrobkuSpin.Mask = "n0";
        PocetVyrobkuSpin.AlwaysEditable = true;
        // Defaults to one product, so quantities equal the per-item amounts unless the user
        // changes it.
        PocetVyrobkuSpin.Data = 1;
        Add(PocetVyrobkuSpin);
       
        ButtonNacist = new AXButtonDataField(this, null) { Name = "ButtonNacist" };
        ButtonNacist.Caption = "Načti";
        Add(ButtonNacist);
        ButtonNacist.Clicked += ButtonNacist_Clicked;
    }

    public override string SerializationType => base.SerializationType;

    /// <summary>
    /// Without a bill of materials it shows an error and leaves the dialog open. Otherwise it adds
    /// a movement for every item and closes, and clicking again in a later session adds another set
    /// rather than replacing the first.
    /// </summary>
    private void ButtonNacist_Clicked(object sender, EventArgs e)
    {
        if (kusovnikLookup.Data is Kusovnik)
        {
            var K = (Kusovnik)kusovnikLookup.Data;
            doklad.Popis = String.Format("Kusovník {0} - {1}", K.Kod, K.Nazev);

            DruhPohybuMaterialu? DP = null;
            int pocetVyrobku = 1;

            // If the spinner's value is not an int, for example null, the count stays 1.
            if (PocetVyrobkuSpin.Data is int)
            {
                pocetVyrobku = (int)PocetVyrobkuSpin.Data;
            }

            if (dpLookup.Data is DruhPohybuMaterialu)
            {
                DP = (DruhPohybuMaterialu)dpLookup.Data;
            }

            Sklad? sklad = null;
            if (skladLookup.Data is Sklad)
            {
                sklad = (Sklad)skladLookup.Data;
            }
            
            // Items are queried from the dialog's data space by matching the bill's Oid.
            var radky = DataSpace.Query<PolozkaKusovniku>().Where(x => x.Kusovnik.Oid == K.Oid);

            foreach(var radek in radky)
            {
                // Each movement is created in the document's own session so it can be added to
                // that document's collection.
                PohybProduktu noveMaterialovyPohyb = new PohybProduktu(doklad.Session);                
                doklad.PohybyProduktu.Add(noveMaterialovyPohyb);

                // The movement type and warehouse are optional: when none is chosen, the property
                // is left as the new movement set it.
                if (DP is not null)
                {
                    noveMaterialovyPohyb.DP = DP;
                }
                if (sklad is not null)
                {
                    noveMaterialovyPohyb.Sklad = sklad;
                }

                noveMaterialovyPohyb.Produkt = radek.Komponenta;
                // Quantity is the gross amount times the item count times the number of products.
                // Example: gross 0.5, count 4 and 3 products give 6.
                noveMaterialovyPohyb.Mnozstvi = radek.MnozstviHrube * radek.Pocet * pocetVyrobku;
            }
            Close(true);
        }
        else
        {
            SupervisorCore.ShowDialogMessage($"Chyba - nezadán kusovník");
        }
    }
}
