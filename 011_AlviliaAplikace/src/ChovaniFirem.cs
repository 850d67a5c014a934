/*
 * Defines behaviour for Firma records. Create, edit and view actions are AkceKartySubjektu in the
 * matching state. Sidlo stays read-only until an ICO is entered. Jumping from the Nazev, Ico or
 * Dic fields loads data from ARES or checks VAT registration behind a wait window, then shows the
 * result and can offer to overwrite the address from VIES. Book forms get Creditcheck menu items,
 * and a new Firma created from a lookup takes its ICO from the searched text.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Komunikace;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

#nullable enable

namespace Alvilia.Aplikace
{
    [AXProxyAttribute(typeof(Firma))]
    public class ChovaniFirem : ChovaniSubjektu
    {
        public ChovaniFirem() : base() { }

        public override void NastavStrategiiNacitaniDat(Torravio.Framework.DataLoadingStrategy strategie)
        {
            base.NastavStrategiiNacitaniDat(strategie);
        }

        /// <summary>
        /// Each call returns a new action whose TypDat is this behaviour's data type.
        /// </summary>
        public override Akce DejAkciZalozeniDat()
        {
            return new AkceKartySubjektu()
            {
                TypDat = this.DataType,
                VeStavu = TypPraceSDatyEnum.Zalozeni
            };
        }

        /// <summary>
        /// Only Firma is offered for creation, whatever control asks.
        /// </summary>
        public override IList<Type> DejTypyDatZalozitelnych(IAXInteractive zPrvku)
        {
            return new List<Type>() { typeof(Firma) };
        }

        public override Akce DejAkciOpravyDat(IAXInteractive zPrvku)
        {
            return new AkceKartySubjektu()
            {
                TypDat = this.DataType,
                VeStavu = TypPraceSDatyEnum.Oprava
            };
        }

        public override Akce DejAkciZobrazeniDat(IAXInteractive zPrvku)
        {
            return new AkceKartySubjektu()
            {
                TypDat = this.DataType,
                VeStavu = TypPraceSDatyEnum.Zobrazeni
            };
        }

        protected override ReachabilityStruct RozhodniOPristupnostiPrvku(PodporaProRozhodovaniPriVolaniZPrvku info)
        {
            ReachabilityStruct r = base.RozhodniOPristupnostiPrvku(info);

            // Only the Sidlo member is changed: it is read-only while Ico is empty or whitespace,
            // and every other member keeps the base decision.
            if (info.Data.Objektu is Firma firma)
                if (info.Data.JakoClen == nameof(Firma.Sidlo))
                {
                    r.ReadOnly = string.IsNullOrWhiteSpace(firma.Ico);
                }

            return r;
        }

        /// <summary>
        /// Searches ARES by name and throws a validation exception if nothing is found. With
        /// several matches the user picks one through the NactiAres action; with one match its ICO
        /// is used. A null or non-string choice returns null, and ZobrazVysledekOvereniDPH ignores
        /// null.
        /// </summary>
        private static async Task<OvereniPlatceDPHVysledek?> NactiFirmuPodleNazvu(Firma firma)
        {
            List<ARES.AresFirma>? seznamFirem = ARES.DejFirmyZAresuPodleNazvu(firma.Nazev)?.ToList();

            if (seznamFirem == null || seznamFirem.Count == 0)
                throw new AXValidationException($"V ARES nebyl nalezen ekonomický subjekt s názvem „{firma.Nazev}“.");


            string? zvolenyIco = null;

            if (seznamFirem.Count > 1)
            {
                // The wait window is hidden while the user chooses and shown again before the load
                // by ICO continues.
                SupervisorCore.HideWaitForm();
                zvolenyIco = await SupervisorCore.PlatformSuperVisor.RunAction("NactiAres", seznamFirem) as string;
                SupervisorCore.ShowWaitWindow("Načítám data z portálu ARES");
            }
            else zvolenyIco = seznamFirem[0].Ico;


            if (zvolenyIco is null)
                return null;


            // The chosen ICO is written to the firm before loading, so it stays even if the load
            // then fails.
            firma.Ico = zvolenyIco;
            return await BLAdresar.NactiZAresuPodleIca(firma, true, false);
        }

        /// <summary>
        /// This is async void, so nothing awaits it and every failure must be handled here. Each
        /// handled branch sets popisOperace before showing a wait window, so the finally block
        /// hides it only when one was shown.
        /// </summary>
        public override async void OdskocZDat(object data, string jakodClen, IAXDataDescription dat, IAXInteractive zPrvku)
        {
            string? popisOperace = null;
            try
            {
                if (jakodClen == nameof(Firma.Nazev) && dat is Firma firma)
                {
                    popisOperace = "Načtení z ARES";
                    SupervisorCore.ShowWaitWindow("Načítám data z portálu ARES");
                    ZobrazVysledekOvereniDPH(firma, await NactiFirmuPodleNazvu(firma));
                    return;
                }
                else if (jakodClen == nameof(Firma.Ico) && dat is Firma firma2)
                {
                    popisOperace = "Načtení z ARES";
                    // A control whose Tag is the string SK takes the SK path: different wait text
                    // and true as the third argument.
                    if (zPrvku is AXControl axC && axC.Tag as string == "SK")
                    {
                        SupervisorCore.ShowWaitWindow("Načítám data z portálu ARES SK");
                        ZobrazVysledekOvereniDPH(firma2, await BLAdresar.NactiZAresuPodleIca(firma2, true, true));
                        return;
                    }
                    else
                    {
                        SupervisorCore.ShowWaitWindow("Načítám data z portálu ARES");
                        // načti z ares
                        ZobrazVysledekOvereniDPH(firma2, await BLAdresar.NactiZAresuPodleIca(firma2, true, false));
                        return;
                    }
                }
                else if (jakodClen == nameof(Firma.Dic) && dat is Firma firma3)
                {
                    popisOperace = "Ověření DIČ";
                    SupervisorCore.ShowWaitWindow("Ověřuji plátce DPH");
                    ZobrazVysledekOvereniDPH(firma3, await BLAdresar.OverPlatceDPH(firma3, false, true));
                    return;
                }
            }
            catch (AXValidationException aex)
            {
                SupervisorCore.ShowException(aex);
                return;
            }
            catch (Exception ex)
            {
                SupervisorCore.LogException(ex, LogSeverityEnum.Low);
                SupervisorCore.ShowDialogMessage($"Operace „{popisOperace}“ se nepodařila, protože vzdálená služba neodpověděla správně. Zkuste akci později.", popisOperace, SupervisorCore.AXDialogButtons.OK, SupervisorCore.AXDialogIcons.Warning);
                return;
            }
            finally
            {
                if (popisOperace != null)
                    SupervisorCore.HideWaitForm();
            }

            // Reached only when no branch matched, meaning another member or data that is not a
            // Firma.
            base.OdskocZDat(data, jakodClen, dat, zPrvku);
            return;
        }

        /// <summary>
        /// Does nothing for a null result. A non-blank message is shown, and the address is
        /// overwritten from VIES only when offered, VIES data exists and the user answers Yes.
        /// </summary>
        private static void ZobrazVysledekOvereniDPH(Firma firma, OvereniPlatceDPHVysledek? vysledek)
        {
            if (vysledek is null)
                return;

            if (!string.IsNullOrWhiteSpace(vysledek.Hlaska))
                SupervisorCore.ShowDialogMessage(vysledek.Hlaska);

            if (vysledek.NabidnoutNacteniAdresy && vysledek.Vies is not null)
            {
                if (SupervisorCore.ShowDialogMessage(SupervisorCore.Translate("Přejete si přepsat adresu firmy podle VIES?"), SupervisorCore.Translate("Ověření VIES"), SupervisorCore.AXDialogButtons.YesNo) == SupervisorCore.AXDialogResultEnum.Yes)
                    BLAdresar.NactiAdresuZVies(firma, vysledek.Vies);
            }
        }

        /// <summary>
        /// Extra items appear only on FormKniha forms. A columns view gets the credit refresh for
        /// all firms. A focused Firma gets a Creditcheck item whose image follows CreditCheck: 1, 2
        /// or 3 map to the three semaphore images, and any other value gets no image.
        /// </summary>
        public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
        {
            var hm = base.DejMenuAkci(proPrvek);
            if (proPrvek.Form is FormKniha)
            {
                if (proPrvek is AXColumnsView)
                {
                    var mi = new AXMenuItem(proPrvek.Form)
                    {
                        Caption = "Aktualizace kreditu všech firem",
                    };
                    mi.Clicked += Cmi_Clicked;
                    mi.Enabled = true;
                    mi.ShowMode = AXMenuItem.MenuShowModeEnum.Default;
                    hm.Add(mi);
                }

                if (proPrvek is IAXFocusedDataProvider afdp)
                {
                    if (afdp.FocusedDataObject?.DataType == typeof(Firma))
                    {
                        afdp.FocusedDataObject.GetValue<string>(nameof(Firma.Ico), default!);
                        var cc = afdp.FocusedDataObject.GetValue<int>(nameof(Firma.CreditCheck), default!);
                        var mi = new AXMenuItem(proPrvek.Form)
                        {
                            Caption = "Credicheck",
                        };
                        // The focused data object rides in Tag so Smi_Clicked can pass it to the
                        // SemaforCreditcheck action.
                        mi.Tag = afdp.FocusedDataObject;
                        mi.Clicked += Smi_Clicked;

                        switch (cc)
                        {
                            case 1:
                                mi.LargeImage = Aplikace.Properties.Resources.semaforGood;
                                break;

                            case 2:
                                mi.LargeImage = Aplikace.Properties.Resources.semaforWarning;
                                break;

                            case 3:
                                mi.LargeImage = Aplikace.Properties.Resources.semaforBad;
                                break;

                            default:
                                break;
                        }
                        mi.Enabled = true;
                        hm.Add(mi);
                    }
                }
            }

            return hm;
        }

        private async void Smi_Clicked(object? sender, EventArgs e)
        {
            if (sender is Torravio.Framework.Application.AXMenuItem mi)
            {
                await SupervisorCore.PlatformSuperVisor.RunAction("SemaforCreditcheck", mi.Tag);
            }
        }

        private async void Cmi_Clicked(object? sender, EventArgs e)
        {
            await GodFunctions.NactiStavyCreditCheck();
        }

        /// <summary>
        /// A new Firma opened from a lookup control gets the text the user typed as its ICO, before
        /// the base processing runs.
        /// </summary>
        public override void PoNacteniDat(DatovyObjekt data, AXForm? doFormu, IAXDataDescription? zDat, AXForm? veFormu, AXInteraction? vInterakci)
        {
            if (data.IsNew)
            {
                if (data is Firma firma)
                {
                    if (vInterakci?.Creator is AXLookUpControl l)
                    {
                        firma.Ico = l.SearchedText;
                    }
                }
            }

            base.PoNacteniDat(data, doFormu, zDat,veFormu, vInterakci);
        }
    }
}
