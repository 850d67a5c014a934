/*
 * Supplies the payroll-document behaviour: a filtered employee finder, a jump target for the
 * employee member, and form menu actions. The actions read, complete or trim the focused
 * MzdovyDoklad, or report its holiday balance. The "Předběžná čistá mzda" action builds a
 * provisional net-pay calculation. It works in a separate DatovyProstor, combining the employee's
 * other documents for the same period with copies of the focused document's rows. Every handler
 * reaches the document the same way: menu item, then its form, then the form's focused object.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;

namespace Alvilia.Aplikace
{
    [AXProxyAttribute(typeof(MzdovyDoklad))]
    public class ChovaniMzdovehoDokladu : ChovaniDokladu
	{
        public override void NastavHledacek(HledacekInfo info, IAXInteractive zPrvku, string jakoClen, IAXDataDescription data)
        {
            // Only the employee member on a payroll document gets special filtering; every other
            // member is left to the base finder setup.
            if (jakoClen == "Zamestnanec")
            {
                if (data is MzdovyDoklad mzdDoklad)
                {
                    DateTime maximalniDatum = DateTime.Today;
                    DateTime datum = mzdDoklad.Datum;
                    // A year before 1990 (for example an unset default date with year 1) falls
                    // back to today as the cut-off.
                    if (datum.Year >= 1990)
                    {
                        // Example: a document dated 2024-03-15 gives a cut-off of 2024-01-15.
                        maximalniDatum = datum.AddMonths(-2);
                    }

                    // Offers employees with no end date, or one later than the cut-off, so people
                    // who left shortly before the document's date can still be picked. Employees
                    // are shown by ThisString and sorted by OsobniCislo.
                    info.Criteria = new DevExpress.Data.Filtering.NullOperator("DatumUkonceni") | new DevExpress.Data.Filtering.BinaryOperator("DatumUkonceni", maximalniDatum, DevExpress.Data.Filtering.BinaryOperatorType.Greater);
                    info.NazevZobrazovanehoSloupce = string.Format("{0}", "ThisString");
                    info.KdeRadit = "OsobniCislo";
                }
            }

            // The base setup runs in every case, after the employee-specific settings have been
            // written into info.
            base.NastavHledacek(info, zPrvku, jakoClen, data);
        }

		public override NavigationDecision KamSkocit(DatovyObjekt data, string clen, IAXInteractive vPrvku)
		{
			// Jumping from the employee member leads to Skupiny instead of the employee record;
			// other members keep the base navigation.
			if (clen == "Zamestnanec")
			{
                return "Skupiny";
			}
			return base.KamSkocit(data, clen, vPrvku);
		}

		public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
		{
            List<AXMenuItem> list = base.DejMenuAkci(proPrvek);

            // The net-pay and holiday-balance actions appear only on FormDoklad forms, after the
            // base menu items.
            if (proPrvek.Form is Forms.FormDoklad)
            {
				AXMenuItem item = new AXMenuItem(proPrvek.Form);
				item.Enabled = true;
				item.Caption = "Předběžná čistá mzda";
                item.ImageName = "Summary";
                item.Clicked += CistaMzda_Clicked;
				list.Add(item);

                AXMenuItem item2 = new AXMenuItem(proPrvek.Form);
                item2.Enabled = true;
                item2.Caption = "Stav dovolené";
                item2.ImageName = "Summary";
                item2.Clicked += StavDovolene_Clicked;
                list.Add(item2);
            }

            // The three completion actions are added only when the new payroll-entry setting is
            // on, and again only on FormDoklad forms.
            if (SupervisorKlasikCore.Nastaveni.PouzivatNoveZadavaniMzdovychDokladu == true)
            {
                if (proPrvek.Form is Forms.FormDoklad)
                {
                    AXMenuItem item1 = new AXMenuItem(proPrvek.Form);
                    item1.Enabled = true;
                    item1.Caption = "Doplň dovolené a nemocenské";
                    item1.ImageName = "Add";
                    item1.Clicked += DoplnDovANem_Clicked;
                    list.Add(item1);
                }

                if (proPrvek.Form is Forms.FormDoklad)
                {
                    AXMenuItem item2 = new AXMenuItem(proPrvek.Form);
                    item2.Enabled = true;
                    item2.Caption = "Doplň mzdový doklad";
                    item2.ImageName = "Download";
                    item2.Clicked += DoplnDoklad_Clicked;
                    list.Add(item2);
                }

                if (proPrvek.Form is Forms.FormDoklad)
                {
                    AXMenuItem item3 = new AXMenuItem(proPrvek.Form);
                    item3.Enabled = true;
                    item3.Caption = "Odstraň doplňené řádky";
                    item3.ImageName = "Delete";
                    item3.Clicked += OdstranDoplneneRadky_Clicked;
                    list.Add(item3);
                }
            }

            return list;
		}

        private void DoplnDovANem_Clicked(object? sender, EventArgs e)
        {
            // Starts empty and is passed by ref, so a non-empty value after the call means the
            // validation left a warning to show.
            string message = string.Empty;

            // Each step is a safe cast, so a sender that is not a menu item, a form that is not
            // FormData, or a focused object of another type makes the handler do nothing.
            MzdovyDoklad? mzdovyDoklad = (((((sender as AXMenuItem))?.Form) as Forms.FormData))?.FocusedDataObject as MzdovyDoklad;

            if (mzdovyDoklad != null)
            {
                // If the document has no MzdovyDokladValidace, nothing is filled and no message
                // appears.
                mzdovyDoklad.DejValidace<MzdovyDokladValidace>()?.DoplnDovoleneANemocenske((MzdovyDoklad)mzdovyDoklad, mzdovyDoklad.Zamestnanec, ref message);

                if (!string.IsNullOrEmpty(message))
                {
                    SupervisorCore.ShowDialogMessage(message, "", default(SupervisorCore.AXDialogButtons), SupervisorCore.AXDialogIcons.Warning);
                }
            }
        }
        
        private void OdstranDoplneneRadky_Clicked(object? sender, EventArgs e)
        {
            string message = string.Empty;

            MzdovyDoklad? mzdovyDoklad = (((((sender as AXMenuItem))?.Form) as Forms.FormData))?.FocusedDataObject as MzdovyDoklad;

            // Removing inserted rows is attempted only when the document has at least one group.
            if (mzdovyDoklad != null && mzdovyDoklad.Skupiny.Any())
            {
                mzdovyDoklad.DejValidace<MzdovyDokladValidace>()?.OdstranVlozeneRadky((MzdovyDoklad)mzdovyDoklad, ref message);

                if (!string.IsNullOrEmpty(message))
                {
                    SupervisorCore.ShowDialogMessage(message, "", default(SupervisorCore.AXDialogButtons), SupervisorCore.AXDialogIcons.Warning);
                }
            }
        }

        private void DoplnDoklad_Clicked(object? sender, EventArgs e)
        {
            string message = string.Empty;

            MzdovyDoklad? mzdovyDoklad = (((((sender as AXMenuItem))?.Form) as Forms.FormData))?.FocusedDataObject as MzdovyDoklad;

            if (mzdovyDoklad != null)
            {
                // A document without groups first gets holiday and sickness rows, then the full
                // completion. The same message variable is passed to both calls, and at most one
                // warning dialog follows.
                if (!mzdovyDoklad.Skupiny.Any())
                {
                    mzdovyDoklad.DejValidace<MzdovyDokladValidace>()?.DoplnDovoleneANemocenske((MzdovyDoklad)mzdovyDoklad, mzdovyDoklad.Zamestnanec, ref message);
                    mzdovyDoklad.DejValidace<MzdovyDokladValidace>()?.DoplnMzdovyDoklad((MzdovyDoklad)mzdovyDoklad, mzdovyDoklad.Zamestnanec, ref message);

                    if (!string.IsNullOrEmpty(message))
                    {
                        SupervisorCore.ShowDialogMessage(message, "", default(SupervisorCore.AXDialogButtons), SupervisorCore.AXDialogIcons.Warning);
                    }
                }
                else
                {
                    // A document that already has groups only gets the completion step, without
                    // adding holiday and sickness rows first.
                    mzdovyDoklad.DejValidace<MzdovyDokladValidace>()?.DoplnMzdovyDoklad((MzdovyDoklad)mzdovyDoklad, mzdovyDoklad.Zamestnanec, ref message);

                    if (!string.IsNullOrEmpty(message))
                    {
                        SupervisorCore.ShowDialogMessage(message, "", default(SupervisorCore.AXDialogButtons), SupervisorCore.AXDialogIcons.Warning);
                    }
                }                
            }
        }

        private void StavDovolene_Clicked(object? sender, EventArgs e)
        {
            MzdovyDoklad? mzdovyDoklad = (((AXMenuItem)sender!).Form as Forms.FormData)!.FocusedDataObject as MzdovyDoklad;

            if (mzdovyDoklad != null)
            {
                // A null balance shows nothing. Otherwise the sign picks the message, and the
                // value is printed with two decimals, e.g. 12.5 → "12.50".
                decimal? stavDovolene = BLMzdy.StavDovolene((MzdovyDoklad)mzdovyDoklad);

                if (stavDovolene != null)
                {
                    if (stavDovolene > 0)
                    {
                        SupervisorCore.ShowDialogMessage(string.Format("Zaměstnanci chybí vyčerpat {0:F2} hodin dovolené.", stavDovolene), "");
                    }
                    else if (stavDovolene < 0)
                    {
                        // The negative value is printed as is, e.g. -8 → "-8.00".
                        SupervisorCore.ShowDialogMessage(string.Format("Zaměstnanec přečerpal dovolenou o {0:F2} hodin.", stavDovolene), "");
                    }
                    else
                    {
                        SupervisorCore.ShowDialogMessage(string.Format("Zaměstnanec má vyčerpanou celou dovolenou.", stavDovolene), "");
                    }
                }
            }
        }

        private void SumaDM_Clicked(object? sender, EventArgs e)
        {
            MzdovyDoklad? mzdovyDoklad = (((AXMenuItem)sender!).Form as Forms.FormData)!.FocusedDataObject as MzdovyDoklad;
              
            if (mzdovyDoklad != null)
            {
                // Recalculates the document's DM summary in place on the focused object.
                mzdovyDoklad.AktualizujSumarDM();
            }
        }

        private void CistaMzda_Clicked(object sender, EventArgs e)
        {
			// Any exception is reported through ShowException, and the wait form is hidden in
			// finally on every path.
			try
			{
                IAXDataDescription data = ((Forms.FormData)((AXMenuItem)sender).Form).FocusedDataObject;
                MzdovyDoklad? podleDokladu = data as MzdovyDoklad;
                if (podleDokladu != null)
                {
                    Zamestnanec zamestnanec = podleDokladu.Zamestnanec;
                    if (zamestnanec != null)
                    {
                        var  rok = 0;
                        var  mesic = 0;                      

						IList<MzdovaSlozka> kalkulace = new List<MzdovaSlozka>();

						decimal chybiSpotrebovatDovolene = 0;
						// The calculation runs in its own DatovyProstor. The scratch document and
						// the row copies never enter the form's session and are disposed with the
						// space.
						using (DatovyProstor prostor = new DatovyProstor())
						{
							// The scratch document only receives the computed rows; it is given
							// the period and the wage parameters that the calculation needs.
							var dok = new MzdovyDoklad(prostor.Session);
							rok = podleDokladu.Rok;
							mesic = podleDokladu.Mesic;
							dok.Rok = rok;
							dok.Mesic = mesic;
							// Takes the same year's parameters with the latest month not after the
							// document's month. For example, month 5 with records for months 1 and
							// 4 picks month 4; if none exist, the value is null.
							dok.MzdoveParametry =  prostor.Query<MzdoveParametry>().Where(x => x.Rok == rok && x.Mesic <= mesic).OrderByDescending(x => x.Mesic).FirstOrDefault();

							BLMzdy.OdvodyzMezd odvodyMezd = new BLMzdy.OdvodyzMezd();

							// Inputs come from every other document of the same year, month and
							// employee, except the UZ series. The focused document is excluded
							// here because its rows are added below from memory.
							List<MzdovaSlozka> vstupy = prostor.Query<MzdovaSlozka>()
								.Where(slozka => slozka.SkupinaDokladu.Doklad.Rok == rok
								&& slozka.SkupinaDokladu.Doklad.Mesic == mesic
								&& slozka.SkupinaDokladu.Zamestnanec.Oid == zamestnanec.Oid
								&& slozka.SkupinaDokladu.Doklad.Rada.Rada != "UZ"
								&& slozka.SkupinaDokladu.Doklad.Oid != podleDokladu.Oid).ToList();

                            foreach (var skupina in podleDokladu.Skupiny)
                            {
                                foreach (MzdovaSlozka radek in skupina.Radky)
                                {
                                    // Rows are copied into the calculation session, so values
                                    // typed on the form but not yet saved are included.
                                    var kopie = VytvorKopiiProPredbeznyVypocet(radek, prostor);
                                    vstupy.Add(kopie);
                                }
                            }

                            // DruhMzdy codes must be unique; a duplicate Kod makes ToDictionary
                            // throw, and the error is shown by the catch block.
                            Dictionary<string, DruhMzdy> mapaDruhu = prostor.Query<DruhMzdy>().ToDictionary(x => x.Kod);

							// The employee is reloaded in the calculation session. If the key is
							// not found, the holiday balance stays 0 and activeZam is passed on as
							// null.
							Zamestnanec activeZam = prostor.Session.GetObjectByKey<Zamestnanec>(zamestnanec.Oid);

							BLMzdy.MesicniUdaj udaje = new BLMzdy.MesicniUdaj();

                            if (activeZam != null)
                            {
                                // Worked hours count codes 122 and 120 plus every
                                // wage-compensation type; these totals feed the month data given
                                // to DejDovolenou.
                                decimal odpracovaneHodiny = vstupy.Sum(x => (x.DruhMzdy.Kod == "122" || x.DruhMzdy.Kod == "120" || x.DruhMzdy.Skupina == SkupinaDruhuMezdEnum.NáhradyMzdy) ? x.Hodiny : 0);
                                decimal cerpaniDovolene = vstupy.Sum(x => x.DruhMzdy.CerpaniDovolene != CerpaniDovoleneEnum.Není_dovolená ? x.Hodiny : 0);
                                decimal dnyNeschopnosti = vstupy.Sum(x => x.DruhMzdy.Kod == "195" ? x.Dny : 0);
                                decimal neomluveneHodiny = vstupy.Sum(x => x.DruhMzdy.Kod == "901" ? x.Hodiny : 0);

                                udaje.odpracovaneHodiny = odpracovaneHodiny;
                                udaje.neomluveneHodiny = neomluveneHodiny;
                                udaje.dnyNeschopnosti = dnyNeschopnosti;


                                // Passing mesic - 1 takes the entitlement and usage as of the
                                // previous month, because this month's usage is subtracted
                                // separately below.
                                BLMzdy.DovolenaZamestnance pravaDovolena = BLMzdy.DejDovolenou(activeZam, rok, mesic - 1, new DateTime?(), null, null, udaje);
                                // Remaining = entitlement to date + carried over − sickness
                                // reduction − earlier usage − this month's usage − unexcused
                                // hours. Example: 160 + 16 − 0 − 80 − 24 − 8 = 64 hours still to
                                // take.
                                chybiSpotrebovatDovolene = pravaDovolena.DovolenaKeDni + pravaDovolena.PrevodDovolene - pravaDovolena.KraceniZaNemoc - pravaDovolena.CerpaniDovolene - cerpaniDovolene - neomluveneHodiny;
                            }
						
							// Only inputs with non-zero days, hours or amount are listed. The
							// calculation below still receives the full input list.
							foreach (MzdovaSlozka vstup in vstupy.Where(x => x.Dny != 0 || x.Hodiny != 0 || x.Castka != 0))
							{
								kalkulace.Add(vstup);
							}

							BLMzdy.VypoctiCistouMzduZamestnance(activeZam, vstupy, dok, mapaDruhu, odvodyMezd, true);

							// The computed rows of the scratch document's first group are appended
							// after the inputs, so the dialog shows inputs followed by results.
							if (dok.Skupiny.FirstOrDefault() != null)
							{
								foreach (MzdovaSlozka slozka in dok.Skupiny.FirstOrDefault()!.Radky)
								{
									kalkulace.Add(slozka);
								}
							}
						}

                        var dialog = new DialogPredbeznaCistaMzda(null) { Caption = zamestnanec.ThisString };
						dialog.Run();
						dialog.Caption = $"{zamestnanec.ThisString} {mesic}/{rok}";

						dialog.NastavData(kalkulace);
						dialog.Show();
						dialog.Caption = $"{zamestnanec.ThisString} {mesic}/{rok}";

						// The "still to take" and "fully used" messages appear only when
						// employment ends in the document's own month and year.
						if (podleDokladu.Zamestnanec.DatumUkonceni != null)
						{
							if (podleDokladu.Zamestnanec.DatumUkonceni.Value.Year == rok)
							{
								if (podleDokladu.Zamestnanec.DatumUkonceni.Value.Month == mesic && chybiSpotrebovatDovolene > 0)
								{
									SupervisorCore.ShowDialogMessage(string.Format("Zaměstnanci chybí vyčerpat {0:F2} hodin dovolené.", chybiSpotrebovatDovolene), "");
								}
							}
						}

						if (podleDokladu.Zamestnanec.DatumUkonceni != null)
						{
							if (podleDokladu.Zamestnanec.DatumUkonceni.Value.Year == rok)
							{
								if (podleDokladu.Zamestnanec.DatumUkonceni.Value.Month == mesic && chybiSpotrebovatDovolene == 0)
								{
									SupervisorCore.ShowDialogMessage(string.Format("Zaměstnanec má vyčerpanou celou dovolenou.", chybiSpotrebovatDovolene), "");
								}
							}
						}
						// An overdrawn balance is reported whatever the employment end date is.
						if (chybiSpotrebovatDovolene < 0)
						{
							SupervisorCore.ShowDialogMessage(string.Format("Zaměstnanec přečerpal dovolenou o {0:F2} hodin.", chybiSpotrebovatDovolene), "");
						}
					}
                    else
                    {
                        // Without an employee in the header no calculation is attempted.
                        SupervisorCore.ShowDialogMessage("V hlavičce dokladu není zaměstnanec");
                    }
                }
            }
            catch (Exception ex)
            {
                SupervisorCore.ShowException(ex);
            }
            finally
            {
                SupervisorCore.HideWaitForm();
            }
        }

		/// <summary>
		/// Scalar values are copied directly. Each referenced object is fetched again by Oid in the
		/// target session, so the copy never points into the source session, and a null reference
		/// stays null.
		/// </summary>
		private static MzdovaSlozka VytvorKopiiProPredbeznyVypocet(MzdovaSlozka zdroj, DatovyProstor prostor)
		{
			var kopie = new MzdovaSlozka(prostor.Session)
			{
				DruhMzdy = zdroj.DruhMzdy == null ? null : prostor.Session.GetObjectByKey<DruhMzdy>(zdroj.DruhMzdy.Oid),
				Dny = zdroj.Dny,
				Hodiny = zdroj.Hodiny,
				Mnozstvi = zdroj.Mnozstvi,
				Sazba = zdroj.Sazba,
				Castka = zdroj.Castka,
				Stredisko = zdroj.Stredisko == null ? null : prostor.Session.GetObjectByKey<Stredisko>(zdroj.Stredisko.Oid),
				Cinnost = zdroj.Cinnost == null ? null : prostor.Session.GetObjectByKey<Cinnost>(zdroj.Cinnost.Oid),
				Zakazka = zdroj.Zakazka == null ? null : prostor.Session.GetObjectByKey<Zakazka>(zdroj.Zakazka.Oid),
				Stroj = zdroj.Stroj == null ? null : prostor.Session.GetObjectByKey<Stroj>(zdroj.Stroj.Oid),
				Poznamka = zdroj.Poznamka,
				RadekFormulare = zdroj.RadekFormulare == null ? null : prostor.Session.GetObjectByKey<MzdovyFormularRadek>(zdroj.RadekFormulare.Oid),
				Srazka = zdroj.Srazka == null ? null : prostor.Session.GetObjectByKey<ZamestnanecSrazka>(zdroj.Srazka.Oid),
				PraceVRizikovychProfesich = zdroj.PraceVRizikovychProfesich
			};
			return kopie;
		}
	}
}
