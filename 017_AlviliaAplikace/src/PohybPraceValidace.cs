/*
 * Keeps a work line (PohybPrace) consistent as it is created, edited and deleted. OnChanged is the
 * hub: each changed property fills in related data, such as the employee, subject, order, work
 * item, dates, hours and prices, and then pushes totals and recalculation flags to the owning
 * report, shift, service order or task. doplnceny picks the unit prices from the first available
 * source and adds machine rates on top. DejZamestnance and DoplnPraciPracovnika resolve the
 * employee and the default work item. DoplnStrojeDoPohybuPrace is a separate bulk routine that
 * fills in missing machines.
 */
namespace Alvilia.Aplikace
{
	using Torravio.Framework;
	using System;
	using System.Collections.ObjectModel;
	using System.Linq;
	using DevExpress.Xpo;
	using static DevExpress.Xpo.XPQueryExtensions;
	using System.Text.Json.Serialization;
	using Torravio.Model;
	using System.Runtime.CompilerServices;
	using System.ServiceModel.Channels;
	using System.ServiceModel;
	using Torravio.WMS;
	using System.Xml.Serialization;
	using Komunikace.Core;
	using System.Drawing.Design;
	using System.Security.Cryptography;

	#region PohybPraceValidace

	/// <summary>
	/// Data rule bound to PohybPrace through the AXProxy attribute. It carries no state of its own,
	/// so every method works only on the line passed in and the objects it references.
	/// </summary>
	[AXProxy(typeof(PohybPrace))]
	public class PohybPraceValidace : AXDataRule<PohybPrace>
	{
		public PohybPraceValidace(AXSpace dataSpace) : base(dataSpace)
		{
		}

		/// <summary>
		/// Resolves the employee behind a subject. A directly linked Zamestnanec wins if it
		/// qualifies. Otherwise, when the subject is flagged as an employee, the session is queried
		/// for employees whose Osoba has the subject's Oid. With jenServisniTechnik set, only an
		/// employee whose profession is marked ServisniTechnik qualifies, and a missing profession
		/// counts as not qualifying.
		/// </summary>
		private static Zamestnanec DejZamestnance(Subjekt subjekt, bool jenServisniTechnik = false)
		{
			if (subjekt == null)
			{
				return null;
			}

			// A direct employee that fails the technician filter does not end the search; the code
			// falls through to the session query below.
			if (subjekt.Zamestnanec != null)
			{
				if (!jenServisniTechnik || (subjekt.Zamestnanec.Profese?.ServisniTechnik ?? false))
				{
					return subjekt.Zamestnanec;
				}
			}

			// A subject that is not flagged as an employee yields null without querying, even when
			// a non-qualifying direct employee was found above.
			if (!subjekt.JeZamestnanec)
			{
				return null;
			}

			var zams = subjekt.Session.Query<Zamestnanec>().Where(x => x.Osoba != null && x.Osoba.Oid == subjekt.Oid).ToArray();

			if (jenServisniTechnik)
			{
				return zams.FirstOrDefault(x => x.Profese?.ServisniTechnik ?? false);
			}

			return zams.FirstOrDefault();
		}

		/// <summary>
		/// Fills the work item only when it is empty. It tries the employee's default first, then
		/// the subject's default, then the first PolozkaPrace marked Vychozi, so an item the user
		/// already chose is never replaced.
		/// </summary>
		private static void DoplnPraciPracovnika(PohybPrace data)
		{
			//rychle se i v případě že by tam řádek práce nějak zůstal == null dal najit pro debugovací účely
			if (data.Prace == null)
				data.Prace = data.Zamestnanec?.VychoziPrace ?? data.Subjekt?.VychoziPrace ?? data.Session.Query<PolozkaPrace>().FirstOrDefault(x => x.Vychozi);
		}

