/*
 * Fills a cash document with linked data once the form has loaded. When the form is in Zalozeni or
 * Oprava mode, PoNacti runs NactiZalohy and then NactiEmaily, and each method reads a key list
 * passed in as a form parameter. NactiZalohy gives its keys to the document and then clears them.
 * NactiEmaily links each email message not yet used to the current Doklad and attaches that
 * message's files to the document's folder.
 */
namespace Alvilia.Aplikace;

using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System.Collections.Generic;
using System.Linq;

public class FormDokladPokladniDoklad : FormDoklad<PokladniDoklad>
{
    public FormDokladPokladniDoklad( AXFormTask task = null ) : base(task)
    {
        
    }

    private IEnumerable<int> _KliceZalohovychFakturKNacteni;

    [Parameter]
    public IEnumerable<int> KliceZalohovychFakturKNacteni { get => _KliceZalohovychFakturKNacteni; set => _KliceZalohovychFakturKNacteni = value; }

    private IEnumerable<int> _KliceEmailovychZpravKNacteni;
    [Parameter]
    public IEnumerable<int> KliceEmailovychZpravKNacteni { get => _KliceEmailovychZpravKNacteni; set => _KliceEmailovychZpravKNacteni = value; }

    public void NactiEmaily()
    {
        // Nothing happens unless the key list is non-empty and a Doklad is loaded. A null list and
        // an empty list are treated the same way.
        if( KliceEmailovychZpravKNacteni?.Any() == true && Doklad is not null )
        {
            foreach ( var kliclE in KliceEmailovychZpravKNacteni )
            {
                var emZprava = this.DataSpace.Session.GetObjectByKey<EmailovaZpravaDokladu>(kliclE);
                if( emZprava != null )
                {
                    // If a key appears twice, the first pass links the message and sets
                    // JeVytvorenDoklad. The second pass then finds the flag set and shows the
                    // warning instead.
                    if(emZprava.JeVytvorenDoklad == false )
                    {
                        var souboryEmailu = emZprava.GetAXGUID().Soubory;
                        emZprava.Doklad = Doklad;
                        emZprava.JeVytvorenDoklad = true;
                        emZprava.ForceObjectSaving();

                        // The folder is saved before the loop adds one SouborVeSlozce per email
                        // file. Each new entry reuses the email's existing Soubor object.
                        Doklad.GUID.VytvorSlozkuObjektuPokudPotreba();
                        Doklad.GUID.Slozka.ForceObjectSaving();


                        foreach( var soubor in souboryEmailu )
                        {
                            Doklad.GUID.Slozka.Soubory.Add( new SouborVeSlozce( Doklad.DatovyProstor ) { Soubor = soubor.Soubor } );
                        }
                    } else
                    {
                        SupervisorCore.ShowDialogMessage( "Doklad byl již z této zprávy vytvořený.", "", SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Warning );
                    }
                }
            }
        }
    }

    public void NactiZalohy()
    {
        if( KliceZalohovychFakturKNacteni != null && Doklad != null )
        {
            // NactiPohybyZeZaloh reports problems by writing text into chybaNacitani through the
            // ref parameter. Only non-blank text is shown to the user.
            string chybaNacitani = null;

            Doklad.NactiPohybyZeZaloh( KliceZalohovychFakturKNacteni, ref chybaNacitani );
            // Clearing the keys means a later PoNacti will not load the same advances again.
            KliceZalohovychFakturKNacteni = null;

            if( !string.IsNullOrWhiteSpace( chybaNacitani ) )
            {
                SupervisorCore.ShowDialogMessage( chybaNacitani );
            }
        }
    }

    public override void PoNacti()
    {
        base.PoNacti();

        // Data is attached only while creating or editing. Other edit states load nothing.
        if( StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava )
        {
            NactiZalohy();
            NactiEmaily();
        }
    }
}
