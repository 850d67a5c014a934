/*
 * Bills rental loans into delivery notes and issued invoices, checks whether a product can be lent
 * for a date range, and builds per-group availability timelines. Billing starts in
 * FakturujZapujcky, which turns a user selection into keyed items and hands them, through the
 * settable Instance, to the overridable FakturujZapujckyInternal. Items sharing a key share one
 * data space and at most one new invoice. Before each delivery note is built, a cancelled
 * settlement note of matching kind may be revived so its document and invoice are reused.
 * Preparing that revival must be followed by either completing or undoing it. The availability
 * methods add dated quantity changes in date order into running balances.
 */
using Torravio.Framework;
using Torravio.WMS;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// Has no instance fields; Instance exists so that FakturujZapujcky can be routed to a subclass
	/// that overrides FakturujZapujckyInternal.
	/// </summary>
	public class BLZakazky
	{
		/// <summary>
		/// Can be reassigned. When it is null, FakturujZapujcky returns
		/// FakturaceZapujckyResponse.Empty and bills nothing.
		/// </summary>
		public static BLZakazky Instance { get; set; } = new BLZakazky();

		/// <summary>
		/// Maps the requested billing kind to the delivery-note kind stored on DokladZapujcky.
		/// Neurčeno and any other value throw ArgumentOutOfRangeException, so only the three real
		/// kinds may be passed.
		/// </summary>
		private static DruhDokladuZapujckyEnum DejDruhDokladuVyuctovani(DruhFakturaceZapujckyEnum druhFakturace)
		{
			switch (druhFakturace)
			{
				case DruhFakturaceZapujckyEnum.Průběžná:
					return DruhDokladuZapujckyEnum.DL_průběžný;
				case DruhFakturaceZapujckyEnum.Konečná:
					return DruhDokladuZapujckyEnum.DL_konečný;
				case DruhFakturaceZapujckyEnum.Prodej_služba:
					return DruhDokladuZapujckyEnum.DL_prodej;
				default:
					throw new ArgumentOutOfRangeException(nameof(druhFakturace));
			}
		}

		/// <summary>
		/// Looks for a cancelled settlement note on the loan that can be revived for the note about
		/// to be built, switches it to the new kind and returns an undo record. Returns null when
		/// nothing qualifies. A non-null result must later go to
		/// DokonciObnovuStornovanehoVyuctovani on success or ZrusObnovuStornovanehoVyuctovani on
		/// failure.
		/// </summary>
		private static ObnovaStornovanehoVyuctovani PripravObnovuStornovanehoVyuctovani(Zapujcka zapujcka, DruhFakturaceZapujckyEnum druhFakturace, DateTime keDni)
		{
			DruhDokladuZapujckyEnum novyDruhDokladu = DejDruhDokladuVyuctovani(druhFakturace);
			// Interim and final notes both bill rent, so either can revive a cancelled note that
			// was interim or final before cancellation. Sale notes only revive cancelled sale
			// notes.
			bool jeVyuctovaniPujcovneho = novyDruhDokladu == DruhDokladuZapujckyEnum.DL_průběžný || novyDruhDokladu == DruhDokladuZapujckyEnum.DL_konečný;
			// Final and sale notes are never revived when a live delivery note of the same kind
			// already exists on the loan. Interim notes skip this test.
			if (novyDruhDokladu != DruhDokladuZapujckyEnum.DL_průběžný && zapujcka.DokladyZapujcky.Any(x => x.DruhDokladu == novyDruhDokladu && x.Doklad is DodaciList))
				return null;

			// Candidates are cancelled settlement links whose document is a delivery note.
			DokladZapujcky dokladZapujcky = zapujcka.DokladyZapujcky
				.Where(x => DokladZapujcky.JeDruhStornaVyuctovani(x.DruhDokladu) && x.Doklad is DodaciList)
				.Where(x => jeVyuctovaniPujcovneho ? DokladZapujcky.DejDruhPredStornem(x.DruhDokladu) == DruhDokladuZapujckyEnum.DL_průběžný || DokladZapujcky.DejDruhPredStornem(x.DruhDokladu) == DruhDokladuZapujckyEnum.DL_konečný : DokladZapujcky.DejDruhPredStornem(x.DruhDokladu) == novyDruhDokladu)
				.Where(x =>
			   	{
					// The link's KeDni takes precedence over the document date, and only the date
					// part is compared.
					DateTime datumDokladu = (x.KeDni ?? x.Doklad.Datum).Date;
					if (datumDokladu == keDni.Date)
						return true;

					// Besides an exact day match, a final note may revive a cancelled interim note
					// from the same month as keDni or from any earlier month. Example: keDni in
					// month 5 matches interim notes dated in months 1 to 5 of that year, or any
					// month of an earlier year.
					return novyDruhDokladu == DruhDokladuZapujckyEnum.DL_konečný
						&& DokladZapujcky.DejDruhPredStornem(x.DruhDokladu) == DruhDokladuZapujckyEnum.DL_průběžný
						&& (keDni.Year > datumDokladu.Year
							|| (keDni.Year == datumDokladu.Year && keDni.Month >= datumDokladu.Month));
				})
				.OrderByDescending(x => (x.KeDni ?? x.Doklad.Datum).Date == keDni.Date)
				.ThenByDescending(x => DokladZapujcky.DejDruhPredStornem(x.DruhDokladu) == novyDruhDokladu)
				.ThenBy(x => Math.Abs(((x.KeDni ?? x.Doklad.Datum).Date - keDni.Date).Days))
				.ThenByDescending(x => x.Doklad.Oid)
				.FirstOrDefault();

			if (dokladZapujcky == null)
				return null;

			// Keeps the previous kind and KeDni so the change can be undone. Faktura is the
			// invoice of the cancelled note, and it decides whether the new note joins that
			// invoice or a new one.
			ObnovaStornovanehoVyuctovani obnova = new ObnovaStornovanehoVyuctovani
			{
				DokladZapujcky = dokladZapujcky,
				PuvodniDruhDokladu = dokladZapujcky.DruhDokladu,
				NovyDruhDokladu = novyDruhDokladu,
				PuvodniKeDni = dokladZapujcky.KeDni,
				Faktura = dokladZapujcky.FakturaStornovanehoDL,
			};

			// The kind is switched now, before the caller builds the note, so the caller must undo
			// it if building returns nothing.
			dokladZapujcky.DruhDokladu = novyDruhDokladu;
			return obnova;
		}

		/// <summary>
		/// Restores the kind and KeDni recorded by the preparation step. A null record means
		/// nothing was revived, and the method then does nothing.
		/// </summary>
		private static void ZrusObnovuStornovanehoVyuctovani(ObnovaStornovanehoVyuctovani obnova)
		{
			if (obnova == null)
				return;

			obnova.DokladZapujcky.DruhDokladu = obnova.PuvodniDruhDokladu;
			obnova.DokladZapujcky.KeDni = obnova.PuvodniKeDni;
		}

		/// <summary>
		/// Merges a freshly built delivery note into the revived one so that the revived document
		/// survives. Returns vytvorenyDL unchanged when nothing was revived or nothing was built.
		/// Otherwise it returns the revived note, which callers use from then on.
		/// </summary>
		private static DodaciList DokonciObnovuStornovanehoVyuctovani(Zapujcka zapujcka, DodaciList vytvorenyDL, ObnovaStornovanehoVyuctovani obnova, DateTime keDni)
		{
			DodaciList puvodniDL = obnova?.DokladZapujcky?.Doklad as DodaciList;
			if (puvodniDL == null || vytvorenyDL == null)
				return vytvorenyDL;

			// When the builder already produced the revived note itself, which can happen when it
			// was handed that note, no merge is needed and only the link is updated.
			if (!ReferenceEquals(puvodniDL, vytvorenyDL))
			{
				// The revived note's old movements are deleted before the new ones are moved over,
				// so it ends up holding only the freshly computed lines.
				zapujcka.Session.Delete(puvodniDL.PohybyProduktu);
				// Header fields are copied from the new note, including a Datum the caller may
				// already have replaced with DUZP.
				puvodniDL.PotlacitLimitPohledavek = vytvorenyDL.PotlacitLimitPohledavek;
				puvodniDL.Typ = vytvorenyDL.Typ;
				puvodniDL.Subjekt = vytvorenyDL.Subjekt;
				puvodniDL.Datum = vytvorenyDL.Datum;
				puvodniDL.PravniSubjektJmeno = vytvorenyDL.PravniSubjektJmeno;
				puvodniDL.Zakazka = vytvorenyDL.Zakazka;
				puvodniDL.Poznamka = vytvorenyDL.Poznamka;
				puvodniDL.CiziZakazka = vytvorenyDL.CiziZakazka;
				puvodniDL.HS_Obj = vytvorenyDL.HS_Obj;

				// ToList takes a snapshot first, because reassigning Doklad may change the
				// movement collection while the loop runs.
				foreach (PohybProduktu pp in vytvorenyDL.PohybyProduktu.ToList())
				{
					pp.Doklad = puvodniDL;
				}

				// Any loan link made for the new note, other than the revived link, is deleted
				// together with the new note. This leaves one link and one document.
				zapujcka.DokladyZapujcky.FirstOrDefault(x => !ReferenceEquals(x, obnova.DokladZapujcky) && x.Doklad?.Oid == vytvorenyDL.Oid)?.Delete();
				vytvorenyDL.Delete();
			}

			// Stamps the link's KeDni with the billing day. The preparation step did not change
			// KeDni.
			obnova.DokladZapujcky.DruhDokladu = obnova.NovyDruhDokladu;
			obnova.DokladZapujcky.KeDni = keDni;
			return puvodniDL;
		}

		/// <summary>
		/// Routes a saved note to invoicing. When invoicing is off it does nothing. Notes without a
		/// revived invoice go to the shared list for one new invoice. Notes whose revived link
		/// carried an invoice are grouped under that invoice so it can be rebuilt.
		/// </summary>
		private static void ZaradDodaciListProFakturaci(DodaciList dl, ObnovaStornovanehoVyuctovani obnova, bool vcetneFV, List<DodaciList> dodakyProNovouFakturu, Dictionary<FakturaVystavena, List<DodaciList>> dodakyProObnoveneFaktury)
		{
			if (!vcetneFV)
				return;

			if (obnova?.Faktura == null)
			{
				dodakyProNovouFakturu.Add(dl);
				return;
			}

			if (!dodakyProObnoveneFaktury.TryGetValue(obnova.Faktura, out List<DodaciList> dodaky))
			{
				dodaky = new List<DodaciList>();
				dodakyProObnoveneFaktury.Add(obnova.Faktura, dodaky);
			}

			dodaky.Add(dl);
		}

		/// <summary>
		/// Input for FakturujZapujckyInternal. Each item in Zakazky carries its own KeDni and kind.
		/// DUZP, when set, replaces the date of every built note, and DatumVystaveniFV sets
		/// DatumPorizeni on every invoice being saved.
		/// </summary>
		public sealed class FakturaceZapujckyRequest
		{
			public StringBuilderWithTranslation Protokol { get; init; } = new StringBuilderWithTranslation();
			public List<BLZakazky.zapujckaKVyuctovani> Zakazky { get; init; } = new List<BLZakazky.zapujckaKVyuctovani>();
			public System.DateTime KeDni { get; init; }
			public System.Nullable<System.DateTime> DUZP { get; init; }
			public System.Nullable<System.DateTime> DatumVystaveniFV { get; init; }
			public bool VcetneFV { get; init; }
		}

		/// <summary>
		/// Oids of the saved delivery notes and invoices, for printing. Both are null when there is
		/// nothing to bill or no Instance.
		/// </summary>
		public sealed class FakturaceZapujckyResponse
		{
			public static BLZakazky.FakturaceZapujckyResponse Empty { get; } = new BLZakazky.FakturaceZapujckyResponse
			{
				DodakyKTisku = null,
				FakturyKTisku = null
			};

			public System.Collections.Generic.IEnumerable<int> DodakyKTisku { get; init; }
			public System.Collections.Generic.IEnumerable<int> FakturyKTisku { get; init; }
		}

		/// <summary>
		/// Builds and saves one delivery note per loan, then optionally invoices the saved notes,
		/// one billing group at a time. Loans are grouped by KlicFakturace, and each group uses its
		/// own DatovyProstor, which is disposed when the group ends. The work runs synchronously
		/// and the method returns a completed task.
		/// </summary>
		protected virtual System.Threading.Tasks.Task<FakturaceZapujckyResponse> FakturujZapujckyInternal(FakturaceZapujckyRequest request)
		{
			List<int> dokladyKTisku = new List<int>();
			List<int> fakturyKTisku = new List<int>();
			StringBuilderWithTranslation protokol = request.Protokol;

			// Empty input writes only a protocol line and returns null lists, just as Empty does.
			if (request.Zakazky.Count == 0)
			{
				protokol.AppendLine("Žádné zápůjčky");
				return System.Threading.Tasks.Task.FromResult(new BLZakazky.FakturaceZapujckyResponse
				{
					DodakyKTisku = null,
					FakturyKTisku = null
				});
			}

			List<FakturaVystavena> FVs = new List<FakturaVystavena>();

			// One pass per distinct key. Within a group, loans are then taken in request order.
			foreach (var skupina in (from x in request.Zakazky group x by new { odberatel = x.KlicFakturace } into g select new { g.Key.odberatel }))
			{
				using (DatovyProstor Prostor = new DatovyProstor<Zapujcka>())
				{
					// Per group: DL collects saved notes for printing, DLzaFakturu collects notes
					// for one new invoice, and dodakyProObnoveneFaktury collects notes per revived
					// invoice.
					List<DodaciList> DL = new List<DodaciList>();
					List<DodaciList> DLzaFakturu = new List<DodaciList>();
					Dictionary<FakturaVystavena, List<DodaciList>> dodakyProObnoveneFaktury = new Dictionary<FakturaVystavena, List<DodaciList>>();


					foreach (var zapujcka in request.Zakazky.Where(x => x.KlicFakturace == skupina.odberatel))
					{
						Prostor.Editable = true;

						string protokol1 = "";

						// The loan is reloaded in this group's session by Oid. A loan that is not
						// found is skipped without a protocol line.
						var z = Prostor.Session.GetObjectByKey<Zapujcka>(zapujcka.ZapujckaOid);
						DateTime dateOD = zapujcka.KeDni;

						if (z != null)
						{
							// Only loans set to be billed by delivery note for invoicing are
							// processed. Any other loan gets a protocol line and is left
							// unchanged.
							if (z.TypDL != ZpusobVyuctovaniZapujckyEnum.DL_k_fakturaci)
							{
								protokol.AppendLine("Zápůjčka {0} - je nastavené vyúčtování prodejkou, hromadné vyúčtování ji nezpracuje", z.ThisString);
							}
							else if (zapujcka.DruhDL == DruhFakturaceZapujckyEnum.Průběžná)
							{
								if (z.DatumZahajeni != null)
								{
									// An interim note needs a start on or before the billing day
									// and rows that are still billable up to that day.
									if (z.DatumZahajeni.Value.Date <= zapujcka.KeDni && z.MaRadkyKVyuctovaniPrubezne(zapujcka.KeDni))
									{
										// Prepared before building, so the revived note can be
										// handed to VytvorPrubeznyDL as puvodniDL.
										ObnovaStornovanehoVyuctovani obnovaVyuctovani = PripravObnovuStornovanehoVyuctovani(z, zapujcka.DruhDL, zapujcka.KeDni);
										DodaciList puvodniDL = obnovaVyuctovani?.DokladZapujcky?.Doklad as DodaciList;
										DodaciList pronDL = z.VytvorPrubeznyDL(z.DatumZahajeni.Value.Date, dateOD, ref protokol1, puvodniDL);
										if (pronDL != null)
										{
											// DUZP replaces the built note's date before the
											// merge, so a revived note also receives it.
											if (request.DUZP != null) pronDL.Datum = request.DUZP.Value;
											pronDL = DokonciObnovuStornovanehoVyuctovani(z, pronDL, obnovaVyuctovani, zapujcka.KeDni);

											// If the save succeeds, the note is listed for
											// printing and routed to invoicing. If it fails, the
											// error is logged and the space is cancelled, and the
											// note is neither printed nor invoiced.
											if (Prostor.Save())
											{
												DL.Add(pronDL);
												ZaradDodaciListProFakturaci(pronDL, obnovaVyuctovani, request.VcetneFV, DLzaFakturu, dodakyProObnoveneFaktury);
												protokol.AppendLine("Zápůjčka {0}, průběžný DL {1}", z.ThisString, pronDL.ThisString);
											}
											else
											{
												protokol.AppendLine("Zápůjčka {0} - DL nejde uložit", z.ThisString);
												protokol.AppendLine("{0}", Prostor.Exception?.Message);
												Prostor.Cancel();
											}
										}
										else
										{
											// Building returned no note, so the cancelled note's
											// kind is put back. protokol1 holds the builder's
											// reason.
											ZrusObnovuStornovanehoVyuctovani(obnovaVyuctovani);
											protokol.AppendLine("Zápůjčka {0} - nepodařilo se vytvořit DLt", z.ThisString);
											protokol.AppendLine("{0}", protokol1);
										}
									}
									else
									{
										protokol.AppendLine("Zápůjčka {0} - nic k vyúčtování", z.ThisString);
									}
								}
								else
								{
									protokol.AppendLine("Zápůjčka {0} - nelze stanovit datum zahájení", z.ThisString);
								}
							}
							else if (zapujcka.DruhDL == DruhFakturaceZapujckyEnum.Konečná)
							{
								z.CanBeValidated = false;
								z.CanBeValidated = true;
								// The final and sale builders are not given the revived note, so
								// DokonciObnovuStornovanehoVyuctovani merges their new note into
								// it.
								ObnovaStornovanehoVyuctovani obnovaVyuctovani = PripravObnovuStornovanehoVyuctovani(z, zapujcka.DruhDL, zapujcka.KeDni);
								DodaciList pronDL = z.VytvorKonecnyDL(dateOD, ref protokol1);
								if (pronDL != null)
								{
									if (request.DUZP != null) pronDL.Datum = request.DUZP.Value;
									pronDL = DokonciObnovuStornovanehoVyuctovani(z, pronDL, obnovaVyuctovani, zapujcka.KeDni);

									if (Prostor.Save())
									{
										DL.Add(pronDL);
										// A final note with a zero amount is still saved and
										// printed but is kept out of invoicing, and the protocol
										// says so. Example: Castka 0 with VcetneFV true gives
										// fakturovatDL false.
										bool fakturovatDL = request.VcetneFV && pronDL.Castka != decimal.Zero;
										ZaradDodaciListProFakturaci(pronDL, obnovaVyuctovani, fakturovatDL, DLzaFakturu, dodakyProObnoveneFaktury);
										protokol.AppendLine("Zápůjčka {0}, konečný DL {1}", z.ThisString, pronDL.ThisString);
										if (request.VcetneFV && !fakturovatDL)
											protokol.AppendLine("    Nulový konečný DL nebude fakturován");
									}
									else
									{
										protokol.AppendLine("Zápůjčka {0} - DL nejde uložit", z.ThisString);
										protokol.AppendLine("{0}", Prostor.Exception?.Message);
										Prostor.Cancel();
									}
								}
								else
								{
									ZrusObnovuStornovanehoVyuctovani(obnovaVyuctovani);
									protokol.AppendLine("Zápůjčka {0} - nepodařilo se vytvořit DLt", z.ThisString);
									protokol.AppendLine("{0}", protokol1);
								}

							}
							else if (zapujcka.DruhDL == DruhFakturaceZapujckyEnum.Prodej_služba)
							{
								ObnovaStornovanehoVyuctovani obnovaVyuctovani = PripravObnovuStornovanehoVyuctovani(z, zapujcka.DruhDL, zapujcka.KeDni);
								DodaciList pronDL = z.VytvorDLProdej(dateOD, ref protokol1, false);
								if (pronDL != null)
								{
									if (request.DUZP != null) pronDL.Datum = request.DUZP.Value;
									pronDL = DokonciObnovuStornovanehoVyuctovani(z, pronDL, obnovaVyuctovani, zapujcka.KeDni);

									if (Prostor.Save())
									{
										DL.Add(pronDL);
										ZaradDodaciListProFakturaci(pronDL, obnovaVyuctovani, request.VcetneFV, DLzaFakturu, dodakyProObnoveneFaktury);
										protokol.AppendLine("Zápůjčka {0}, DL prodej a služba {1}", z.ThisString, pronDL.ThisString);
									}
									else
									{
										protokol.AppendLine("Zápůjčka {0} - DL nejde uložit", z.ThisString);
										protokol.AppendLine("{0}", Prostor.Exception?.Message);
										Prostor.Cancel();
									}
								}
								else
								{
									ZrusObnovuStornovanehoVyuctovani(obnovaVyuctovani);
									protokol.AppendLine("Zápůjčka {0} - nepodařilo se vytvořit DL", z.ThisString);
									protokol.AppendLine("{0}", protokol1);
								}
							}
						}
					}

					// Every note saved in this group is listed for printing, whether or not
					// invoicing succeeds afterwards.
					dokladyKTisku.AddRange(DL.Select(x => x.Oid));

					if (request.VcetneFV)
					{
						// First, each revived invoice is rebuilt from its notes and saved on its
						// own in the group's space.
						foreach (KeyValuePair<FakturaVystavena, List<DodaciList>> puvodniFV in dodakyProObnoveneFaktury)
						{
							FakturaVystavena FV = puvodniFV.Key;
							// Rounding is set to zero decimal places before lines are loaded, as
							// it is for new invoices.
							FV.DesetinnychMistZaokrohleni = 0;
							string protokolVyber = "";

							bool vybrano;
							// An exception while loading lines is logged, the space is cancelled
							// and the exception is rethrown. It leaves this method, so no response
							// is returned.
							try
							{
								vybrano = FV.NactiPohybyZDodacichListu(puvodniFV.Value, ref protokolVyber);
							}
							catch (Exception ex)
							{
								protokol.AppendLine("    FV {0}, řada {1} - chyba načtení DL: {2}", FV.Cislo, FV.Rada?.Rada, ex.Message);
								Prostor.Cancel();
								throw;
							}

							// A refusal cancels the space and moves on to the next revived
							// invoice.
							if (!vybrano)
							{
								protokol.AppendLine("    FV {0}, řada {1} - fakturu se nepodařilo opravit: {2}", FV.Cislo, FV.Rada?.Rada, protokolVyber);
								Prostor.Cancel();
								continue;
							}

							if (!string.IsNullOrWhiteSpace(protokolVyber))
								protokol.AppendLine("    FV {0} - {1}", FV.ThisString, protokolVyber);

							bool ulozena;
							try
							{
								// The issue date is set inside the try, so an exception here is
								// handled like a save exception.
								if (request.DatumVystaveniFV != null)
									FV.DatumPorizeni = request.DatumVystaveniFV.Value;

								ulozena = Prostor.Save();
							}
							catch (Exception ex)
							{
								protokol.AppendLine("    FV {0}, řada {1} - chyba uložení: {2}", FV.Cislo, FV.Rada?.Rada, ex.Message);
								Prostor.Cancel();
								throw;
							}

							// A rebuilt invoice is listed for printing just like a new one.
							if (ulozena)
							{
								FVs.Add(FV);
								fakturyKTisku.Add(FV.Oid);
								protokol.AppendLine("    obnovena FV {0}", FV.ThisString);
								continue;
							}

							// Save returned false: the space's exception message is logged, the
							// space is cancelled, and the next revived invoice is tried.
							string chybaUlozeni = Prostor.Exception?.Message;
							protokol.AppendLine("    FV {0}, řada {1} - FV nejde obnovit: {2}", FV.Cislo, FV.Rada?.Rada, chybaUlozeni);
							Prostor.Cancel();
						}

						// Then all notes without a revived invoice go onto one new invoice. The
						// template of the first note picks the invoice series.
						if (DLzaFakturu.Count > 0)
						{
							DodaciList DL2 = DLzaFakturu[0];
							if (DL2 != null)
							{
								var Sablona = DL2.Sablona;
								// Without a delivery-note template, or with a template that has no
								// invoice series, no new invoice is made and nothing is logged.
								if (Sablona is SablonaDodaciList sdl)
								{
									// The series comes either from a code or from a direct
									// reference. The code takes precedence when both are set.
									if (sdl.RadaFakturHodnota != null || !string.IsNullOrWhiteSpace(sdl.KodRadyFakturHodnota))
									{
										RadaDokladu Rada = null;
										if (!string.IsNullOrWhiteSpace(sdl.KodRadyFakturHodnota))
										{
											DataInfo datainfoFV = SupervisorKlasikCore.DejDataInfo(typeof(FakturaVystavena));
											// With a code, the series is looked up among
											// FakturaVystavena series whose accounting year covers
											// the first note's DUZP.
											Rada = Prostor.Query<RadaDokladu>().Where(x => x.TypDokladu != null && x.TypDokladu.Oid == datainfoFV.Oid && x.Rada == sdl.KodRadyFakturHodnota && x.UcetniRok.DatumOd.Date <= DL2.DUZP.Date && x.UcetniRok.DatumDo.Date >= DL2.DUZP.Date).FirstOrDefault();
										}
										else
										{
											Rada = sdl.RadaFakturHodnota;
										}

										if (Rada != null)
										{
											FakturaVystavena FV;
											// Doklad.Poridit creates a document in the series. A
											// result that is not a FakturaVystavena is logged, and
											// continue moves on to the next billing group.
											Doklad novaFakturaBase = Doklad.Poridit(Rada, null);
											if (novaFakturaBase is FakturaVystavena novaFakturaVystavena)
											{
												FV = novaFakturaVystavena;
											}
											else
											{
												protokol.AppendLine("    FV nejde pořídit (neočekávána chyba)");
												continue;
											}
											FV.DesetinnychMistZaokrohleni = 0;
											string protokolVyber = "";
											bool vybrano;
											try
											{
												// All notes in the shared list are loaded onto this
												// invoice in one call.
												vybrano = FV.NactiPohybyZDodacichListu(DLzaFakturu, ref protokolVyber);
											}
											catch (Exception ex)
											{
												protokol.AppendLine("    FV {0}, řada {1} - chyba načtení DL: {2}", FV.Cislo, FV.Rada?.Rada, ex.Message);
												Prostor.Cancel();
												throw;
											}

											if (vybrano)
											{
												bool ulozena;
												try
												{
													if (request.DatumVystaveniFV != null)
														FV.DatumPorizeni = request.DatumVystaveniFV.Value;

													ulozena = Prostor.Save();
												}
												catch (Exception ex)
												{
													protokol.AppendLine("    FV {0}, řada {1} - chyba uložení: {2}", FV.Cislo, FV.Rada?.Rada, ex.Message);
													Prostor.Cancel();
													throw;
												}

												if (ulozena)
												{
													FVs.Add(FV);
													fakturyKTisku.Add(FV.Oid);
													protokol.AppendLine("    FV {0}", FV.ThisString);
												}
												else
												{
													string chybaUlozeni = Prostor.Exception?.Message;
													protokol.AppendLine("    FV {0}, řada {1} - FV nejde uložit: {2}", FV.Cislo, FV.Rada?.Rada, chybaUlozeni);
													Prostor.Cancel();
												}
											}
											else
											{
												protokol.AppendLine("    FV {0}, řada {1} - fakturu se nepodařilo vytvořit: {2}", FV.Cislo, FV.Rada?.Rada, protokolVyber);
												Prostor.Cancel();
											}
										}
										else
										{
											// No matching series: no invoice is made, but the
											// group's notes stay saved and listed for printing.
											protokol.AppendLine("    FV nejde pořídit (nenalezena řada faktur)");
										}
									}
								}
							}
						}
					}
				}
			}

			// Results from all groups are returned together in one completed task.
			return System.Threading.Tasks.Task.FromResult(new BLZakazky.FakturaceZapujckyResponse
			{
				DodakyKTisku = dokladyKTisku,
				FakturyKTisku = fakturyKTisku
			});
		}

		/// <summary>
		/// Undo record from the preparation step: the revived link, its kind and KeDni before the
		/// change, the target kind, and the invoice the cancelled note belonged to.
		/// </summary>
		private sealed class ObnovaStornovanehoVyuctovani
		{
			public DokladZapujcky DokladZapujcky { get; init; }
			public DruhDokladuZapujckyEnum PuvodniDruhDokladu { get; init; }
			public DruhDokladuZapujckyEnum NovyDruhDokladu { get; init; }
			public System.DateTime? PuvodniKeDni { get; init; }
			public FakturaVystavena Faktura { get; init; }
		}

		/// <summary>
		/// One row of the user's selection. FakturujZapujcky reads Zapujcka, DruhDL and KeDni from
		/// it.
		/// </summary>
		public class VyberZapujckyPrubeznaFakturace
		{
			public Zapujcka Zapujcka { get; set; }
			public bool Fakturovat { get; set; }
			public DruhFakturaceZapujckyEnum DruhDL { get; set; }
			public DateTime KeDni { get; set; }
		}
		/// <summary>
		/// Checks the selection, gives each billable loan a grouping key, and passes the list to
		/// the request overload. A loan needs a start date and the state Zapůjčeno or Vráceno. A
		/// lent loan with no rows billable up to datumDo is skipped, while a returned loan is not
		/// checked for rows here. The key decides which loans share one invoice.
		/// </summary>
		public static async System.Threading.Tasks.Task<FakturaceZapujckyResponse> FakturujZapujcky(DateTime datumDo, StringBuilderWithTranslation protokol, IEnumerable<VyberZapujckyPrubeznaFakturace> data, bool fakturovat, DateTime? datumDUZP, DateTime? datumVystaveniFV)
		{
			List<zapujckaKVyuctovani> zapujckyKVyuctovani = new List<zapujckaKVyuctovani>();
			// Counter for the one-note-per-invoice setting: each such loan gets D1, D2 and so on,
			// so no two of them share a key.
			int automatickySkupinovacKlic = 1;

			foreach (VyberZapujckyPrubeznaFakturace Vyber in data)
			{
				bool zapujckaKVyuctovani = true;
				Zapujcka Zapujcka = Vyber.Zapujcka;

				if (Zapujcka.DatumZahajeni != null)
				{
					if (Zapujcka.StavZapujcky == StavZapujckyEnum.Zapůjčeno || Zapujcka.StavZapujcky == StavZapujckyEnum.Vráceno)
					{
						if ((Zapujcka.StavZapujcky == StavZapujckyEnum.Zapůjčeno && !Zapujcka.MaRadkyKVyuctovaniPrubezne(datumDo)))
						{
							protokol.AppendLine("Zápůjčka {0} - nic k vyúčtování", Zapujcka.ThisString);
							zapujckaKVyuctovani = false;
						}

						if (zapujckaKVyuctovani)
						{
							string klicFaktury = null;

							// Keys are built from letter prefixes and Oids. Example: under
							// Za_právní_subjekt_a_číslo_objednávky, legal subject Oid 42 with
							// order number " PO-7 " gives S42HSOBJpo-7. Order numbers that differ
							// only in case or surrounding spaces therefore share an invoice.
							switch (Zapujcka.VariantaHromadneFakturace)
							{
								case VariantaHromadneFakturace.Za_právní_subjekt:
									// This reads Odberatel.PravniSubjekt only when Odberatel is
									// set, like the Odberatel variant.
									if (Zapujcka.Odberatel?.PravniSubjekt != null)
										klicFaktury = string.Format("S{0}", Zapujcka.Odberatel.PravniSubjekt.Oid.ToString().Trim());
									break;

								case VariantaHromadneFakturace.Za_subjekt:
									// Keyed by the customer subject itself, not by its legal
									// subject.
									if (Zapujcka.Odberatel != null)
										klicFaktury = string.Format("S{0}", Zapujcka.Odberatel.Oid.ToString().Trim());
									break;

								case VariantaHromadneFakturace.Za_právní_subjekt_a_číslo_objednávky:
									if (Zapujcka.Odberatel?.PravniSubjekt != null)
										klicFaktury = string.Format("S{0}HSOBJ{1}", Zapujcka.Odberatel.PravniSubjekt.Oid.ToString().Trim(), Zapujcka.HS_Obj?.ToLower().Trim());
									break;

								case VariantaHromadneFakturace.Za_subjekt_a_číslo_objednávky:
									if (Zapujcka.Odberatel != null)
										klicFaktury = string.Format("S{0}HSOBJ{1}", Zapujcka.Odberatel.Oid.ToString().Trim(), Zapujcka.HS_Obj?.ToLower().Trim());
									break;

								case VariantaHromadneFakturace.Každá_zápůjčka_samostatně:
									// The loan Oid makes each loan a group of its own.
									klicFaktury = string.Format("Z{0}", Zapujcka.Oid.ToString().Trim());
									break;

								case VariantaHromadneFakturace.Dle_nastavení_fakturace_na_subjektu:
									// The customer's own ZpusobFakturaceDL chooses the key. A
									// setting not matched below leaves the key null.
									Subjekt subjektFakturace = Zapujcka.Odberatel;
									if (subjektFakturace != null)
									{
										if (subjektFakturace.ZpusobFakturaceDL == ZpusobFakturaceDLEnum.Každý_DL_samostaně)
										{
											klicFaktury = string.Format("D{0}", automatickySkupinovacKlic);
											automatickySkupinovacKlic++;
										}
										else if (subjektFakturace.ZpusobFakturaceDL == ZpusobFakturaceDLEnum.Za_subjekt)
										{
											klicFaktury = string.Format("S{0}", subjektFakturace.Oid);
										}
										else if (subjektFakturace.ZpusobFakturaceDL == ZpusobFakturaceDLEnum.Za_firmu)
										{
											if (!(subjektFakturace?.PravniSubjekt is null))
												klicFaktury = string.Format("F{0}", subjektFakturace.PravniSubjekt.Oid);
										}
										else if (subjektFakturace.ZpusobFakturaceDL == ZpusobFakturaceDLEnum.Za_firmu_a_číslo_objednávky)
										{
											// Here the order number is trimmed but not lowercased,
											// so order numbers that differ in case give separate
											// keys.
											if (!(subjektFakturace?.PravniSubjekt is null))
												klicFaktury = string.Format("F{0}HSOBJ{1}", subjektFakturace?.PravniSubjekt?.Oid, Zapujcka.HS_Obj != null ? Zapujcka.HS_Obj.Trim() : "");
										}
										else if (subjektFakturace.ZpusobFakturaceDL == ZpusobFakturaceDLEnum.Za_firmu_a_zakázku_odběratele)
										{
											// Puts the CiziZakazka Oid after the HSOBJ tag. A loan
											// without CiziZakazka gets an empty suffix, so all
											// such loans of that legal subject share one key.
											if (!(subjektFakturace?.PravniSubjekt is null))
												klicFaktury = string.Format("F{0}HSOBJ{1}", subjektFakturace?.PravniSubjekt?.Oid, Zapujcka.CiziZakazka != null ? Zapujcka.CiziZakazka.Oid.ToString().Trim() : "");
										}
									}
									break;

								case VariantaHromadneFakturace.Za_právní_subjekt_a_zakázku_odběratele:
									if (Zapujcka.Odberatel?.PravniSubjekt != null)
										klicFaktury = string.Format("S{0}ZAKODB{1}", Zapujcka.Odberatel.PravniSubjekt.Oid.ToString().Trim(), Zapujcka.CiziZakazka != null ? Zapujcka.CiziZakazka.Oid.ToString().Trim() : "");
									break;
							}

							// A loan with no key falls back to a group of its own. This covers a
							// missing customer, a missing legal subject, or an unmatched variant.
							if (klicFaktury == null)
							{
								klicFaktury = string.Format("Z{0}", Zapujcka.Oid.ToString().Trim());
							}

							// The row's own KeDni and DruhDL travel with the item, while datumDo
							// goes on the request.
							zapujckyKVyuctovani.Add(new zapujckaKVyuctovani { ZapujckaOid = Zapujcka.Oid, KlicFakturace = klicFaktury, KeDni = Vyber.KeDni, DruhDL = Vyber.DruhDL });
						}
					}
					else
					{
						protokol.AppendLine("Zápůjčka {0} - není ve stavu zapůjčeno nebo vráceno", Zapujcka.ThisString);
					}
				}
				else
				{
					protokol.AppendLine("Zápůjčka {0} - chybí datum zahájení", Zapujcka.ThisString);
				}
			}

			// Goes through the Instance-routed overload, so an overriding Instance also handles
			// this path.
			return await FakturujZapujcky(new FakturaceZapujckyRequest
			{
				Protokol = protokol,
				Zakazky = zapujckyKVyuctovani,
				KeDni = datumDo,
				DUZP = datumDUZP,
				DatumVystaveniFV = datumVystaveniFV,
				VcetneFV = fakturovat,
			});
		}

		/// <summary>
		/// Dispatches to the current Instance. When Instance is null, the empty response is
		/// returned and nothing is billed.
		/// </summary>
		public static System.Threading.Tasks.Task<FakturaceZapujckyResponse> FakturujZapujcky(FakturaceZapujckyRequest request)
		{
			return Instance?.FakturujZapujckyInternal(request) ?? System.Threading.Tasks.Task.FromResult(FakturaceZapujckyResponse.Empty);
		}

		/// <summary>
		/// A dated change in available quantity. VNabidkach tracks the part of the change that
		/// comes from offers.
		/// </summary>
		public class CursorPrubehZustatkuPujcovna
		{
			public DateTime Datum { get; set; }
			public double ZmenaMnozstvi { get; set; }
			public double VNabidkach { get; set; }
		}
		/// <summary>
		/// One loan to bill: its Oid, grouping key, billing day and kind.
		/// </summary>
		public class zapujckaKVyuctovani
		{
			public int ZapujckaOid { get; set; }
			public string KlicFakturace { get; set; }
			public DateTime KeDni { get; set; }
			public DruhFakturaceZapujckyEnum DruhDL { get; set; }
		}

		/// <summary>
		/// Neurčeno has the explicit value 9 and no delivery-note kind, so DejDruhDokladuVyuctovani
		/// throws for it.
		/// </summary>
		public enum DruhFakturaceZapujckyEnum
		{
			Průběžná,
			Konečná,
			Prodej_služba,
			Neurčeno = 9,
		}

		/// <summary>
		/// Decides whether pozadavekMnozstvi units of produkt are free on every day from OdeDne to
		/// PoDen. It starts from skladem at OdeDne, adds dated changes from other loan rows, and
		/// walks them in date order as a running balance. It stops at the first shortage and writes
		/// one message to protokol, replacing its content. It returns true without checking when
		/// the product has no session or sklad is null.
		/// </summary>
		public static bool OverDostupnostZapujcky(Produkt produkt, Serie serie, Sklad sklad, DateTime OdeDne, DateTime PoDen, double pozadavekMnozstvi, int vyloucitRadekOis, double skladem, ref string protokol, bool rezervaceNaSkupinuSkladu = false)
		{
			bool dostupna = true;

			if (produkt?.Session != null)
			{
				if (produkt != null && sklad != null)
				{
					List<CursorPrubehZustatkuPujcovna> CursorPrubehZustatkuPujcovna = new List<CursorPrubehZustatkuPujcovna>();

					// Counted rows: reservations, offers on loans flagged
					// UpozornitNaNabidkuVRezervacich, and lent rows due back after today, each
					// starting or due back by PoDen. vyloucitRadekOis excludes one row by Oid.
					// Without rezervaceNaSkupinuSkladu, rows from every warehouse count.
					IQueryable<RadekZapujcky> RadkyQuery = from RadekZapujcky in produkt.Session.Query<RadekZapujcky>()
														   where
															   RadekZapujcky.Oid != vyloucitRadekOis
															   && RadekZapujcky.Produkt != null
															   && RadekZapujcky.Produkt.Oid == produkt.Oid
															   && RadekZapujcky.Zapujcka != null
														   && (((RadekZapujcky.Stav == StavZapujckyStrojeEnum.Rezervace
																   || (RadekZapujcky.Stav == StavZapujckyStrojeEnum.Nabídka && RadekZapujcky.Zapujcka.UpozornitNaNabidkuVRezervacich))
																&& RadekZapujcky.Zapujcka.DatumRezervaceOd != null
																&& RadekZapujcky.Zapujcka.DatumRezervaceOd.Value.Date <= PoDen)
																||
																(RadekZapujcky.Stav == StavZapujckyStrojeEnum.Zapůjčeno
																&& RadekZapujcky.DatumVratkyPlan != null
																&& RadekZapujcky.DatumVratkyPlan.Value > DateTime.Today
																&& RadekZapujcky.DatumVratkyPlan.Value.Date <= PoDen))
														   select RadekZapujcky;

					if (rezervaceNaSkupinuSkladu)
						RadkyQuery = RadkyQuery.Where(x => x.Sklad.SkupinaPujcovny == sklad.SkupinaPujcovny);

					var data =
					from x in RadkyQuery
					select new
					{
						// Lent rows run from the loan start to the planned return. All other rows
						// run from the reservation start to the reservation end.
						oddata = (x.Stav == StavZapujckyStrojeEnum.Zapůjčeno) ? x.Zapujcka.DatumZahajeni : x.Zapujcka.DatumRezervaceOd,
						podatum = (x.Stav == StavZapujckyStrojeEnum.Zapůjčeno) ? x.DatumVratkyPlan : x.Zapujcka.DatumRezervaceDo,
						x.Stav,
						x.Zapujceno,
					};

					// Current stock enters as a change dated OdeDne.
					CursorPrubehZustatkuPujcovna.Add(new CursorPrubehZustatkuPujcovna { Datum = OdeDne, ZmenaMnozstvi = skladem });

					foreach (var x in data)
					{
						DateTime OD;
						DateTime DO;
						if (x.oddata != null)
						{
							OD = x.oddata.Value;

							// Only non-lent rows subtract at their start. Lent rows only add their
							// quantity back on return.
							if (x.Stav != StavZapujckyStrojeEnum.Zapůjčeno)
							{
								CursorPrubehZustatkuPujcovna Radek1 = CursorPrubehZustatkuPujcovna.Find(x => x.Datum == OD.Date);
								if (Radek1 == null)
								{
									Radek1 = new CursorPrubehZustatkuPujcovna
									{
										Datum = OD.Date,
									};
									CursorPrubehZustatkuPujcovna.Add(Radek1);
								}
								Radek1.ZmenaMnozstvi -= x.Zapujceno;
								if (x.Stav == StavZapujckyStrojeEnum.Nabídka)
								{
									Radek1.VNabidkach += x.Zapujceno;
								}
							}
						}

						if (x.podatum != null)
						{
							DO = x.podatum.Value;

							// Quantities come back on the day after the end date. Example: a
							// reservation of 3 ending on day 10 adds 3 on day 11, so day 10 still
							// counts those units as taken.
							if (DO >= DateTime.Today || x.Stav != StavZapujckyStrojeEnum.Zapůjčeno)
							{
								CursorPrubehZustatkuPujcovna Radek2 = CursorPrubehZustatkuPujcovna.Find(x => x.Datum == DO.Date.AddDays(1));
								if (Radek2 == null)
								{
									Radek2 = new CursorPrubehZustatkuPujcovna
									{
										Datum = DO.Date.AddDays(1),
									};
									CursorPrubehZustatkuPujcovna.Add(Radek2);
								}
								Radek2.ZmenaMnozstvi += x.Zapujceno;
								if (x.Stav == StavZapujckyStrojeEnum.Nabídka)
								{
									Radek2.VNabidkach -= x.Zapujceno;
								}
							}
						}
					}

					double cummulZmeny = 0;
					DateTime? radekNaPrevTime = null;
					double zustatekNaPrev = 0;

					// Example: skladem 5 at day 1, a reservation of 3 from day 3 to day 4, and a
					// request of 4 for days 1 to 6. The changes are +5 on day 1, −3 on day 3 and
					// +3 on day 5. Day 1 gives a balance of 5, which passes. Day 3 drops the
					// balance to 2, which is below 4, so the check fails and reports day 3.
					foreach (var radek in CursorPrubehZustatkuPujcovna.OrderBy(x => x.Datum))
					{
						// For a change dated after OdeDne, the balance before applying it is the
						// one in force since the previous change, and that balance must already
						// cover the request.
						if (OdeDne < radek.Datum)
						{
							if (cummulZmeny < pozadavekMnozstvi)
							{
								dostupna = false;

								// The offer-warning message is used when cummulZmeny is at least
								// the request plus that date's VNabidkach. Otherwise the plain
								// shortage message is used.
								if (cummulZmeny >= pozadavekMnozstvi + radek.VNabidkach)
								{
									protokol = string.Format("Produkt {2}{3} - dne {0:d} k dispozici {1} (pozor nabídkách dalších {4})", radek.Datum, cummulZmeny + radek.VNabidkach, produkt.ThisString, serie == null ? null : serie.ThisString, radek.VNabidkach);
								}
								else
								{
									dostupna = false;
									protokol = string.Format("Produkt {2}{3} - dne {0:d} k dispozici pouze {1}", radek.Datum, cummulZmeny, produkt.ThisString, serie == null ? null : serie.ThisString);
								}

								break;
							}
						}

						cummulZmeny += radek.ZmenaMnozstvi;

						// Changes dated from OdeDne to PoDen are checked after they are applied.
						if (radek.Datum >= OdeDne && radek.Datum <= PoDen)
						{
							if (cummulZmeny < pozadavekMnozstvi)
							{
								dostupna = false;

								// The message that warns about important offers is used when the
								// request is at least the balance plus that date's offers.
								// Otherwise the shortage message is used.
								if (pozadavekMnozstvi >= cummulZmeny + radek.VNabidkach)
								{
									protokol = string.Format("Produkt {2}{3} - dne {0:d} k dispozici {1} \r\nPOZOR v důležitých nabídkách je dalších {4} - tyto již nebude možné rezervovat!", radek.Datum, cummulZmeny + radek.VNabidkach, produkt.ThisString, serie == null ? null : serie.ThisString, radek.VNabidkach);
								}
								else
								{
									dostupna = false;
									protokol = string.Format("Produkt {2}{3} - dne {0:d} k dispozici pouze {1}", radek.Datum, cummulZmeny, produkt.ThisString, serie == null ? null : serie.ThisString);
								}

								break;
							}
						}

						radekNaPrevTime = radek.Datum;
						zustatekNaPrev = cummulZmeny;
					}

					// Last check on the final balance, used when the last change is dated before
					// OdeDne.
					if (dostupna && radekNaPrevTime != null)
					{
						if (zustatekNaPrev < pozadavekMnozstvi && OdeDne > radekNaPrevTime)
						{
							dostupna = false;
							protokol = string.Format("Produkt {2}{3} - ode dne {0:d} k dispozici pouze {1}", radekNaPrevTime, zustatekNaPrev, produkt.ThisString, serie == null ? null : serie.ThisString);
						}
					}
				}
			}

			return dostupna;
		}

		/// <summary>
		/// Builds an availability timeline for produkt per rental-warehouse group. colDetail
		/// receives dated stock, in-transit and loan changes with running balances. colSumar
		/// receives one row per group and day. Both collections are created or cleared first, so
		/// they come back empty when the product or its session is missing.
		/// </summary>
		public static void NaplnCursorDostupnostPujcovny(Produkt produkt, ref System.Collections.ObjectModel.Collection<CursorDostupnostPujcovnyZmeny> colDetail, ref System.Collections.ObjectModel.Collection<CursorDostupnostPujcovnySumar> colSumar)
		{
			if (colDetail == null) colDetail = new System.Collections.ObjectModel.Collection<CursorDostupnostPujcovnyZmeny>(); else colDetail.Clear();
			if (colSumar == null) colSumar = new System.Collections.ObjectModel.Collection<CursorDostupnostPujcovnySumar>(); else colSumar.Clear();

			if (produkt?.Session != null)
			{
				if (produkt != null)
				{
					// Only stock cards with non-zero stock or non-zero in-transit quantity
					// contribute, and each is dated now.
					var sklady = from x in produkt.Session.Query<SkladovaKarta>()
								 where x.Polozka.Oid == produkt.Oid && (x.ZustatekMnozstvi != 0 || x.NaCeste != 0)
								 select x;

					var skladyZustatky =
						from x in sklady
						select new
						{
							sklad = x.Sklad,
							skladem = x.ZustatekMnozstvi,
							naCeste = x.NaCeste,
						};


					// Reservations and active loans only. Unlike OverDostupnostZapujcky, there is
					// no date window and no offer handling.
					IQueryable<RadekZapujcky> RadkyQuery = from x in produkt.Session.Query<RadekZapujcky>()
														   where x.Produkt != null && x.Produkt.Oid == produkt.Oid && x.Zapujcka != null
															   && (x.Stav == StavZapujckyStrojeEnum.Rezervace || x.Stav == StavZapujckyStrojeEnum.Zapůjčeno)
														   select x;

					var radky =
						from x in RadkyQuery
						select new
						{
							zapujcka = x.Zapujcka.ThisString,
							zapujckaOid = x.Zapujcka.Oid,
							stav = x.Stav,
							oddata = (x.Stav == StavZapujckyStrojeEnum.Rezervace) ? x.Zapujcka.DatumRezervaceOd : x.Zapujcka.DatumZahajeni,
							podatum = (x.Stav == StavZapujckyStrojeEnum.Rezervace) ? x.Zapujcka.DatumRezervaceDo : x.DatumVratkyPlan,
							x.Zapujceno,
							x.Sklad,
						};




					foreach (var s in skladyZustatky)
					{
						if (s.skladem != 0)
						{
							colDetail.Add(new CursorDostupnostPujcovnyZmeny
							{
								Datum = DateTime.Now,
								ZmenaDruh = "Skladem",
								ZmenaMnozstvi = s.skladem,
								Sklad = s.sklad.ThisString,
								SkupinaPujcoven = s.sklad.SkupinaPujcovny
							});
						}
						if (s.naCeste != 0)
						{
							colDetail.Add(new CursorDostupnostPujcovnyZmeny
							{
								Datum = DateTime.Now,
								ZmenaDruh = "Na cestě",
								ZmenaMnozstvi = s.naCeste,
								Sklad = s.sklad.ThisString,
								SkupinaPujcoven = s.sklad.SkupinaPujcovny
							});
						}
					}

					foreach (var x in radky)
					{
						DateTime OD, DO;
						if (x.oddata != null)
						{
							OD = x.oddata.Value;
							// Only reservations subtract at their start, and a start already in
							// the past is moved to now. Lent rows get no start entry, and their
							// quantity only comes back at the planned return.
							if (x.stav == StavZapujckyStrojeEnum.Rezervace)
							{
								DateTime Datum = OD;
								if (OD < DateTime.Now) Datum = DateTime.Now;
								colDetail.Add(new CursorDostupnostPujcovnyZmeny
								{
									Datum = Datum,
									ZmenaDruh = "Rezervace",
									ZmenaMnozstvi = -x.Zapujceno,
									Zapujcka = x.zapujcka,
									ZapujckaOid = x.zapujckaOid,
									Sklad = x.Sklad.ThisString,
									SkupinaPujcoven = x.Sklad.SkupinaPujcovny,
								});
							}
						}

						if (x.podatum != null)
						{
							DO = x.podatum.Value;
							// Ends are added on the end date itself, even when that date is in the
							// past.
							string ZmenaDruh = (x.stav == StavZapujckyStrojeEnum.Rezervace) ? "Ukončení rezervace" : "Ukončení zápůjčky";
							colDetail.Add(new CursorDostupnostPujcovnyZmeny
							{
								Datum = DO,
								ZmenaDruh = ZmenaDruh,
								ZmenaMnozstvi = x.Zapujceno,
								Zapujcka = x.zapujcka,
								ZapujckaOid = x.zapujckaOid,
								Sklad = x.Sklad.ThisString,
								SkupinaPujcoven = x.Sklad.SkupinaPujcovny,
							});
						}
					}

					// Each rental group, including a null group, gets its own running balances.
					foreach (var sklad in (from x in colDetail group x by x.SkupinaPujcoven into y select y.Key))
					{
						double cummulZmeny = 0;

						foreach (var Detai in from x in colDetail
											  where x.SkupinaPujcoven == sklad
											  orderby x.Datum
											  select x)
						{
							// Example: Skladem +5 now, Rezervace −2 tomorrow and Ukončení
							// rezervace +2 in a week give Zustatek values of 5, 3 and 5.
							cummulZmeny += Detai.ZmenaMnozstvi;
							Detai.Zustatek = cummulZmeny;
						}

						cummulZmeny = 0;
						DateTime? maxSumarData = null;

						// Per-day totals. Zustatek is the balance at the end of that day.
						foreach (var group in (from x in colDetail
											   where x.SkupinaPujcoven == sklad
											   group x by x.Datum.Date into y
											   select new { datum = y.Key, zmena = y.Sum(y => y.ZmenaMnozstvi) }).OrderBy(x => x.datum))
						{
							cummulZmeny += group.zmena;

							colSumar.Add(new CursorDostupnostPujcovnySumar
							{
								SkupinaPujcoven = sklad,
								Datum = group.datum,
								ZmenaMnozstvi = group.zmena,
								Zustatek = cummulZmeny,
							});

							maxSumarData = group.datum;
						}

						// When stock remains and the last day is before today plus 14, a filler
						// row dated today plus 14 with the final balance is added to colDetail.
						if (cummulZmeny > 0)
						{
							if ((maxSumarData != null) && (maxSumarData.Value.Date < DateTime.Today.AddDays(14)))
							{
								colDetail.Add(new CursorDostupnostPujcovnyZmeny
								{
									Datum = DateTime.Today.AddDays(14),
									ZmenaDruh = "",
									ZmenaMnozstvi = 0,
									Zustatek = cummulZmeny,
									SkupinaPujcoven = sklad
								});
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds the same timeline from a product Oid and a session, and also records the loan's
		/// Stredisko name. It needs a session and a positive Oid. Its filler row at today plus 14
		/// goes to colSumar instead of colDetail.
		/// </summary>
		public static void NaplnCursorDostupnostPujcovny(int produkt, Session session, ref System.Collections.ObjectModel.Collection<CursorDostupnostPujcovnyZmeny> colDetail, ref System.Collections.ObjectModel.Collection<CursorDostupnostPujcovnySumar> colSumar)
		{
			if (colDetail == null) colDetail = new System.Collections.ObjectModel.Collection<CursorDostupnostPujcovnyZmeny>(); else colDetail.Clear();
			if (colSumar == null) colSumar = new System.Collections.ObjectModel.Collection<CursorDostupnostPujcovnySumar>(); else colSumar.Clear();

			if (session != null)
			{
				if (produkt > 0)
				{
					var sklady = from x in session.Query<SkladovaKarta>()
								 where x.Polozka.Oid == produkt && (x.ZustatekMnozstvi != 0 || x.NaCeste != 0)
								 select x;

					var skladyZustatky =
						from x in sklady
						select new
						{
							sklad = x.Sklad,
							skladem = x.ZustatekMnozstvi,
							naCeste = x.NaCeste,
						};


					IQueryable<RadekZapujcky> RadkyQuery = from x in session.Query<RadekZapujcky>()
														   where x.Produkt != null && x.Produkt.Oid == produkt && x.Zapujcka != null
															   && (x.Stav == StavZapujckyStrojeEnum.Rezervace || x.Stav == StavZapujckyStrojeEnum.Zapůjčeno)
														   select x;

					var radky =
						from x in RadkyQuery
						select new
						{
							zapujcka = x.Zapujcka.ThisString,
							zapujckaOid = x.Zapujcka.Oid,
							stav = x.Stav,
							oddata = (x.Stav == StavZapujckyStrojeEnum.Rezervace) ? x.Zapujcka.DatumRezervaceOd : x.Zapujcka.DatumZahajeni,
							podatum = (x.Stav == StavZapujckyStrojeEnum.Rezervace) ? x.Zapujcka.DatumRezervaceDo : x.DatumVratkyPlan,
							x.Zapujceno,
							x.Sklad,
							stredisko = x.Zapujcka.Stredisko.Nazev,
						};




					foreach (var s in skladyZustatky)
					{
						if (s.skladem != 0)
						{
							colDetail.Add(new CursorDostupnostPujcovnyZmeny
							{
								Datum = DateTime.Now,
								ZmenaDruh = "Skladem",
								ZmenaMnozstvi = s.skladem,
								Sklad = s.sklad.ThisString,
								SkupinaPujcoven = s.sklad.SkupinaPujcovny
							});
						}
						if (s.naCeste != 0)
						{
							colDetail.Add(new CursorDostupnostPujcovnyZmeny
							{
								Datum = DateTime.Now,
								ZmenaDruh = "Na cestě",
								ZmenaMnozstvi = s.naCeste,
								Sklad = s.sklad.ThisString,
								SkupinaPujcoven = s.sklad.SkupinaPujcovny
							});
						}
					}

					foreach (var x in radky)
					{
						DateTime OD, DO;
						if (x.oddata != null)
						{
							OD = x.oddata.Value;
							if (x.stav == StavZapujckyStrojeEnum.Rezervace)
							{
								DateTime Datum = OD;
								if (OD < DateTime.Now) Datum = DateTime.Now;
								colDetail.Add(new CursorDostupnostPujcovnyZmeny
								{
									Datum = Datum,
									ZmenaDruh = "Rezervace",
									ZmenaMnozstvi = -x.Zapujceno,
									Zapujcka = x.zapujcka,
									ZapujckaOid = x.zapujckaOid,
									Sklad = x.Sklad.ThisString,
									SkupinaPujcoven = x.Sklad.SkupinaPujcovny,
									Stredisko = x.stredisko,
								});
							}
						}

						if (x.podatum != null)
						{
							DO = x.podatum.Value;
							string ZmenaDruh = (x.stav == StavZapujckyStrojeEnum.Rezervace) ? "Ukončení rezervace" : "Ukončení zápůjčky";
							colDetail.Add(new CursorDostupnostPujcovnyZmeny
							{
								Datum = DO,
								ZmenaDruh = ZmenaDruh,
								ZmenaMnozstvi = x.Zapujceno,
								Zapujcka = x.zapujcka,
								ZapujckaOid = x.zapujckaOid,
								Sklad = x.Sklad.ThisString,
								SkupinaPujcoven = x.Sklad.SkupinaPujcovny,
								Stredisko = x.stredisko,
							});
						}
					}

					foreach (var sklad in (from x in colDetail group x by x.SkupinaPujcoven into y select y.Key))
					{
						double cummulZmeny = 0;

						foreach (var Detai in from x in colDetail
											  where x.SkupinaPujcoven == sklad
											  orderby x.Datum
											  select x)
						{
							cummulZmeny += Detai.ZmenaMnozstvi;
							Detai.Zustatek = cummulZmeny;
						}

						cummulZmeny = 0;
						DateTime? maxSumarData = null;

						foreach (var group in (from x in colDetail
											   where x.SkupinaPujcoven == sklad
											   group x by x.Datum.Date into y
											   select new { datum = y.Key, zmena = y.Sum(y => y.ZmenaMnozstvi) }).OrderBy(x => x.datum))
						{
							cummulZmeny += group.zmena;

							colSumar.Add(new CursorDostupnostPujcovnySumar
							{
								SkupinaPujcoven = sklad,
								Datum = group.datum,
								ZmenaMnozstvi = group.zmena,
								Zustatek = cummulZmeny,
							});

							maxSumarData = group.datum;
						}

						if (cummulZmeny > 0)
						{
							if ((maxSumarData != null) && (maxSumarData.Value.Date < DateTime.Today.AddDays(14)))
							{
								colSumar.Add(new CursorDostupnostPujcovnySumar
								{
									SkupinaPujcoven = sklad,
									Datum = DateTime.Today.AddDays(14),
									ZmenaMnozstvi = 0,
									Zustatek = cummulZmeny,
								});
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Computed versus billed amount for one loan, filled in by ZkontrolujVyuctovaniZapujcky.
		/// </summary>
		public class CursorKontrolaVyuctovaniZapujcky
		{
			public Zapujcka Zapujcka { get; set; }
			public decimal CastkaVypocteno { get; set; }
			public decimal CastkaVyuctovano { get; set; }
		}

		/// <summary>
		/// Recomputes what the already billed part of a loan should cost and stores it next to
		/// JizVyuctovano. When a final note date exists, the whole loan price is used. Otherwise
		/// each row is priced only up to the day it was billed to. Row amounts are added onto the
		/// existing CastkaVypocteno, so vysledek must be non-null and should start at zero.
		/// </summary>
		public static void ZkontrolujVyuctovaniZapujcky(Zapujcka zapujcka, ref CursorKontrolaVyuctovaniZapujcky vysledek)
		{
			if (zapujcka.KonecneDLpoDen != null)
			{
				vysledek.CastkaVypocteno = zapujcka.CenaZapujcky;
			}
			else
			{
				foreach (RadekZapujcky radek in zapujcka.Radky)
				{
					RadekZapujckyValidace RadekValidace = radek.DejValidace<RadekZapujckyValidace>();

					// Daily-billed rows are priced from their computed start to the end of the
					// last day covered by an interim note, or to the return if it came earlier.
					// Example: billed to day D and returned at 10:00 on the day before, the range
					// ends at that return. If not returned, it ends at 23:59 on D.
					if (radek.JeUctovaniZaDny)
					{
						if (radek.DejVyuctovanoPoDen(DruhDokladuZapujckyEnum.DL_průběžný) is DateTime puvodniKeDni)
						{
							if (radek.DatumZapujckyVypocteny is DateTime datumOD)
							{
								DateTime datumDO = puvodniKeDni.Date.AddHours(23).AddMinutes(59);
								if (radek.DatumVratky is DateTime vraceno && vraceno <= puvodniKeDni)
									datumDO = vraceno;

								(double vyuzito, Jednotka Jednotka, decimal cenaJednotky, float VyuctovaciSazba, decimal castka, ZpusobVypoctuCastkyZapujckyEnum ZpusobVypoctuCastky, string protokol) zaplata = RadekValidace.nastavUdajeVyuctovani(radek, datumOD, datumDO);
								vysledek.CastkaVypocteno += zaplata.castka;
							}
						}
					}
					else
					{
						// Other rows count only once returned, and only when the later of their
						// sale and interim billing dates is on or after the return day. They are
						// priced without a date range.
						if (radek.DatumVratky is DateTime datumVratky)
						{
							DateTime? puvodniKeDni = null;

							if (radek.DejVyuctovanoPoDen(DruhDokladuZapujckyEnum.DL_prodej) is DateTime keDniDL2)
							{
								if (radek.DejVyuctovanoPoDen(DruhDokladuZapujckyEnum.DL_průběžný) is DateTime keDniDLpruběžný)
								{
									if (keDniDLpruběžný.Date > keDniDL2.Date)
										puvodniKeDni = keDniDLpruběžný;
									else
										puvodniKeDni = keDniDL2;
								}
								else
									puvodniKeDni = keDniDL2;
							}
							else
							{
								if (radek.DejVyuctovanoPoDen(DruhDokladuZapujckyEnum.DL_průběžný) is DateTime keDniDLpruběžný2)
								{
									puvodniKeDni = keDniDLpruběžný2;
								}
							}

							if (puvodniKeDni is DateTime keDniVypoctu)
							{
								if (datumVratky.Date <= keDniVypoctu.Date)
								{
									(double vyuzito, Jednotka Jednotka, decimal cenaJednotky, float VyuctovaciSazba, decimal castka, ZpusobVypoctuCastkyZapujckyEnum ZpusobVypoctuCastky, string protokol) zaplata = RadekValidace.nastavUdajeVyuctovani(radek, null, null);
									vysledek.CastkaVypocteno += zaplata.castka;
								}
							}
						}
					}
				}
			}

			// The billed amount is taken from the loan in both branches.
			vysledek.CastkaVyuctovano = zapujcka.JizVyuctovano;
		}

		/// <summary>
		/// Moves the planned return of each unreturned row due on or before poDen to poDen, sets
		/// the loan's planned end, and saves through the loan's own data space. Returns false with
		/// a message when nothing was due or the save failed. Reservation conflicts raised while
		/// rows are set are appended to chyba but do not make the result false.
		/// </summary>
		public static bool PosunPlanovaneUkonceniZapujcky(Zapujcka zapujcka, DateTime poDen, ref string chyba)
		{
			DatovyProstor Prostor = zapujcka.DatovyProstor;

			bool ok = true;
			bool nalezeno = false;

			foreach (RadekZapujcky radek in zapujcka.Radky)
			{
				if (!radek.JeVraceno)
				{
					if (radek.DatumVratkyPlan != null)
					{
						if (radek.DatumVratkyPlan.Value.Date <= poDen.Date)
						{
							// The reservation error is cleared before the new date is set, so any
							// message read back afterwards comes from this assignment.
							radek.ChybaRezervace = "";
							radek.ZobrazitChybuRezervace = false;
							radek.DatumVratkyPlan = poDen;

							if (!string.IsNullOrWhiteSpace(radek.ChybaRezervace))
							{
								chyba = chyba + radek.Produkt?.Kod + " - " + radek.ChybaRezervace + Environment.NewLine;
							}
							nalezeno = true;

							radek.Zapujcka.CanBeValidated = false;
							radek.Zapujcka.DatumUkonceniPlan = poDen;
						}
					}

				}
			}

			if (nalezeno)
			{
				if (!Prostor.Save())
				{
					// A failed save replaces chyba, discarding the row messages collected above.
					chyba = Prostor.Exception?.Message;
					ok = false;
				}
				else
				{
					Prostor.Cancel();
				}
			}
			else
			{
				ok = false;
				// Nothing was due: the result is false, a message is appended, and nothing is
				// saved.
				chyba = chyba + zapujcka.ThisString + " - není co posunout" + Environment.NewLine;
			}

			return ok;
		}
	}
}