		/// <summary>
		/// Dispatches on the change reason and the property name. Most work happens on Refresh of a
		/// line that is not deleted; deletion, Initializing and PostInitialization have their own
		/// blocks. Handlers run in sequence within one call, so an earlier block can change values
		/// that a later block reads.
		/// </summary>
		public override void OnChanged(PohybPrace data, IAXObjectChangedEventArgs e)
		{
			base.OnChanged(data, e);

			//Pro nove radky si pretizime estima na neco smysluplneho a drive nez se zpristupni UserInterface
			if (e.Reason == IAXObjectChangedReasonEnum.Initializing && data.IsNew)
			{
				// Defaults for a brand-new line, applied before the user sees it: start time now
				// and the note shown on billing.
				data.Datum = DateTime.Now;
				data.ZobrazitPoznamkuNaVyuctovani = true;
            }

			if (e.Reason == IAXObjectChangedReasonEnum.Refresh)
			{
				data.Smena?.ForceObjectValidation();
			}

			if (e.Reason == IAXObjectChangedReasonEnum.Refresh && !data.IsDeleted)
			{
				if (e.PropertyName == nameof(PohybPrace.Doklad) && data.IsNew && data.Doklad != null)
				{
					data.CisloRadku = (data.Doklad.PohybyPrace.Count > 0 ? data.Doklad.PohybyPrace.Max(x => x.CisloRadku) : 0) + 1;
				}

				//Docasne odddelim data z dokladu
				if (e.PropertyName == nameof(PohybPrace.Doklad) && data.IsNew)
				{
					// Only a VykazPrace header supplies defaults. DatumOd is preferred over Datum
					// for the start, and DatumDo, Dny and Hodin are copied only when they are set
					// or positive, so empty header values do not blank the line.
					var dokl = data.Doklad as VykazPrace;
					if (dokl != null)
					{
						data.Zamestnanec = dokl.Zamestnanec;
						data.Subdodavatel = dokl.Subdodavatel;
						data.Zakazka = dokl.Zakazka;
						
						if (dokl.DatumOd.HasValue)
						{
							data.Datum = dokl.DatumOd.Value;
						}
						else
						{
							data.Datum = dokl.Datum;
						}

						if (dokl.DatumDo.HasValue)
						{
							data.DatumDo = dokl.DatumDo.Value;
						}

						if (dokl.Dny > 0)
						{
							data.Dny = dokl.Dny;
						}

						if (dokl.Hodin > 0)
						{
							data.Hodin = dokl.Hodin;
						}
					}
				}

				//Prepocist text pri volbe prace
				if (e.PropertyName == nameof(PohybPrace.Prace))
				{
					// A cleared work item reports an error instead of clearing the texts. A chosen
					// item replaces Text and Poznamka only where its names are non-null. This is
					// the only call to doplnceny that also fills default hours.
					if (data.Prace == null)
						e.Error = "Nezadána položka práce";
					else
                    {
						data.Text = data.Prace.Nazev ?? data.Text;
						data.Poznamka = data.Prace.Nazev2 ?? data.Poznamka;
						doplnceny(data, true);
                    }
				}

				//Osetreni fakturaci
				if (e.PropertyName == nameof(PohybPrace.TypPrace))
				{
					// When a billable work type is chosen, the note and hours are copied to the
					// billing fields. Choosing a non-billable type leaves the existing billing
					// values untouched.
					if ((data.TypPrace?.Fakturovat ?? false))
					{
						data.FakturacniText = data.Poznamka;
						data.Fakturovat = true;
						data.FakturacniHodiny = data.Hodin;
					}
				}

				if (e.PropertyName == nameof(PohybPrace.Poznamka))
				{
					if ((data.TypPrace?.Fakturovat ?? false))
					{
						data.FakturacniText = data.Poznamka;
					}
				}

				if (e.PropertyName == nameof(PohybPrace.Hodin))
				{
					// TimeSpan.FromHours throws for NaN, infinity or out-of-range hours, so only
					// finite values from zero up to TimeSpan.MaxValue.TotalHours are converted.
					// Doba is rewritten only when it differs from Hodin after rounding. Combined
					// with the Doba handler's equality check, this keeps the two from overwriting
					// each other: Hodin 1.5 sets Doba to 1:30, and the Doba handler then finds
					// them equal and leaves Hodin alone.
					if (!double.IsNaN(data.Hodin) && !double.IsInfinity(data.Hodin) && data.Hodin >= 0 && data.Hodin < TimeSpan.MaxValue.TotalHours)
					{
						if (data.Hodin != AXMath.Round(ConvertToHalfHours(Convert.ToSingle(data.Doba.TotalHours)), 2))
							data.Doba = TimeSpan.FromHours(data.Hodin);
					}

					if ((data.TypPrace?.Fakturovat ?? false))
					{
						data.FakturacniHodiny = data.Hodin;
					}
				}

				if (e.PropertyName == nameof(PohybPrace.Stroj))
				{
					// A machine's default work item replaces the current one only when the machine
					// has one. Prices are then recalculated without touching the hours.
					if (data.Stroj?.VychoziPrace != null)
					{
						data.Prace = data.Stroj.VychoziPrace;
					}
					doplnceny(data, false);
				}

				if (e.PropertyName == nameof(PohybPrace.Subdodavatel))
				{
					if (data.Subdodavatel?.Prace != null)
					{
						data.Prace = data.Subdodavatel.Prace;
					}
					doplnceny(data, false);
				}

				if (e.PropertyName == nameof(PohybPrace.Zamestnanec))
				{
					// Changing the employee sets the cost centre from that employee, but sets the
					// subject only when it is still empty.
					if (data.Zamestnanec != null)
					{
						data.Stredisko = data.Zamestnanec.Stredisko;
						if (data.Subjekt == null)
                        {
							data.Subjekt = data.Zamestnanec.Osoba;
                        }
						
						// Keeps the report header employee in step with its lines. An empty header
						// takes this employee when no other line names someone else. A differing
						// header is switched to this employee if all named lines agree; otherwise
						// it is cleared. For example, if another line still names A and this line
						// changes to B, the header becomes null.
						if (data.Doklad is VykazPrace doklad && data.Zamestnanec is { } zam)
						{
							if (doklad.Zamestnanec == null)
							{
								if (!doklad.PohybyPrace.Any(x => x.Zamestnanec != null && x.Zamestnanec.Oid != zam.Oid))
									doklad.Zamestnanec = zam;
							}
							else if (doklad.Zamestnanec != data.Zamestnanec)
							{
								if (!doklad.PohybyPrace.Any(x => x.Zamestnanec != null && x.Zamestnanec.Oid != zam.Oid))
								{
									doklad.Zamestnanec = zam;
								}
								else
								{
									doklad.Zamestnanec = null;
								}
							}
						}

						if (data.Zamestnanec?.VychoziPrace != null)
						{
							data.Prace = data.Zamestnanec.VychoziPrace;
						}
						doplnceny(data, false);
					}
				}

				if (e.PropertyName == nameof(PohybPrace.Subjekt))
				{
					if (data.Subjekt != null)
					{
						// The cost centre follows the subject only when empty. The employee and
						// subcontractor are always overwritten from the subject, even with null,
						// and then a default work item is filled if none is set.
						if (data.Stredisko == null)
						{
							data.Stredisko = data.Subjekt.Stredisko;
						}

						if (data.Subjekt != null)
						{
							data.Zamestnanec = DejZamestnance(data.Subjekt);
							data.Subdodavatel = data.Subjekt.Subdodavatel;
							DoplnPraciPracovnika(data);
						}
					}
				}

				//Aby se hned, co je jasne kdo provedl plneni defaultne natahla spravna cena
				if (e.PropertyName == nameof(PohybPrace.Zakazka))
				{
					if (data.Zakazka != null)
					{
						// On a report, the order is copied to the header while this is the only
						// line. With more lines, a differing order clears the header order.
						if (data.Doklad is VykazPrace doklad)
						{
							if (doklad.PohybyPrace.Count == 1)
                            {
								doklad.Zakazka = data.Zakazka;
                            }
							else if (doklad.Zakazka != data.Zakazka)
                            {
								doklad.Zakazka = null;
							}
						}
						else if (data.Smena == null)
						{
							// Outside a report and without a shift, the order's responsible person
							// fills the subject and employee when they are empty. The employee
							// must be a service technician here.
							if (data.Subjekt == null)
							{
								if (data.Zakazka?.ZodpovednaOsoba != null)
								{
									data.Subjekt = data.Zakazka?.ZodpovednaOsoba;
								}
							}

							if (data.Zamestnanec == null)
							{
								if (data.Zakazka?.ZodpovednaOsoba != null)
								{
									data.Zamestnanec = DejZamestnance(data.Zakazka.ZodpovednaOsoba, true);
									DoplnPraciPracovnika(data);
								}
							}

							//Pokud jste pracant servisuje strojem automaticky dopln SHB
							if (data.Zakazka is ServisniZakazka szak)
							{
								// A service order resets the line to one hour at the current time
								// and takes the order's machine.
								data.Datum = DateTime.Now;
								data.DatumDo = DateTime.Now;
								data.Hodin = 1;
								data.Stroj = szak.Stroj;
							}
						}
					}
					else
                    {
                        // When the order is cleared, the previous service order is recalculated so
                        // it no longer counts this line.
                        if (e.OldValue is ServisniZakazka ozak)
                        {
                            ozak.PrepoctiServisniZakazku();
                        }
                    }

					// Only new lines inherit the warranty flag. AnoNe1 is never switched off here.
					if(data.IsNew && data.Zakazka is ServisniZakazka servizak)
                    {
						if(servizak.ZarucniOprava)
                        {
							data.AnoNe1 = true;
                        }
                    }

					// A customer discount above zero overrides Sleva. A zero or missing discount
					// keeps the current one.
					if (data.Zakazka is ServisniZakazka szallkazka && szallkazka.Odberatel is { Sleva: > 0 })
					{
						data.Sleva = Convert.ToSingle(szallkazka.Odberatel.Sleva);
					}
				}

				if (e.PropertyName == nameof(PohybPrace.Pozadavek))
				{
					if (data.Pozadavek != null)
					{
						// A shift fixes the subject, so the request's subject is used only for
						// lines without a shift.
						if (data.Smena == null)
						{
							data.Subjekt = data.Pozadavek.Subjekt;
						}
						data.Zakazka = data.Pozadavek.Zakazka;
						data.Prace = data.Pozadavek.Prace;
						data.Ukol = data.Pozadavek.Ukol;
					}
				}

				if (e.PropertyName == nameof(PohybPrace.Smena))
				{
					if (data.Smena != null)
					{
						data.Subjekt = data.Smena.Subjekt;
						data.Datum = data.Smena.ZakladniDobaOd;
						data.DatumDo = data.Smena.ZakladniDobaDo;
					}

					// The shift the line was moved away from is revalidated so its totals drop
					// this line.
					if (e.OldValue is PracovniSmena sm1)
					{
						sm1.ForceObjectValidation();
					}
				}

				if (e.PropertyName == nameof(PohybPrace.Smena) || e.PropertyName == nameof(PohybPrace.Prace))
				{
					// Fills an empty duration with what is left of the shift's daily quota.
					// Absence items use the absence quota minus the existing absence lines, and
					// other items use the work quota minus the non-absence lines. For example, an
					// 8h quota with 3h already booked gives 5h.
					if (data.Doba == TimeSpan.Zero && data.Prace != null && data.Smena != null)
					{
						if (data.Prace != null && data.Prace.Absence)
						{
							data.Doba = data.Smena.DenniDochazkaAbsence - TimeSpan.FromSeconds(data.Smena.PohybyPrace.Sum(radek => radek.JeAbsence ? radek.Doba.TotalSeconds : 0));
						}
						else
						{
							data.Doba = data.Smena.DenniDochazkaPrace - TimeSpan.FromSeconds(data.Smena.PohybyPrace.Sum(radek => radek.JeAbsence ? 0 : radek.Doba.TotalSeconds));
						}
					}
				}

				if (e.PropertyName == nameof(PohybPrace.Doba))
				{
					// Hours are recalculated from the duration unless they are already finite, in
					// range and exactly equal to it. This is the counterpart of the Hodin handler.
					if (double.IsNaN(data.Hodin) || double.IsInfinity(data.Hodin) || data.Hodin < 0 || data.Hodin >= TimeSpan.MaxValue.TotalHours || data.Doba != TimeSpan.FromHours(data.Hodin))
						data.Hodin = AXMath.Round(ConvertToHalfHours(Convert.ToSingle(data.Doba.TotalHours)), 2);

					if (data.Smena != null)
					{
						// Recomputes the shift's reported work and absence totals by summing every
						// line's duration, split by JeAbsence.
						data.Smena.DenniVykazanaPrace = TimeSpan.FromSeconds(data.Smena.PohybyPrace.Sum(radek => radek.JeAbsence ? 0 : radek.Doba.TotalSeconds));
						data.Smena.DenniVykazanaAbsence = TimeSpan.FromSeconds(data.Smena.PohybyPrace.Sum(radek => radek.JeAbsence ? radek.Doba.TotalSeconds : 0));
					}
				}

				if (e.PropertyName == nameof(PohybPrace.Ukol))
				{
					if (data.Ukol != null)
					{
						if (data.Ukol.VychoziPrace != null)
						{
							data.Prace = data.Ukol.VychoziPrace;
						}

						if (data.Ukol.Zakazka != null)
						{
							data.Zakazka = data.Ukol.Zakazka;
						}

						if (data.Zakazka != null)
						{
							//Jestli pracant vykazuje prace, ktera ma navazany ukol
							if (data.Pozadavek?.Ukol?.Oid != data.Ukol.Oid)
							{
								data.Pozadavek = data.Session.Query<PozadavekNaPraci>().Where(x => x.Zakazka == data.Zakazka && x.Ukol == data.Ukol).FirstOrDefault();
							}
						}

						data.UkolSplnenoProcent = data.Ukol.Prubeh;
					}
				}

				if (e.PropertyName == nameof(PohybPrace.Aktivita))
				{
					if (data.Aktivita != null)
					{
						if (data.Aktivita.Uzivatel != null && data.Aktivita.Uzivatel.Subjekt != null)
						{
							// The activity's user supplies the employee, the default work and the
							// subject, but only when that user has a subject.
							data.Zamestnanec = data.Aktivita.Uzivatel.Zamestnanec;
							if (data.Zamestnanec?.VychoziPrace != null)
							{
								data.Prace = data.Zamestnanec.VychoziPrace;
							}

							data.Subjekt = data.Aktivita.Uzivatel.Subjekt;
						}

						if (data.Aktivita is Ukol)
						{
							data.Datum = DateTime.Today;
							data.DatumDo = DateTime.Today;
						}
						else
						{
							data.Datum = data.Aktivita.DatumOd;
							data.DatumDo = data.Aktivita.DatumDo;
							// Non-task activities give the line their exact span. For example,
							// 9:00 to 11:30 sets Doba to 2:30.
							data.Doba = data.Aktivita.DatumDo - data.Aktivita.DatumOd;
						}

						// The activity's link to a work request is found by comparing each linked
						// object's DataInfo key with the key for PozadavekNaPraci.
						if (data.Aktivita.Objekty.FirstOrDefault(x => x.Objekt.DataInfo.Oid == SupervisorKlasikCore.DejKlicDataInfa(typeof(PozadavekNaPraci))) is { } vazba)
						{
							data.Pozadavek = vazba.Objekt.DejDatovyObjekt() as PozadavekNaPraci;
						}
					}
				}

				//Doplni vazbu aktivity na zakazku, aby naslouchala zmenam
				if (e.PropertyName == nameof(PohybPrace.Zakazka) && data.Zakazka != null && data.Aktivita != null && data.Aktivita.Objekty.Count(x => x.Objekt == data.Zakazka.GetAXGUID()) == 0)
				{
					data.Aktivita.Objekty.Add(new VazbaAktivityNaGUID(data.Session) { Objekt = data.Zakazka.GetAXGUID() });
				}

				if (e.Reason == IAXObjectChangedReasonEnum.Refresh && (e.PropertyName == nameof(PohybPrace.Smena)))
				{
					// Both the old and the new shift are flagged for recalculation in validation
					// group 1. Clearing the shift also clears the subject.
					if (e.OldValue is PracovniSmena sm3)
					{
						sm3.PrepocistVykazanouPraci = true;
						sm3.ValidationGroupIndex = 1;
					}

					if (e.NewValue is PracovniSmena sm4)
					{
						sm4.PrepocistVykazanouPraci = true;
						sm4.ValidationGroupIndex = 1;
					}

					data.Subjekt = data.Smena?.Subjekt;
				}

				if (e.Reason == IAXObjectChangedReasonEnum.Refresh && e.PropertyName == nameof(PohybPrace.Doba))
				{
					if (data.Smena != null)
					{
						data.Smena.PrepocistVykazanouPraci = true;
						data.Smena.ValidationGroupIndex = 1;
					}
				}

				if (e.PropertyName == nameof(PohybPrace.Hodin) && data.Smena != null && data.JeAbsence)
				{
					// Absence days from hours on a shift line: 0h gives 0 days, up to 4h gives
					// half a day, and more gives a full day. For example, 3.5h gives 0.5 and 6h
					// gives 1.
					if (data.Hodin == 0)
					{
						data.Dny = 0;
					}
					else if (data.Hodin <= 4)
					{
						data.Dny = 0.5;
					}
					else
					{
						data.Dny = 1;
					}
				}

				if (e.PropertyName == nameof(PohybPrace.Stroj) || e.PropertyName == nameof(PohybPrace.Hodin) || e.PropertyName == nameof(PohybPrace.Mnozstvi) || e.PropertyName == nameof(PohybPrace.CenaHodNakladStroj))
				{
					// Machine cost is hours times the hourly machine rate. For example, 2.5h at
					// 400 gives 1000.
					data.CastkaNakladStroj = (decimal)data.Hodin * data.CenaHodNakladStroj;
				}
			}

			// A deleted line still flags its shift, so the shift totals are rebuilt without it.
			if (e.Reason == IAXObjectChangedReasonEnum.ObjectDeleted && data.Smena != null)
			{
				{
					data.Smena.PrepocistVykazanouPraci = true;
					data.Smena.ValidationGroupIndex = 1;
				}
			}

			if (e.Reason == IAXObjectChangedReasonEnum.Refresh && !data.IsDeleted)
			{
				if (e.PropertyName == nameof(PohybPrace.Prace) ||
					e.PropertyName == nameof(PohybPrace.Stroj) ||
					e.PropertyName == nameof(PohybPrace.Hodin) ||
					e.PropertyName == nameof(PohybPrace.Mnozstvi) ||
					e.PropertyName == nameof(PohybPrace.CenaNaklad) ||
					e.PropertyName == nameof(PohybPrace.CenaVynos) ||
					e.PropertyName == nameof(PohybPrace.Sleva) ||
					e.PropertyName == nameof(PohybPrace.CastkaVynos))
				{
					// For fixed-amount work the total is authoritative. The discount is zeroed and
					// the unit price is derived back as CastkaVynos divided by hours plus
					// quantity, rounded to a whole number. For example, 1000 over 2h plus 2 units
					// gives 250. Zero hours gives a unit price of zero.
					if (data.Prace?.PevnaCastka ?? false)
					{
						data.Sleva = 0;
						if (data.Hodin == 0)
						{
							data.CenaVynos = 0;
						}
						else
						{
							data.CenaVynos = Math.Round(data.CastkaVynos / (decimal)(data.Hodin + data.Mnozstvi), 0);
						}
					}
					else
					{
						// Cost is (quantity + hours) times the unit cost. With a non-zero unit
						// price, revenue is (quantity + hours) times the price times (100 −
						// Sleva)/100. For example, 2h at 500 with 10% gives 900. A zero price
						// leaves an entered total unchanged.
						data.CastkaNaklad = (decimal)data.Mnozstvi * data.CenaNaklad + (decimal)data.Hodin * data.CenaNaklad;

						if (data.CenaVynos != 0)
						{
							data.CastkaVynos = (decimal)data.Mnozstvi * (data.CenaVynos) * (100 - (decimal)data.Sleva) / 100 + (decimal)data.Hodin * (data.CenaVynos) * (100 - (decimal)data.Sleva) / 100;
						}
					}
				}
			}

			// Any change that affects pricing, travel or the flags recalculates the whole service
			// order. Ticking AnoNe1 also marks the order as a warranty repair, but unticking never
			// reverses it.
			if(data.Zakazka is ServisniZakazka szkka && e.Reason == IAXObjectChangedReasonEnum.Refresh && e.IsPropertyChanged(nameof(PohybPrace.Prace), nameof(PohybPrace.Stroj), nameof(PohybPrace.Hodin), nameof(PohybPrace.Mnozstvi), nameof(PohybPrace.CenaVynos), nameof(PohybPrace.Sleva), nameof(PohybPrace.CastkaVynos), nameof(PohybPrace.CestovneKm), nameof(PohybPrace.CestovneCenaVynos), nameof(PohybPrace.AnoNe1), nameof(PohybPrace.AnoNe2)))
			{
				szkka.PrepoctiServisniZakazku();

				if(e.IsPropertyChanged(nameof(PohybPrace.AnoNe1)) && data.AnoNe1)
                {
					szkka.ZarucniOprava = true;
                }
			}

			if (e.Reason == IAXObjectChangedReasonEnum.PostInitialization && e.PropertyName == null)
			{
				//Upozorneni, pokud je vykaz v ruzném mesici
				if (data.Smena != null)
				{
					// Only shift lines must start and end in the same calendar month. The check
					// compares year and month, so 31 Jan to 1 Feb fails.
					if (data.Datum.Year != data.DatumDo.Year || data.Datum.Month != data.DatumDo.Month)
					{
						e.Error = "Interval Datum od - Datum do nespadá do jednoho měsíce";
					}
				}

				if (data.Ukol != null)
				{
					data.DatovyProstor.ForceObjectValidation(data.Ukol);
					// The task's progress becomes the highest percentage on any of its lines; with no
					// such line it stays as it was.
					data.Ukol.Prubeh = data.Session.Query<PohybPrace>().Where(x => x.Ukol.Oid == data.Ukol.Oid && x.UkolSplnenoProcent != null).Max(x => x.UkolSplnenoProcent) ?? data.Ukol.Prubeh;
				}
			}
		}

