/*
 * Keeps the amounts of a RadekDPH row consistent with its Doklad and checks the row on save.
 * OnChanged branches on e.Reason. A property change on an existing row recomputes CelkemCM from
 * the SkupinaDPH flags. A Validated event dispatches on the runtime type of data.Doklad to
 * recompute taxes, KC amounts and document sums. A Saving event runs checks that stop at the first
 * failure by setting e.Error and returning. Most recalculations that write back run between
 * SuspendValidations and ResumeValidations, which must stay paired.
 */
using System;
using System.Collections.ObjectModel;
using Torravio.Framework;
using DevExpress.Xpo;
using Torravio.Shared;
using DevExpress.XtraRichEdit.Model;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// Rule bound to RadekDPH through AXProxy; the constructor only forwards dataSpace to
	/// AXDataRule, and the class keeps no state of its own, so all work happens in OnChanged.
	/// </summary>
	[AXProxy(typeof(RadekDPH))]
	public class RadekDPHValidace : AXDataRule<RadekDPH>
	{
		public RadekDPHValidace(AXSpace dataSpace) : base(dataSpace)
		{}

        public override void OnChanged(RadekDPH data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            // Only already persisted rows (IsNew false) with a SkupinaDPH are recomputed.
            // JeOdpocet is tested first, so a group with both flags uses the first formula, and
            // with neither flag CelkemCM keeps its value.
            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged && data.IsNew == false)
            {
                // dle skupiny DPH propocitáme původní částku
                if (data.SkupinaDPH != null)
                {
                    SuspendValidations();

                    // Example: ZakladCM 100, DanOdpocetCM 21 and DanPovinnostCM 21 give 100; under
                    // JePovinnost alone, ZakladCM 100 and DanPovinnostCM 21 give 121.
                    if (data.SkupinaDPH.JeOdpocet)
                    {
                        // pokud je skupina na odpočet vypocitame cenu CM
                        data.CelkemCM = data.ZakladCM + data.DanOdpocetCM - data.DanPovinnostCM;
                    }
                    else if (data.SkupinaDPH.JePovinnost)
                    {
                        // pokud je skupina na povinnost vypocitame cenu CM
                        data.CelkemCM = data.ZakladCM + data.DanPovinnostCM;
                    }

                    ResumeValidations();
                }
            }

            // The type checks below are separate ifs, not else-ifs, so an ObecnyUcetniDoklad gets
            // both the forced validation here and its own block further down.
            if (e.Reason == IAXObjectChangedReasonEnum.Validated)
            {
                if (data.Doklad is ObecnyUcetniDoklad)
                {
                    ((ObecnyUcetniDoklad)data.Doklad).ForceObjectValidation();
                }

                if (data.Doklad is FakturaDosla doklad)
                {
					// Recalculation applies only when the Doklad is Schvaleno or has RozpisDPH,
					// ZpusobPorizeni is Zápis_DPH, and the row has no DokladZaloha.
					if ((data.Doklad.Schvaleno || data.Doklad.RozpisDPH) && doklad.ZpusobPorizeni == ZpusobPorizeniFDEnum.Zápis_DPH && data.DokladZaloha == null)
					{
						// JsouCenySDPH picks the input field: ZakladCM without it, CelkemCM with
						// it; a change to the other field of the pair triggers nothing here. The
						// row is recomputed before the sums, and nastavMesicDPH runs last.
						if ((e.PropertyName == "ZakladCM" && (!data.Doklad.JsouCenySDPH)) || (e.PropertyName == "CelkemCM" && data.Doklad.JsouCenySDPH))
						{
							SuspendValidations(); // nutno kvuli kurzu atributu CM
							// prepocitani vsech poli a validace, ale jen v pripade rem. reziu
							doklad.PrepoctiRadekDPH(data);
							doklad.PrepoctiSouctyDPH();
							doklad.nastavMesicDPH();
							ResumeValidations();
						}

						// The entered side stays fixed and the other is derived: with
						// JsouCenySDPH, CelkemCM 121 minus DanOdpocetCM 21 gives ZakladCM 100;
						// otherwise ZakladCM 100 plus 21 gives CelkemCM 121. This runs before
						// PrepoctiKurzyRadekDPH and PrepoctiSouctyDPH so both see the new value.
						if (e.PropertyName == "DanOdpocetCM")
						{
							SuspendValidations(); // nutno kvuli kurzu atributu CM
							if (data.Doklad.JsouCenySDPH)
							{
								data.ZakladCM = data.CelkemCM - data.DanOdpocetCM;
							}
							else 
							{
								data.CelkemCM = data.ZakladCM + data.DanOdpocetCM;
							}
							doklad.PrepoctiKurzyRadekDPH(data); //specialni prepocitani kurzu kvuli tomu, ze menime pouze odpocet
							doklad.PrepoctiSouctyDPH();
							ResumeValidations();
						}
					}
                }

                // For FakturaVystavena the row only triggers PrepoctiDPH on the whole document,
                // and only with ManualniKorekceDPH set and ZakladCM or DanPovinnostCM changed.
                if (data.Doklad is FakturaVystavena fakturaVystavena && data.Doklad.ManualniKorekceDPH)
                {
                    if (e.PropertyName == "ZakladCM" || e.PropertyName == "DanPovinnostCM")
                    {
                        SuspendValidations();
                        fakturaVystavena.PrepoctiDPH();
                        ResumeValidations();
                    }
                }
                // projektove doklady
                if (data.Doklad is ObecnyUcetniDoklad doklad2)
                {
                    // When DPHpocitat is false this rule itself derives both tax amounts and
                    // ZakladKC. When it is true, only ZakladKC is refreshed, in the block further
                    // down. A missing SkupinaDPH leaves the tax amounts untouched but still
                    // recomputes ZakladKC.
                    if (e.PropertyName == "ZakladCM" || e.PropertyName == "SkupinaDPH")
                    {
                        if (doklad2.DPHpocitat == false)
                        {
                            // nove polozky DPH CM
                            if (data.SkupinaDPH != null)
                            {
                                if (data.SkupinaDPH.JePovinnost)
                                {
                                    // Each tax amount is set from the rate only when its flag is
                                    // set, and to 0 otherwise. Example: ZakladCM 1000.55 at Sazba
                                    // 21 gives 210.1155, rounded by AXMath.Round to 210.12.
                                    data.DanPovinnostCM = AXMath.Round(data.ZakladCM * (Convert.ToDecimal(data.SkupinaDPH.Sazba) / 100), 2);
                                }
                                else
                                {
                                    data.DanPovinnostCM = 0;
                                }
                                if (data.SkupinaDPH.JeOdpocet)
                                {
                                    data.DanOdpocetCM = AXMath.Round(data.ZakladCM * (Convert.ToDecimal(data.SkupinaDPH.Sazba) / 100), 2);
                                }
                                else
                                {
                                    data.DanOdpocetCM = 0;
                                }
                            }

                            // nove polozky v KC
                            if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                            {
                                // NeprimaKotace sets the direction of conversion by KurzDPH for
                                // every KC field: ZakladCM 100 at KurzDPH 25 gives 4 when set and
                                // 2500 when not. With it set, a KurzDPH of 0 makes the decimal
                                // division throw DivideByZeroException.
                                data.ZakladKC = AXMath.Round(data.ZakladCM / Convert.ToDecimal(data.Doklad.KurzDPH), 2);
                            }
                            else
                            {
                                data.ZakladKC = AXMath.Round(data.ZakladCM * Convert.ToDecimal(data.Doklad.KurzDPH), 2);
                            }
                        }
                    }
                    // These KC refreshes react only to e.PropertyName. A tax amount written by the
                    // block above is not converted in the same call, since the name is still
                    // ZakladCM or SkupinaDPH.
                    if (e.PropertyName == "DanPovinnostCM")
                    {
                        //nove polozky v KC
                        if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                        {
                            data.DanPovinnostKC = AXMath.Round(data.DanPovinnostCM / Convert.ToDecimal(data.Doklad.KurzDPH), 2);
                        }
                        else
                        {
                            data.DanPovinnostKC = AXMath.Round(data.DanPovinnostCM * Convert.ToDecimal(data.Doklad.KurzDPH), 2);
                        }
                    }
                    // DanOdpocetKC is recomputed from DanOdpocetCM on a change of either tax
                    // amount.
                    if (e.PropertyName == "DanPovinnostCM" || e.PropertyName == "DanOdpocetCM")
                    {
                        //nove polozky v KC
                        if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                        {
                            data.DanOdpocetKC = AXMath.Round(data.DanOdpocetCM / Convert.ToDecimal(data.Doklad.KurzDPH), 2);
                        }
                        else
                        {
                            data.DanOdpocetKC = AXMath.Round(data.DanOdpocetCM * Convert.ToDecimal(data.Doklad.KurzDPH), 2);
                        }
                    }
                    if (e.PropertyName == "ZakladCM" && (doklad2.DPHpocitat))
                    {
                        //nove polozky v KC
                        if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                        {
                            data.ZakladKC = AXMath.Round(data.ZakladCM / Convert.ToDecimal(data.Doklad.KurzDPH), 2);
                        }
                        else
                        {
                            data.ZakladKC = AXMath.Round(data.ZakladCM * Convert.ToDecimal(data.Doklad.KurzDPH), 2);
                        }
                    }
                }
                // Mirrors the FakturaDosla branch with the same conditions and formulas, but calls
                // no nastavMesicDPH after the sums.
                if (data.Doklad is ZalohaDosla zaloha)
                {
                    if ((data.Doklad.Schvaleno || data.Doklad.RozpisDPH) && zaloha.ZpusobPorizeni == ZpusobPorizeniFDEnum.Zápis_DPH && data.DokladZaloha == null)
                    {
                        if ((e.PropertyName == "ZakladCM" && !data.Doklad.JsouCenySDPH) || (e.PropertyName == "CelkemCM" && data.Doklad.JsouCenySDPH))
                        {
                            SuspendValidations(); // nutno kvuli kurzu atributu CM
                            // prepocitani vsech poli a validace, ale jen v pripade rem. reziu
                            zaloha.PrepoctiRadekDPH(data);
                            zaloha.PrepoctiSouctyDPH();
                            ResumeValidations();
                        }

                        if (e.PropertyName == "DanOdpocetCM")
                        {
                            SuspendValidations(); // nutno kvuli kurzu atributu CM
                            if (data.Doklad.JsouCenySDPH)
                            {
                                data.ZakladCM = data.CelkemCM - data.DanOdpocetCM;
                            }
                            else
                            {
                                data.CelkemCM = data.ZakladCM + data.DanOdpocetCM;
                            }
                            zaloha.PrepoctiKurzyRadekDPH(data);     //specialni prepocitani kurzu kvuli tomu, ze menime pouze odpocet
                            zaloha.PrepoctiSouctyDPH();
                            ResumeValidations();
                        }
                    }
                }
            }

            // Runs only for the whole-object event (PropertyName null). Each failing check sets
            // e.Error and returns, so only the first problem is reported. SkupinaDPH is checked
            // first because later checks dereference it.
            if (e.Reason == IAXObjectChangedReasonEnum.Saving && e.PropertyName == null)
            {
                if (data.SkupinaDPH == null)
                {
                    e.Error = "Nezadána skupina DPH";
                    return;
                }
                // A row in a JePrenesenaDanovaPovinnost group needs a PredmetPlneni unless
                // ZakladCM and CelkemCM are both 0.
                if (data.SkupinaDPH != null && data.SkupinaDPH.JePrenesenaDanovaPovinnost && data.PredmetPlneni == null)
                {
                    if (data.ZakladCM != 0 || data.CelkemCM != 0)
                    {
                        e.Error = "Nezadán předmět plnění u PDP";
                        return;
                    }
                }
                // A SkupinaDPH with a Zeme passes only if the Doklad's RegistracekDPH has that
                // Zeme. A missing Doklad or registration yields null, which differs from the set
                // Zeme, so that fails too.
                if (data.SkupinaDPH.Zeme != null && data.Doklad?.RegistracekDPH?.Zeme != data.SkupinaDPH.Zeme)
                {
                    e.Error = string.Format("Nepřípustné použití sazby pro registraci v {0}", data.SkupinaDPH.Zeme.Kod);
                    return;
                }
                if (e.Error == null && data.Doklad != null)
                {
                    // For a new Doklad only a JeDanovyDoklad is checked against a closed MesicDPH;
                    // a row with no MesicDPH passes.
                    if (data.Doklad.IsNew)
                    {
                        //kontrola pri ulozeni, jestli se zapisuje do uzavreneho mesice
                        if (data.Doklad.JeDanovyDoklad)
                        {
                            if (data.MesicDPH != null)
                            {
                                if (data.MesicDPH.Uzavren)
                                {
                                    e.Error = "Nelze zapisovat do uzavřeného měsíce DPH";
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        // For an existing Doklad the closed-month check runs only when MesicDPH or
                        // CekaNaSchvaleni differs from its GetOriginalValue, so re-saving an
                        // unchanged row in a closed month passes here.
                        if (data.GetOriginalValue<MesicDPH>(nameof(data.MesicDPH)) != data.MesicDPH || data.GetOriginalValue<bool>(nameof(data.CekaNaSchvaleni)) != data.CekaNaSchvaleni)
                        {
                            //kontrola pri ulozeni, jestli se zapisuje do uzavreneho mesice
                            if (data.MesicDPH != null)
                            {
                                if (data.MesicDPH.Uzavren)
                                {
                                    e.Error = "Nelze zapisovat do uzavřeného měsíce DPH";
                                    return;
                                }
                            }
                        }

                        // For an ObecnyUcetniDoklad in a closed month, any change to ZakladKC,
                        // DanPovinnostKC or DanOdpocetKC is an error even if MesicDPH is
                        // unchanged; as the last check it needs no return.
                        if (data.Doklad is ObecnyUcetniDoklad)
                        {
                            if (data.MesicDPH != null)
                            {
                                if (data.MesicDPH.Uzavren)
                                {
                                    //kontrola pri ulozeni, jestli se zapisuje do uzavreneho mesice
                                    if (data.GetOriginalValue<decimal>(nameof(data.ZakladKC)) != data.ZakladKC || data.GetOriginalValue<decimal>(nameof(data.DanPovinnostKC)) != data.DanPovinnostKC || data.GetOriginalValue<decimal>(nameof(data.DanOdpocetKC)) != data.DanOdpocetKC)
                                    {
                                        e.Error = "Nelze měni částky DPH v uzavřeném měsící DPH";
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// These names must match the strings compared with e.PropertyName in OnChanged. A new
        /// collection is built on every read, so changing a returned copy has no effect on the
        /// rule.
        /// </summary>
        public override Collection<string> PropertiesToValidate
		{
            get { return new Collection<string> { "ZakladCM", "DanOdpocetCM", "DanPovinnostCM", "CelkemCM", "Misto", "Firma", "MesicDPH", "SkupinaDPH", "ZakladKC", "DanPovinnostKC", "DanOdpocetKC" }; }
		}
	}
}
