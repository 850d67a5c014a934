/*
 * Reacts to change events on a cash-document line, dispatching on the event's reason. On load it
 * restores the ledger item from the stored ledger movement and may prefill the movement kind from
 * the template. On property changes it numbers new lines, copies defaults from the movement kind,
 * links or unlinks a ledger item and its movement, keeps amount, VAT base and VAT in step, and
 * converts the amount into the ledger item's currency. On deletion it deletes the movement, and on
 * validation it checks the VAT split and the centre/activity pairing. Two local flags collected
 * along the way decide whether the header's totals and EET data are recalculated at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using DevExpress.Xpo;
using System.Linq.Expressions;
using Torravio.Framework;
using Torravio.Model;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
	[AXProxy(typeof(RadekPokladnihoDokladu))]
	public class RadekPokladnihoDokladuValidace : AXDataRule<RadekPokladnihoDokladu>
	{
		public RadekPokladnihoDokladuValidace(AXSpace dataSpace)
			: base(dataSpace)
		{
		}

		/// <summary>
		/// Every branch tests e.Reason, so one call handles one kind of event, but the
		/// recalculation at the bottom runs for all of them.
		/// </summary>
		public override void OnChanged(RadekPokladnihoDokladu data, IAXObjectChangedEventArgs e)
		{
			base.OnChanged(data, e);

			#region Načten nový objekt

			if (e.Reason == IAXObjectChangedReasonEnum.ObjectLoaded)
			{
				// A saved line gets its PolozkaSalda from the linked movement. The assignment is
				// wrapped in SuspendValidations/ResumeValidations so that restoring the value is
				// kept apart from the PolozkaSalda edit path below, which rewrites the movement.
				if (!data.IsNew && data.PohybSaldokonta != null)
				{
					SuspendValidations();
					data.PolozkaSalda = data.PohybSaldokonta.PolozkaSalda;
					ResumeValidations();
				}
				if (e.PropertyName == nameof(RadekPokladnihoDokladu.Doklad)
					&& data.IsNew
					&& data.Doklad != null
					&& data.Doklad.Sablona is SablonaPokladniDoklad sablona)
				{
					// Only the "set value" and "repeat" template variants fill DruhPohybu; any
					// other variant leaves it as it is.
					if (sablona.DPPokladnyVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota
						|| sablona.DPPokladnyVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
					{
						data.DruhPohybu = sablona.DPPokladnyHodnota;
					}
				}
			}

			#endregion Načten nový objekt

			#region Po vazbách

			// After a line is attached to or moved between headers, the current header is
			// revalidated and notified. When the line came from another header (OldValue), that
			// header is recalculated so its totals stop counting this line.
			if (e.Reason == IAXObjectChangedReasonEnum.AfterMasterChange)
			{
				if (data.Doklad != null)
				{
					data.Doklad.ForceObjectValidation();
					data.Doklad.TriggerObjectChanged();
				}
				if (e.PropertyName == nameof(RadekPokladnihoDokladu.Doklad)
					&& e.OldValue is Doklad doklad)
				{
					doklad.PrepoctiDoklad();
				}
			}

			#endregion Po vazbách

			// These flags are set while properties are handled and are consumed once, in the
			// recalculation section at the end.
			bool prepocetNutny = false;
			bool prepocetEET = false;

			#region Změna property

			if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged)
			{
				#region Nový řádek

				if (e.PropertyName == nameof(RadekPokladnihoDokladu.Doklad)
					&& data.IsNew
					&& !data.IsDeleted
					&& data.Doklad != null)
				{
					PokladniDoklad doklad = data.Doklad;
					int c = 0;
					// The nullable cast makes Max return null on a header with no lines, so the
					// first line gets number 1. With existing numbers 1, 2 and 5, the new line
					// gets 6.
					c = doklad.Radky.Max(x => (int?)x.CisloRadku) ?? 0;
					data.CisloRadku = c + 1;

					if (data.Doklad.Sablona != null)
					{
						SablonaDokladu sablona = data.Doklad.Sablona;
						if (sablona.StrediskoVarianta == VariantaDoplneniZSablonyEnum.Zadaná_hodnota
							|| sablona.StrediskoVarianta == VariantaDoplneniZSablonyEnum.Opakovat)
						{
							data.Stredisko = sablona.StrediskoHodnota;
						}
					}
				}

				// This block repeats the numbering, and its assignment is the one that remains.
				// The Count guard is needed because Max over non-nullable ints throws on an empty
				// collection.
				if (e.PropertyName == nameof(RadekPokladnihoDokladu.Doklad)
					&& data.IsNew
					&& !data.IsDeleted
					&& data.Doklad != null)
				{
					int maxRadek = 0;
					if (data.Doklad.Radky.Count > 0)
						maxRadek = data.Doklad.Radky.Max(x => x.CisloRadku);
					data.CisloRadku = maxRadek + 1;
				}
				#endregion Nový řádek

				#region Druh pohybu

				// A movement kind must belong to the same document type (receipt or expenditure)
				// as the header. On a mismatch the user sees the message and e.Error is set;
				// otherwise the line's defaults are copied from the kind. Doklad must be non-null
				// here.
				if (e.PropertyName == nameof(RadekPokladnihoDokladu.DruhPohybu)
					&& data.DruhPohybu != null)
				{
					if (data.DruhPohybu.DruhDokladu != data.Doklad.DruhDokladu)
					{
						string error;
						if (data.Doklad.DruhDokladu == DruhPokladnihoDokladuEnum.PŘÍJEM)
						{
							error = "Nepřípustný DP pro příjmový doklad";
						}
						else
						{
							error = "Nepřípustný DP pro výdajový doklad";
						}
						SupervisorCore.ShowDialogMessage(error, "Chyba", AXDialogButtons.OK, AXDialogIcons.Error);
						e.Error = error;
					}
					else
					{
						data.JeDPH = data.DruhPohybu.JeDPH;
						data.JeUhradaSalda = data.DruhPohybu.JeUhradaSalda;
						data.Ucet = data.DruhPohybu.Ucet;
						data.Text = data.DruhPohybu.Nazev;
						data.PlatbaEET = data.DruhPohybu.PlatbaEET;
						data.SkupinaDPH = data.DruhPohybu.SkupinaDPH;
						// Centre and activity are overwritten only when the movement kind defines
						// them, so template or manual values survive otherwise.
						if (data.DruhPohybu.Stredisko != null)
						{
							data.Stredisko = data.DruhPohybu.Stredisko;
						}
						if (data.DruhPohybu.Cinnost != null)
						{
							data.Cinnost = data.DruhPohybu.Cinnost;
						}
					}
				}
				#endregion Druh pohybu

				#region Je DPH

				if (e.PropertyName == nameof(RadekPokladnihoDokladu.JeDPH))
				{
					// Switching VAT off zeroes base and VAT and clears the group with validations
					// suspended, so the VAT-split handlers below don't react to these writes. The
					// header totals are then recalculated.
					if (!data.JeDPH)
					{
						SuspendValidations();
						data.Zaklad = 0;
						data.DPHPovinnost = 0;
						data.DPHOdpocet = 0;
						data.SkupinaDPH = null;
						ResumeValidations();
						prepocetNutny = true;
					}
					else
					{
						// Switching VAT on re-raises the Castka change, so the split is recomputed
						// from the current amount, and re-raises the header's DUZP change.
						data.TriggerPropertyChanged(nameof(RadekPokladnihoDokladu.Castka));
						data.Doklad?.TriggerPropertyChanged(nameof(PokladniDoklad.DUZP));
					}
				}

				#endregion Je DPH

				#region EET

				if (e.PropertyName == nameof(RadekPokladnihoDokladu.PlatbaEET))
				{
					prepocetEET = true;
				}


				#endregion EET

				#region Je úhrada salda

				// Turning off the ledger-payment flag deletes the linked movement and clears the
				// item, leaving the line unattached to the ledger.
				if (e.PropertyName == nameof(RadekPokladnihoDokladu.JeUhradaSalda)
					&& !data.IsDeleted
					&& !data.JeUhradaSalda)
				{
					if(data.PohybSaldokonta != null)
					{
						data.PohybSaldokonta.Delete();
						data.PohybSaldokonta = null;
					}
					data.PolozkaSalda = null;
				}
				#endregion Je úhrada salda

				#region Variabilní symbol

				// Entering a variable symbol marks the line as a ledger payment and searches the
				// ledger items. A receipt searches items with MajiZaplatit > 0 and an expenditure
				// those with MameZaplatit > 0. A single match is taken. With several matches, the
				// first whose open amount equals Castka is taken, for example 500 among items of
				// 300 and 500. With no match, PolozkaSalda stays unchanged.
				if (e.PropertyName == nameof(RadekPokladnihoDokladu.VariabilniSymbol)
					&& !data.IsDeleted
					&& !string.IsNullOrWhiteSpace(data.VariabilniSymbol))
				{
					data.JeUhradaSalda = true;
					if (data.Doklad.DruhDokladu == DruhPokladnihoDokladuEnum.PŘÍJEM)
					{
						List<PolozkaSaldokonta> psList = data.Session.Query<PolozkaSaldokonta>()
							.Where(x => x.MajiZaplatit > 0 && x.VariabilniSymbol == data.VariabilniSymbol)
							.ToList();
                        if (psList.Count == 1)
                        {
                            data.PolozkaSalda = psList.FirstOrDefault();
                        }
						else if (psList.Count > 1)
						{
							foreach(PolozkaSaldokonta ps in psList)
							{
								if (ps.MajiZaplatit == data.Castka)
								{
									data.PolozkaSalda = ps;
									break;
								}
							}
						}
                    }
                    if (data.Doklad.DruhDokladu == DruhPokladnihoDokladuEnum.VÝDEJ)
                    {
                        List<PolozkaSaldokonta> psList = data.Session.Query<PolozkaSaldokonta>()
							.Where(x => x.MameZaplatit > 0 && x.VariabilniSymbol == data.VariabilniSymbol)
							.ToList();
						if (psList.Count == 1)
						{
							data.PolozkaSalda = psList.FirstOrDefault();
						}
						else if(psList.Count > 1)
						{
							foreach (PolozkaSaldokonta ps in psList)
							{
								if (ps.MameZaplatit == data.Castka)
								{
									data.PolozkaSalda = ps;
									break;
								}
							}
						}
                    }

                }
				#endregion Variabilní symbol

				#region Položka salda

				if (e.PropertyName == nameof(RadekPokladnihoDokladu.PolozkaSalda)
					&& !data.IsDeleted)
				{
					// A cleared item, or one marked JeJineSaldo, needs no movement, so an existing
					// movement is deleted.
					if (data.PolozkaSalda == null || data.PolozkaSalda.JeJineSaldo)
					{
						if (data.PohybSaldokonta != null)
						{
							data.PohybSaldokonta.Delete();
							data.PohybSaldokonta = null;
						}
						if (data.PolozkaSalda != null && data.PolozkaSalda.JeJineSaldo)
						{
							// For a JeJineSaldo item the amount is prefilled only while Castka is
							// zero. With ZuctovanoMD 1500 and ZuctovanoDal 500, a receipt gets
							// 1000 and an expenditure gets −1000.
							if (data.Doklad != null && data.Castka == 0M)
							{
								if (data.Doklad.DruhDokladu == DruhPokladnihoDokladuEnum.PŘÍJEM)
								{
									data.Castka = data.PolozkaSalda.ZuctovanoMD - data.PolozkaSalda.ZuctovanoDal;
								}
								else
								{
									data.Castka = data.PolozkaSalda.ZuctovanoDal - data.PolozkaSalda.ZuctovanoMD;
								}
							}
							if (data.Ucet == null && data.PolozkaSalda.Ucet != null)
							{
								data.Ucet = data.PolozkaSalda.Ucet;
							}


						}
					}
					else
					{
						// Otherwise the existing movement is reused or a new one is created. Its
						// Castka is reset to zero here and is filled by the Částka section once
						// Castka is re-raised below.
						if (data.PohybSaldokonta == null)
						{
							data.PohybSaldokonta = new PohybSaldokonta(data.Session);
						}
						data.PohybSaldokonta.Objekt = data.Doklad?.GUID;
						data.PohybSaldokonta.PolozkaSalda = data.PolozkaSalda;
						data.PohybSaldokonta.Castka = 0M;
						data.PohybSaldokonta.Datum = data.Doklad.Datum;
						// Receivable side (received advances and receivables other than provided
						// advances). A receipt pays it: Uhrazeno, Oni, remaining to pay. In an
						// expenditure, an other receivable becomes Dodáno/My with remaining to
						// deliver, and anything else becomes Uhrazeno/My with the remaining amount
						// negated. Castka is prefilled only in the item's currency and only while
						// it is zero.
						if (data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Prijatá_záloha
							|| (data.PolozkaSalda.JePohledavka
							&& data.PolozkaSalda.Druh != DruhPolozkySaldaEnum.Poskytnuta_záloha))
						{
							if (data.Doklad.DruhDokladu == DruhPokladnihoDokladuEnum.PŘÍJEM)
							{
								data.PohybSaldokonta.Druh = DruhPohybuSaldaOperativniEnum.Uhrazeno;
								data.PohybSaldokonta.Strana = StranaPohybuSaldokonta.Oni;
								if (data.Doklad.Mena == data.PolozkaSalda.Mena && data.Castka == 0)
								{
									data.Castka = data.PolozkaSalda.CastkaZbyvaUhradit;
								}
							}
							else
							{
								if (data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Jiná_pohledávka)
								{
									data.PohybSaldokonta.Druh = DruhPohybuSaldaOperativniEnum.Dodáno;
									data.PohybSaldokonta.Strana = StranaPohybuSaldokonta.My;
									if (data.Doklad.Mena == data.PolozkaSalda.Mena && data.Castka == 0)
									{
										data.Castka = data.PolozkaSalda.CastkaZbyvaDodat;
									}
								}
								else
								{
									data.PohybSaldokonta.Druh = DruhPohybuSaldaOperativniEnum.Uhrazeno;
									data.PohybSaldokonta.Strana = StranaPohybuSaldokonta.My;
									if (data.Doklad.Mena == data.PolozkaSalda.Mena && data.Castka == 0)
									{
										data.Castka = -data.PolozkaSalda.CastkaZbyvaUhradit;
									}
								}
							}
						}
						else if (data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Poskytnuta_záloha
							|| (data.PolozkaSalda.JeZavazek
							&& data.PolozkaSalda.Druh != DruhPolozkySaldaEnum.Prijatá_záloha))
						{
							if (data.Doklad.DruhDokladu == DruhPokladnihoDokladuEnum.VÝDEJ)
							{
								data.PohybSaldokonta.Druh = DruhPohybuSaldaOperativniEnum.Uhrazeno;
								data.PohybSaldokonta.Strana = StranaPohybuSaldokonta.My;
								if (data.Doklad.Mena == data.PolozkaSalda.Mena && data.Castka == 0)
								{
									data.Castka = data.PolozkaSalda.CastkaZbyvaUhradit;
								}
							}
							else
							{
								if (data.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Jiný_závazek)
								{
									data.PohybSaldokonta.Druh = DruhPohybuSaldaOperativniEnum.Dodáno;
									data.PohybSaldokonta.Strana = StranaPohybuSaldokonta.Oni;
									if (data.Doklad.Mena == data.PolozkaSalda.Mena && data.Castka == 0)
									{
										data.Castka = data.PolozkaSalda.CastkaZbyvaDodat;
									}
								}
								else
								{
									data.PohybSaldokonta.Druh = DruhPohybuSaldaOperativniEnum.Uhrazeno;
									data.PohybSaldokonta.Strana = StranaPohybuSaldokonta.Oni;
									if (data.Doklad.Mena == data.PolozkaSalda.Mena && data.Castka == 0)
									{
										data.Castka = -data.PolozkaSalda.CastkaZbyvaUhradit;
									}
								}
							}
						}
						// Re-raising Castka lets the Částka section compute the movement's amounts
						// even when the amount itself was not changed above.
						data.TriggerPropertyChanged(nameof(RadekPokladnihoDokladu.Castka));
						data.Ucet = data.PolozkaSalda.Ucet;
						if (data.Doklad != null)
						{
							data.Doklad.Radky.Count();
							// The header's subject and description are taken from the item only
							// when they are still empty.
							if (data.Doklad.Subjekt == null)
							{
								data.Doklad.Subjekt = data.PolozkaSalda.Subjekt;
							}
							if(string.IsNullOrWhiteSpace(data.Doklad.Popis))
							{
								data.Doklad.Popis = data.PolozkaSalda.Text;
							}
						}
					}
				}
				#endregion Položka salda

				#region Rozpis DPH

				// The VAT split runs only with VAT on and a group chosen.
				if (data.JeDPH && data.SkupinaDPH != null) 
				{
					if (e.PropertyName == nameof(RadekPokladnihoDokladu.SkupinaDPH))
					{
						// On a group change the split is recomputed from whichever side has data:
						// from the base when the amount is still zero, otherwise from the amount.
						if (data.Castka == 0M)
						{
							data.TriggerPropertyChanged(nameof(RadekPokladnihoDokladu.Zaklad));
						}
						else
						{
							data.TriggerPropertyChanged(nameof(RadekPokladnihoDokladu.Castka));
						}
					}
					if (e.PropertyName == nameof(RadekPokladnihoDokladu.Castka))
					{
						// VAT is extracted from a gross amount. With Castka 1210 and Sazba 21, VAT
						// is 1210 × 21/121 = 210.00. On a receipt whose group only has
						// JePovinnost, Zaklad becomes 1210 − 210 = 1000. When both JePovinnost and
						// JeOdpocet are set, the two cancel and Zaklad equals Castka.
						decimal DPH = AXMath.Round(data.Castka * Convert.ToDecimal(data.SkupinaDPH.Sazba / (100 + data.SkupinaDPH.Sazba)), 2);
						decimal DPHPovinnost = 0;
						decimal dphodpocet = 0;
						if (data.SkupinaDPH.JePovinnost)
							DPHPovinnost = DPH;
						if (data.SkupinaDPH.JeOdpocet)
							dphodpocet = DPH;
						// Validations are suspended while the derived fields are written, so these
						// writes are kept apart from the handlers for those fields.
						SuspendValidations();
						if (data.Doklad.DruhDokladu == DruhPokladnihoDokladuEnum.PŘÍJEM)
						{
							data.Zaklad = data.Castka - DPHPovinnost + dphodpocet;
						}
						else
						{
							data.Zaklad = data.Castka + DPHPovinnost - dphodpocet;
						}
						data.DPHPovinnost = DPHPovinnost;
						data.DPHOdpocet = dphodpocet;
						ResumeValidations();
						prepocetNutny = true;
						prepocetEET = true;
					}
					if (e.PropertyName == nameof(RadekPokladnihoDokladu.Zaklad))
					{
						// VAT is added on top of the base. With Zaklad 1000 and Sazba 21, VAT is
						// 210. On a receipt whose group only has JePovinnost, Castka becomes 1210.
						decimal DPH = AXMath.Round(data.Zaklad * Convert.ToDecimal(data.SkupinaDPH.Sazba / 100), 2);
						decimal DPHPovinnost = 0;
						decimal dphodpocet = 0;
						if (data.SkupinaDPH.JePovinnost)
							DPHPovinnost = DPH;
						if (data.SkupinaDPH.JeOdpocet)
							dphodpocet = DPH;
						SuspendValidations();
						if (data.Doklad.DruhDokladu == DruhPokladnihoDokladuEnum.PŘÍJEM)
						{
							data.Castka = data.Zaklad + DPHPovinnost - dphodpocet;
						}
						else
						{
							data.Castka = data.Zaklad - DPHPovinnost + dphodpocet;
						}
						data.DPHPovinnost = DPHPovinnost;
						data.DPHOdpocet = dphodpocet;
						ResumeValidations();
						prepocetNutny = true;
						prepocetEET = true;
					}
					// A manual VAT edit keeps Zaklad and rebuilds Castka with the same sign rules
					// as above.
					if (e.PropertyName == nameof(RadekPokladnihoDokladu.DPHPovinnost)
						|| e.PropertyName == nameof(RadekPokladnihoDokladu.DPHOdpocet))
					{
						SuspendValidations();
						if (data.Doklad.DruhDokladu == DruhPokladnihoDokladuEnum.PŘÍJEM)
						{
							data.Castka = data.Zaklad + data.DPHPovinnost - data.DPHOdpocet;
						}
						else
						{
							data.Castka = data.Zaklad - data.DPHPovinnost + data.DPHOdpocet;
						}
						ResumeValidations();
						prepocetNutny = true;
						prepocetEET = true;
					}
				}

				#endregion Rozpis DPH

				#region Částka

				// The movement records the line amount in the document currency and a corrected
				// amount in the item's currency. With differing currencies, Castka 100, item rate
				// 25 and document rate 1, the NeprimaKotace setting gives 100 × 25 / 1 = 2500;
				// otherwise the result is 100 / 25 × 1 = 4.00. PolozkaSalda must be set whenever a
				// movement exists.
				if (e.PropertyName == nameof(RadekPokladnihoDokladu.Castka))
				{
					if (data.PohybSaldokonta != null)
					{
						data.PohybSaldokonta.KurzMeny = data.PolozkaSalda.KurzMeny;
						data.PohybSaldokonta.CastkaNaDokladu = data.Castka;
						data.PohybSaldokonta.MenaDokladu = data.Doklad.Mena;
						data.PohybSaldokonta.KurzDokladu = data.Doklad.KurzMeny;
						decimal korekce;
						if(data.Doklad.Mena == data.PolozkaSalda.Mena)
						{
							korekce = data.Castka;
						}
						else
						{
							if(SupervisorKlasikCore.Nastaveni.NeprimaKotace)
							{
								korekce = AXMath.Round(data.Castka * Convert.ToDecimal(data.PolozkaSalda.KurzMeny) / Convert.ToDecimal(data.Doklad.KurzMeny), 2);
							}
							else
							{
								korekce = AXMath.Round(data.Castka / Convert.ToDecimal(data.PolozkaSalda.KurzMeny) * Convert.ToDecimal(data.Doklad.KurzMeny), 2);
							}
						}
						data.PohybSaldokonta.Castka = korekce;
					}
					prepocetNutny = true;
				}

				#endregion Částka
			}

			#endregion Změna property

			#region Smazání

			// Deleting a line also deletes its ledger movement.
			if (e.Reason == IAXObjectChangedReasonEnum.ObjectDeleted)
			{
				if(data.PohybSaldokonta != null)
				{
					data.PohybSaldokonta.Delete();
				}
			}

			#endregion Smazání

			#region Validace

			if (e.Reason == IAXObjectChangedReasonEnum.ObjectValidate)
			{
				data.Doklad?.ForceObjectValidation();

				// The VAT split is checked with a tolerance of 1. For example, a receipt with
				// Castka 1210, Zaklad 1000, DPHPovinnost 210 and DPHOdpocet 0 gives 0 and passes.
				// On a mismatch the user may still save; answering No sets the error.
				if(data.Doklad != null && data.JeDPH)
				{
					string upozorneni = null;
					if (data.Doklad.DruhDokladu == DruhPokladnihoDokladuEnum.PŘÍJEM)
					{
						if (Math.Abs(data.Castka - data.Zaklad - data.DPHPovinnost + data.DPHOdpocet) > 1)
						{
							upozorneni = $@"Nesouhlasí částka na rozpis DPH!
ř.{data.CisloRadku} {data.Text}
Uložit?";
						}
					}
					else if (data.Doklad.DruhDokladu == DruhPokladnihoDokladuEnum.VÝDEJ)
					{
						if (Math.Abs(data.Castka - data.Zaklad - data.DPHOdpocet + data.DPHPovinnost) > 1)
						{
							upozorneni = $@"Nesouhlasí částka na rozpis DPH!
ř.{data.CisloRadku} {data.Text}
Uložit?";
						}
					}
					if(upozorneni != null)
					{
						if (SupervisorCore.ShowDialogMessage(upozorneni, "Upozornění", AXDialogButtons.YesNo, AXDialogIcons.Warning)
							== AXDialogResultEnum.No)
						{
							e.Error = "Nesoulad částky a DPH";
						}
					}
				}

				// The centre/activity pair is checked only when nothing has failed yet, both
				// values are set, and the setting requires an activity. The pair must exist in
				// VazbaStrediskoCinnost.
				if(e.Error == null
					&& data.Stredisko != null
					&& data.Cinnost != null
					&& SupervisorKlasikCore.Nastaveni.PovinnaCinnost)
				{
					if (!DataSpace.Session.Query<VazbaStrediskoCinnost>().Any(
						x => x.Stredisko.Oid == data.Stredisko.Oid && x.Cinnost.Oid == data.Cinnost.Oid))
					{
						e.Error = $"Nepřípustná vazba středisko={data.Stredisko.Kod} činnost={data.Cinnost.Kod}";
					}
				}
			}
			#endregion

			#region Přepočet
			if (prepocetNutny)
			{
				if (data.Doklad != null)
				{
					// The header's CastkaBezDPH is the sum of all line amounts, and the header VAT
					// is recalculated from it.
					data.Doklad.CastkaBezDPH = data.Doklad.Radky.Sum(x => x.Castka);
					data.Doklad.PrepoctiDPH();
				}
			}

			// EET data is recalculated for any Castka change or a flagged change. Unlike the block
			// above, this path has no null check on Doklad.
			if(e.PropertyName == nameof(RadekPokladnihoDokladu.Castka) || prepocetEET)
			{
				data.Doklad.PrepoctiEET();
			}
			#endregion Přepočet
		}


		#region PropertiesToValidate

		/// <summary>
		/// A new collection is built on each read. The returned names are fixed strings and must
		/// match the line's property names.
		/// </summary>
		public override Collection<String> PropertiesToValidate
		{
			get
			{
				var retVal = new Collection<String>();
				retVal.Add("Doklad");
				retVal.Add("JeDPH");
				retVal.Add("JeUhradaSalda");
				retVal.Add("DruhPohybu");
				retVal.Add("SkupinaDPH");
				retVal.Add("Hlavicka");
				retVal.Add("PolozkaSalda");
				retVal.Add("Castka");
				retVal.Add("Zaklad");
				retVal.Add("DPHPovinnost");
				retVal.Add("DPHOdpocet");
				retVal.Add("VariabilniSymbol");
				retVal.Add("PlatbaEET");
				return retVal;
			}
		}

		#endregion
	}
}