		/// <summary>
		/// Passes the value through AXMath.Round with two decimals and converts the result back to
		/// float.
		/// </summary>
		public static float ConvertToHalfHours(float data)
		{
			return Convert.ToSingle(AXMath.Round(data, 2));
		}

		/// <summary>
		/// Fills the line's prices from the first source present: the request, then the employee,
		/// then the subcontractor, then the work item. Zero request prices and null subcontractor
		/// prices leave or fall back to the other values. doplnitHodiny also copies the work item's
		/// default hours when they are positive.
		/// </summary>
		public void doplnceny(PohybPrace pohyb, bool doplnitHodiny = false)
        {
			if (pohyb.Pozadavek != null)
			{
				if (pohyb.Pozadavek.CenaVynos != 0)
				{
					pohyb.CenaVynos = pohyb.Pozadavek.CenaVynos;
				}

				if (pohyb.Pozadavek.CenaNaklad != 0)
				{
					pohyb.CenaNaklad = pohyb.Pozadavek.CenaNaklad;
				}

				if (doplnitHodiny && pohyb.Prace?.VychoziPocetHodin > 0)
				{
					pohyb.Hodin = pohyb.Prace.VychoziPocetHodin;
				}
			}
			else if (pohyb.Zamestnanec != null)
			{
				decimal cenaVynos = 0;
				decimal cenaNaklad = 0;

				if (pohyb.Prace != null)
				{
					// An employee-specific price for this work item takes precedence. A zero price
					// or cost from it, or a missing record, falls back to the work item's own
					// values.
					var zamVynos = pohyb.Session.Query<ZamestnanecProPolozkuPrace>().Where(x => x.Zamestnanec == pohyb.Zamestnanec && x.PolozkaPrace != null && x.PolozkaPrace.Oid == pohyb.Prace.Oid).FirstOrDefault();

					if (zamVynos != null)
					{
						cenaVynos = zamVynos.CenaVynos;
						cenaNaklad = zamVynos.CenaNaklad;
					}

					if (cenaVynos == 0)
					{
						cenaVynos = pohyb.Prace.CenaVynos;
					}

					if (cenaNaklad == 0)
					{
						cenaNaklad = pohyb.Prace.CenaNaklad;
					}

					// For fixed-amount work the revenue goes to the total rather than the unit
					// price, which matches the fixed-amount branch in OnChanged.
					if (pohyb.Prace.PevnaCastka)
					{
						pohyb.CastkaVynos = cenaVynos;
					}
					else
					{
						pohyb.CenaVynos = cenaVynos;
					}

					pohyb.CenaNaklad = cenaNaklad;

					if (doplnitHodiny && pohyb.Prace.VychoziPocetHodin > 0)
					{
						pohyb.Hodin = pohyb.Prace.VychoziPocetHodin;
					}

					pohyb.CestovneCenaVynos = pohyb.Prace.CestovneCenaVynos;
					pohyb.CestovneCenaNaklad = pohyb.Prace.CestovneCenaNaklad;
				}
			}
			else if (pohyb.Subdodavatel != null)
			{
				if (pohyb.Subdodavatel.CenaNaklad.HasValue)
				{
					pohyb.CenaNaklad = pohyb.Subdodavatel.CenaNaklad.Value;
				}
				else if (pohyb.Prace != null)
				{
					pohyb.CenaNaklad = pohyb.Prace.CenaNaklad;
				}

				if (pohyb.Subdodavatel.CenaVynos.HasValue)
				{
					pohyb.CenaVynos = pohyb.Subdodavatel.CenaVynos.Value;
				}
				else if (pohyb.Prace != null)
				{
					pohyb.CenaVynos = pohyb.Prace.CenaVynos;
				}
			}
			else if (pohyb.Prace != null)
			{
				pohyb.CenaNaklad = pohyb.Prace.CenaNaklad;
				if (pohyb.Prace.PevnaCastka)
				{
					pohyb.CastkaVynos = pohyb.Prace.CenaVynos;
				}
				else
				{
					pohyb.CenaVynos = pohyb.Prace.CenaVynos;
				}
			}

			// Without a request, machine rates are added on top of what was set above. For
			// example, work at 500 plus a machine at 200 gives 700. The machine's hourly cost goes
			// to CenaHodNakladStroj.
			if (pohyb.Pozadavek == null && pohyb.Stroj != null)
			{
				pohyb.CenaVynos += pohyb.Stroj.CenaHodVynos;
				pohyb.CenaHodNakladStroj = pohyb.Stroj.CenaHodNaklad;
				pohyb.CestovneCenaVynos += pohyb.Stroj.CestovneCenaVynos;
				pohyb.CestovneCenaNaklad += pohyb.Stroj.CestovneCenaNaklad;
			}
		}

