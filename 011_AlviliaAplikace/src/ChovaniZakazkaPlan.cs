using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Chování plánu zakázky.
    /// </summary>
    [AXProxy(typeof(ZakazkaPlan))]
    public class ChovaniZakazkaPlan : ChovaniDatVAplikaci
    {
        /// <summary>
        /// Poskytuje nabídku prvků dostupných v menu Akce glbobálního menu pro aplikaci.
        /// </summary>
        /// <param name="proPrvek">Prvek pro který je nabídka dotazována.</param>
        /// <returns>Seznam položek menu.</returns>
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var akce = base.DejMenuAkci(proPrvek);
            var doplnik = new AXMenuItem(proPrvek.Form, null)
            {
                Caption = "Spustit",
                ImageName = "arrows/next",
                ShowMode = AXMenuItem.MenuShowModeEnum.Bar | AXMenuItem.MenuShowModeEnum.Context | AXMenuItem.MenuShowModeEnum.Shortcut | AXMenuItem.MenuShowModeEnum.Grid,
                Enabled = true
            };
            doplnik.Clicked += Spusteni_Clicked;
            akce.Add(doplnik);
            return akce;
        }

        private void Spusteni_Clicked(object? sender, EventArgs e)
        {
            if (sender is AXMenuItem menuItem)
            {
                if ((menuItem.Form?.ParentForm as Forms.FormEditovatelneData)?.FocusedDataObject is Zakazka zakazka)
                {
                    // The recalculation runs in a separate data space using a fresh copy of the
                    // order, so the form's own session stays untouched until it is reloaded.
                    using var dp = new DatovyProstor<Zakazka>();
                    ZakazkaPlan.PrepoctiZakazku(dp.Session.GetObjectByKey<Zakazka>(zakazka.Oid));
                    // When saving fails, the error is shown and the form is not reloaded.
                    if(dp.Ulozit() == false)
                    {
                        SupervisorCore.ShowException( dp.Exception );
                        return;
                    }
                    // znovunačtení zakázky v aktuálním prostoru
                    if (menuItem.Form is Forms.FormKniha fk)
                    {
                        fk.ReloadData();
                    }
                }
                    

            }
        }

        /// <summary>
        /// Je volána akcí Aktualizuj data (přepočítá asociace).
        /// Jde o požadavek aplikace na data (datový objekt) zadaný v parametru.
        /// </summary>
        /// <param name="data">Datový objekt.</param>
        /// <param name="doFormu">Datový formulář.</param>
        /// <param name="zDat">Popis dat, ze kterých byl formulář akcí otevřen. Může být null.</param>
        /// <param name="veFormu">Popis dat, které k otevření formuláře aplikačně posloužily. Může být null.</param>
        /// <param name="vInterakci">Interakce.</param>
        public override void PoNacteniDat(DatovyObjekt? data, AXForm doFormu, IAXDataDescription? zDat, AXForm? veFormu, AXInteraction vInterakci)
        {
            base.PoNacteniDat(data, doFormu, zDat, veFormu, vInterakci);
        }

        /// <summary>
        /// When an order form reloads, any linked Ukol books are reloaded along with it.
        /// </summary>
        public override void OnDataReloading(IAXInteractive zPrvku)
        {
            if (zPrvku.Form?.ParentForm is Forms.FormEditovatelneData form && form.FocusedDataObject is Zakazka)
            {
                foreach (var z in form.DataFields.OfType<Forms.AXFormControl>())
                {
                    // The IsReloading check stops a book that is already reloading from being
                    // reloaded again, which would otherwise recurse.
                    if (z.TlacitkoAkce?.Akce?.InteractingObject is Forms.FormKniha fk && !fk.IsReloading && fk.DataType == typeof(Ukol))
                    {
                        // zabránit rekurzi
                        fk.ReloadData();
                    }
                }
            }
        }

    }
}
