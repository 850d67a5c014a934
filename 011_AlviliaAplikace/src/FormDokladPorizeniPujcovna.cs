/*
 * Extends the form for PorizeniPujcovna documents with three behaviours. A print action opens
 * FormTiskDokladuPorizeniPujcovny for the selected objects. Row insertion in the rows grid places
 * the new row directly after the focused one and copies that row's product and price. In create or
 * edit mode, the form loads one receipt whose Oid was passed as a parameter. Insertion handling
 * works only after OnAfterLoaded has subscribed the grid handler.
 */
namespace Alvilia.Aplikace;

using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Linq;

public class FormDokladPorizeniPujcovna : FormDoklad<PorizeniPujcovna>
{
    public FormDokladPorizeniPujcovna( AXFormTask task = null ) : base( task )
    {

    }

    public override void GenerujMenu()
    {
        base.GenerujMenu();

        // The returned button is enabled explicitly, so the print action is available in every
        // edit state.
        var tlac = PridejTlacitkoAkce( "Vytisknout skladové doklady", souhrnnyTiskDokladu_clicked, "PrintDialog" );
        ( tlac as AXLink ).Enabled = true;
    }

    private void souhrnnyTiskDokladu_clicked( object sender , EventArgs e )
    {
        var tiskoveMenu = new FormTiskDokladuPorizeniPujcovny();
        // Run is called before NastavData and Show, so the print form is set up before it receives
        // the selected data objects.
        tiskoveMenu.Run();
        tiskoveMenu.NastavData( SelectedDataObjects );
        tiskoveMenu.Show();
    }


    protected override void OnAfterLoaded( object sender , EventArgs e )
    {
        base.OnAfterLoaded( sender , e );

        var localControls = new IAXComponent[ Components.Count ];
        Components.CopyTo( localControls , 0 );


        // MainPane is loaded first so that its Controls exist when they are scanned for the rows
        // grid.
        MainPane.LoadIfNeeded();
        foreach( var AXform in this.MainPane.Controls )
        {

            // A grid qualifies either by its field name "radky" or by having RadekPorizeniPujcovny
            // as its data type.
            if( AXform is AXViewerControl espresso && ( espresso.FieldName == "radky" || espresso.DataSourceMetadata?.DataType == typeof( RadekPorizeniPujcovny ) ) )
            {
                espresso.FocusedView.BeforeDataInserted += FocusedView_BeforeDataInserted;
            }
        }
    }

    private void FocusedView_BeforeDataInserted( object sender , AXColumnsView.GridViewerDataManipulationEventArgs e )
    {
        var predRadek = ( sender as AXColumnsView ).FocusedDataObject as RadekPorizeniPujcovny;
        if( predRadek != null && e.Data is RadekPorizeniPujcovny novyM )
        {
            // Example: if the focused row has CisloRadku 3, then novyRadek is 4. Existing rows 4
            // and 5 become 5 and 6, and the new row takes 4. Without a focused row, or if the
            // inserted data is another type, nothing changes.
            var novyRadek = predRadek.CisloRadku + 1;

            // ToList takes a snapshot of the matching rows before their numbers are incremented.
            var radkyProPrectu = predRadek.Hlavicka.Radky.Where( x => x.CisloRadku >= novyRadek ).ToList();
            foreach( var radek in radkyProPrectu )
            {
                radek.CisloRadku++;
            }

            novyM.CisloRadku = novyRadek;
            novyM.ProduktZbozi = predRadek.ProduktZbozi;
            novyM.Cena = predRadek.Cena;
        }
    }

    private int _OidPrijemkyKNacteni;
    [Parameter]
    public int OidPrijemkyKNacteni { get => _OidPrijemkyKNacteni; set => _OidPrijemkyKNacteni = value; }

    public override void PoNacti()
    {
        base.PoNacti();
        if( StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava )
        {
            NactiPrijemku();
        }
    }

    public void NactiPrijemku()
    {
        //nacteni
        if( OidPrijemkyKNacteni > 0 && Doklad != null )
        {
            string chybaNacitani = null;

            Doklad.NactiPrijemku( OidPrijemkyKNacteni , ref chybaNacitani );
            // Resetting the Oid to 0 stops a later PoNacti from loading the same receipt again.
            // Only positive values are ever loaded.
            OidPrijemkyKNacteni = 0;

            if( !string.IsNullOrWhiteSpace( chybaNacitani ) )
            {
                SupervisorCore.ShowDialogMessage( chybaNacitani );
            }
        }
    }
}
