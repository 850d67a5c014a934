using Torravio.Framework;
using Torravio.Framework.Application;
using SupervisorCore = Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Chování požadavků na práci.
    /// </summary>
    [AXProxy(typeof(PozadavekNaPraci))]
    public class ChovaniPozadavkuNaPraci : ChovaniDatVAplikaci
    {
        /// <summary>
        /// Prvek dosažitelný s daty jakého typu chce rozhraní komunikovat. Není určující
        /// pro aplikaci, spíše využita při importu z XML (např.).
        /// </summary>
        /// <param name="zPrvku">Prvek, odkud je požadavek realizován (podle něj lze zjistit časť logiky).</param>
        public override Type? DejTypDatDosazitelnych(IAXInteractive? zPrvku)
        {
            return typeof(PlanPrace);
        }

        /// <summary>
        /// Zařízení pro nastavení hledání.
        /// </summary>
        /// <param name="info">Objekt připravený pro řízení další fáze práce</param>
        /// <param name="zPrvku">Prvek, který volá</param>
        /// <param name="jakoClen">Volaný člen</param>
        /// <param name="data">Data</param>
        public override void NastavHledacek(HledacekInfo info, IAXInteractive? zPrvku, string? jakoClen, IAXDataDescription? data)
        {
            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }

        /// <summary>
        /// Poskytuje nabídku prvků dostupných v menu Akce glbobálního menu pro aplikaci.
        /// </summary>
        /// <param name="proPrvek">Prvek pro který je nabídka dotazována.</param>
        /// <returns>Seznam položek menu.</returns>
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var akce = base.DejMenuAkci(proPrvek);

            // The refresh button appears only while a production order is being edited and its
            // first issue-side product has a bill of materials.
            if (proPrvek.Form is Forms.FormDoklad f && f.FocusedDataObject is VyrobniPrikaz vp)
            {
                // Only the first bill of materials found is examined.
                if (vp.PozadavkyNaProdukt.Where(x => x.Strana == DruhPrijemVydejEnum.Výdej && x.Produkt != null)
                    .SelectMany(x => x.Produkt!.Kusovniky).FirstOrDefault()?.Kusovnik != null && f.StavEditace == TypPraceSDatyEnum.Oprava)
                {
                    var tlacitko = new AXMenuButton(proPrvek.Form, "doplnitSlevu")
                    {
                        Caption = "Aktualizuj NH",
                        ImageName = "Refresh",
                        Enabled = true
                    };

                    tlacitko.Clicked += UpravySlev_Clicked;
                    akce.Add(tlacitko);
                }
            }

            return akce;
        }

        private void UpravySlev_Clicked(object? sender, EventArgs e)
        {
            if (sender is AXMenuItem m)
            {
                if (m.Form is Forms.FormEditovatelneData f && f.FocusedDataObject is VyrobniPrikaz vp)
                {
                    // Uses the first issue-side product requirement that has any bill of materials
                    // at all.
                    var pozadavekNaProdukt = vp.PozadavkyNaProdukt
                    .FirstOrDefault(x =>x.Strana == DruhPrijemVydejEnum.Výdej &&x.Produkt?.Kusovniky.Any() == true);

                    if (pozadavekNaProdukt != null)
                    {
                        // The user is asked to confirm only when labour requirements already
                        // exist, because they are about to be deleted.
                        if (!vp.PozadavkyNaPraci.Any() || Torravio.Framework.SupervisorCore.ShowDialogMessage("Opravdu si přejete načíst znova NH?") == SupervisorCore.AXDialogResultEnum.Yes)
                        {
                            var kusovnik = pozadavekNaProdukt.Produkt?.Kusovniky.FirstOrDefault()?.Kusovnik;


                            // All existing labour requirements are deleted first, so they are
                            // replaced instead of having new ones added beside them.
                            vp.Session.Delete(vp.PozadavkyNaPraci);

                            // Requirements are created in the order given by Poradi, and Poradi
                            // also becomes the row number.
                            foreach (var n in kusovnik!.Normohodiny.OrderBy(x=>x.Poradi))
                            {
                                var np = new PozadavekNaPraci(vp.Session);
                                vp.PozadavkyNaPraci.Add(np);

                                np.PozadavekNaProdukt = pozadavekNaProdukt;
                                np.CisloRadku = n.Poradi;
                                np.Prace = n.Prace;
                                // Hours scale with the quantity produced, for example 0.5 standard
                                // hours times 20 pieces gives 10 hours.
                                np.Hodin = n.Normohodiny * pozadavekNaProdukt.Mnozstvi;

                            }
                            
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Vrací typ objektu, který bude vytvořen akcí Založ (do schránky)
        /// </summary>
        /// <returns>Seznam datových typů</returns>
        public override IList<Type>? DejTypyDatZalozitelnych(IAXInteractive? zPrvku)
        {
            return [typeof(PlanPrace)];
        }
    }
}