		/// <summary>
		/// Property names this rule declares for validation. A new collection is built on every
		/// read.
		/// </summary>
		public override Collection<string> PropertiesToValidate
		{
			get
			{
				var oc = new Collection<string>();
				oc.Add(nameof(PohybPrace.Prace));
				oc.Add(nameof(PohybPrace.Hodin));
				oc.Add(nameof(PohybPrace.Mnozstvi));
				oc.Add(nameof(PohybPrace.Sleva));
				oc.Add(nameof(PohybPrace.Pozadavek));
				oc.Add(nameof(PohybPrace.Zakazka));
				oc.Add(nameof(PohybPrace.CenaNaklad));
				oc.Add(nameof(PohybPrace.CenaVynos));
				oc.Add(nameof(PohybPrace.CastkaNaklad));
				oc.Add(nameof(PohybPrace.CastkaVynos));
				oc.Add(nameof(PohybPrace.SkupinaDPH));
				oc.Add(nameof(PohybPrace.Doklad));
				oc.Add(nameof(PohybPrace.TypPrace));
				oc.Add(nameof(PohybPrace.Poznamka));
				oc.Add(nameof(PohybPrace.Doba));
				oc.Add(nameof(PohybPrace.Smena));
				oc.Add(nameof(PohybPrace.Aktivita));
				oc.Add(nameof(PohybPrace.Zamestnanec));
				oc.Add(nameof(PohybPrace.Zakazka));
				oc.Add(nameof(PohybPrace.CestovneKm));
				oc.Add(nameof(PohybPrace.CestovneCenaVynos));
				oc.Add(nameof(PohybPrace.AnoNe1));
				oc.Add(nameof(PohybPrace.AnoNe2));
				oc.Add(nameof(PohybPrace.Stroj));
				oc.Add(nameof(PohybPrace.Subdodavatel));
				oc.Add(nameof(PohybPrace.Ukol));
				oc.Add(nameof(PohybPrace.CenaHodNakladStroj));
				oc.Add(nameof(PohybPrace.Subjekt));
				return oc;
			}
		}

		[GodFunction]
		public static void DoplnStrojeDoPohybuPrace()
		{
			// Gives each line without a machine the machine of its service order, then saves
			// everything in one data space. A failed save is logged as critical and its exception
			// is rethrown, so the whole batch fails together.
			using (DatovyProstor data = new DatovyProstor())
			{
				foreach (var pr in data.Session.Query<PohybPrace>().Where(x => x.Stroj == null).ToList())
				{
					if (pr.Zakazka is ServisniZakazka zak)
					{
						pr.Stroj = zak.Stroj;
					}
				}

				if (!data.Save(true))
				{
					SupervisorCore.LogException(data.Exception, LogSeverityEnum.Critical);
					throw data.Exception;
				}
			}
		}
	}

	#endregion PohybPraceValidace
}
