using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace
{
    /// <summary>Akce vazeb se používá pro příkazy z tlačítek s ikonkami nebo položek v rozbalovacích seznamech. 
    /// Předávané bookmark je "filtrVazeb" s typem <see cref="CriteriaOperator"/></summary>
    [AXProxy]
    public abstract class AkceVazby : AkceMeziEditovatelnymiFormy
    {
        /// <summary>Vrací typ dat, který bude otevřen</summary>
        public abstract Type DejTypDat();
        /// <summary>Vrací filtr, který je možné dále předat otevíraným formulářům typu <see cref="FormData"/> 
        /// nebo <see cref="FormSoubory"/></summary>
        public abstract CriteriaOperator DejFiltrVazby();

        /// <summary>Pokud je volajícím prvkem <see cref="TlacitkoMenuAkce"/>, sleduje změny jeho viditelnosti 
        /// a aktualizuje data</summary>
        protected override void AfterCreatorSet()
        {
            base.AfterCreatorSet();
            if (Creator is TlacitkoMenuAkce tlacitko)
            {
                // The handler is never removed here, so the button keeps this action alive for as
                // long as the button lives.
                tlacitko.ObjectChanged += PojmenovanaAkceVazby_ObjectChanged;
                // Refreshes immediately because the button may already be visible, in which case
                // no Visible change event would arrive.
                ZmenData();
            }
        }

        /// <summary>Po nastavení formuláře, s nímž akce pracuje, aktualizuje data</summary>
        protected override void AfterInteractingObjectSet()
        {
            base.AfterInteractingObjectSet();
            // Skipped when the form is cleared to null, since there is then nothing to filter.
            if (InteractingObject != null)
            {
                ZmenData();
            }
        }

        /// <summary>Obsluha změny tlačítka; pokud se změnila jeho viditelnost a tlačítko je viditelné, aktualizuje data</summary>
        private void PojmenovanaAkceVazby_ObjectChanged(object? sender, IAXObjectChangedEventArgs e)
        {
            // A reset notification counts as a possible visibility change; hiding the button never
            // refreshes, so the filter can go stale until it is shown again.
            if (e.IsResetOrPropertyName(nameof(TlacitkoMenuAkce.Visible)) && Creator is TlacitkoMenuAkce tlacitko && tlacitko.Visible)
            {
                ZmenData();
            }
        }

        /// <summary>Pokud je volající tlačítko viditelné, aktualizuje vybraná data</summary>
        private void ZmenData()
        {
            // Data follow the selection only while the calling button is visible; with any other
            // creator nothing is refreshed.
            if (Creator is TlacitkoMenuAkce tlacitko && tlacitko.Visible)
            {
                ZmenaVybtanychDat();
            }
        }

        /// <summary>Otevře knihu s daty <see cref="DejTypDat"/> s filtrem, vraceným v 
        /// metodě <see cref="DejFiltrVazby"/>. Pokud mezi klíči vybraných dat volajícího prvku není žádný 
        /// nenulový celočíselný klíč, bude namísto filtru metody <see cref="DejFiltrVazby"/> použit filtr "0 = 1"</summary>
        /// <param name="zPrvku">Zdroj požadavku na spuštění akce</param>
        /// <param name="sParametry">Seznam parametrů příkazu</param>
        /// <returns>Otevřená kniha s daty <see cref="DejTypDat"/></returns>
        protected override IAXInteractive? SpuseniAkce(IAXInteractive zPrvku, params object[] sParametry)
        {
            // When no selected key is a non-zero int (nothing selected, only zeros, or non-int
            // keys), "0=1" matches no rows, so the book opens empty instead of unfiltered.
            CriteriaOperator filtrVazby = !DejKliceVybranychDatVolajicihoPrvku().Any(x => x is int klic && klic != 0)
                ? CriteriaOperator.Parse("0=1")
                : DejFiltrVazby();
            // Union drops a parameter only if it equals the new NamedParameter by Equals;
            // otherwise the caller's parameters come first and "filtrVazeb" is appended after
            // them.
            return ChovaniAplikace.OtevriKnihu(zPrvku, DejTypDat(), sParametry
                .Union([new NamedParameter() { Name = "filtrVazeb", Value = filtrVazby }]).ToArray());
        }

        /// <summary>Při změně výběru dat nastaví filtr vazeb formuláři <see cref="FormData"/>, případně 
        /// kritéria zdroje dat formuláře <see cref="FormSoubory"/>. Bez vybraných dat se použije filtr "0 = 1"</summary>
        public override void NastavFiltrPriZmeneVyberuDat(ICollection<IAXDataDescription> vybranaData)
        {
            // Any key counts here, so a selection holding only zero or non-int keys still gets
            // DejFiltrVazby, unlike the stricter check made when the action is run.
            CriteriaOperator filtrVazebAkce = DejKliceVybranychDatVolajicihoPrvku().Any()
                ? DejFiltrVazby()
                : CriteriaOperator.Parse("0=1");
            // Only FormData and FormSoubory receive the filter; any other form type is left
            // unchanged, and base is called either way.
            switch (InteractingObject)
            {
                case FormData knihaVazby:
                    knihaVazby.FiltrVazeb = filtrVazebAkce;
                    break;
                case FormSoubory formSoubory:
                    // For FormSoubory the criteria replace the data source filter outright, so any
                    // criteria set there earlier are lost.
                    formSoubory.DataSource.Criteria = filtrVazebAkce;
                    break;
            }
            base.NastavFiltrPriZmeneVyberuDat(vybranaData);
        }
    }
}
