using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System.Collections.Generic;

namespace Alvilia.Aplikace
{
    /// <summary>Akce vazeb se používá pro příkazy z tlačítek s ikonkami nebo položek v rozbalovacích seznamech, 
    /// která otevírá vlastní okno</summary>
    [AXProxy]
    public abstract class AkceVazbyJina : AkceMeziEditovatelnymiFormy
    {
        /// <summary>Otevře okno akce a pokud jde o <see cref="IAkceForm"/>, předá mu 
        /// <see cref="DejVybranaDataVolajicihoPrvku">data volajícího prvku</see>. Následně metoda vrací otevřené okno</summary>
        /// <param name="zPrvku">Zdroj požadavku na spuštění akce</param>
        /// <param name="sParametry">Seznam parametrů příkazu</param>
        /// <returns>Instance <see cref="AXForm"/> otevřeného okna</returns>
        protected override IAXInteractive? SpuseniAkce(IAXInteractive zPrvku, params object[] sParametry)
        {
            AXForm? form = DejFormAkce(zPrvku, sParametry);
            // Run gets the command parameters first, and the selected data are passed only after
            // it, so the form must not rely on its filter inside Run.
            form?.Run(sParametry);
            if (form is IAkceForm akceForm)
            {
                // Only forms implementing IAkceForm receive the selection; any other form is
                // returned as opened.
                akceForm.SetFiltr(DejVybranaDataVolajicihoPrvku());
            }
            return form;
        }

        /// <summary>Metoda vrací instanci okna, které se má otevřít, po spuštění této akce</summary>
        public abstract AXForm? DejFormAkce(IAXInteractive zPrvku, object[] sParametry);

        /// <summary>Pokud je volajícím prvkem <see cref="TlacitkoMenuAkce"/>, sleduje změny jeho viditelnosti 
        /// a aktualizuje data</summary>
        protected override void AfterCreatorSet()
        {
            base.AfterCreatorSet();
            if (Creator is TlacitkoMenuAkce tlacitko)
            {
                // Same visibility tracking as in AkceVazby; the subscription is never removed
                // here.
                tlacitko.ObjectChanged += PojmenovanaAkceVazby_ObjectChanged;
                // The button may already be visible, in which case no change event would arrive to
                // trigger the first refresh.
                ZmenData();
            }
        }

        /// <summary>Po nastavení formuláře, s nímž akce pracuje, aktualizuje data</summary>
        protected override void AfterInteractingObjectSet()
        {
            base.AfterInteractingObjectSet();
            if (InteractingObject != null)
            {
                // A null form is skipped because there is nothing to pass the selection to.
                ZmenData();
            }
        }

        /// <summary>Obsluha změny tlačítka; pokud se změnila jeho viditelnost a tlačítko je viditelné, aktualizuje data</summary>
        private void PojmenovanaAkceVazby_ObjectChanged(object? sender, IAXObjectChangedEventArgs e)
        {
            if (e.IsResetOrPropertyName(nameof(TlacitkoMenuAkce.Visible)) && Creator is TlacitkoMenuAkce tlacitko && tlacitko.Visible)
            {
                ZmenData();
            }
        }

        /// <summary>Pokud je volající tlačítko viditelné, aktualizuje vybraná data</summary>
        private void ZmenData()
        {
            // The selection is refreshed only while the calling button is visible.
            if (Creator is TlacitkoMenuAkce tlacitko && tlacitko.Visible)
            {
                ZmenaVybtanychDat();
            }
        }

        /// <summary>Při změně výběru dat předá formuláři <see cref="IAkceForm"/> vybraná data volajícího prvku</summary>
        public override void NastavFiltrPriZmeneVyberuDat(ICollection<IAXDataDescription> vybranaData)
        {
            if (InteractingObject is IAkceForm akceForm)
            {
                // Each selection change sends the whole current selection again, not the
                // difference from the last one.
                akceForm.SetFiltr(DejVybranaDataVolajicihoPrvku());
            }
            base.NastavFiltrPriZmeneVyberuDat(vybranaData);
        }
    }
}
