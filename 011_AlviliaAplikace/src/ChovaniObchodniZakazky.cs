/*
 * Adds two actions to ObchodniZakazka forms: creating a sub-contract that copies the customer,
 * centre and responsible person, and generating tasks and product requests from each contract's
 * invoicing plan template. Generation asks for a start date, a period count and a mode, then works
 * month by month. For each month it opens its own DatovyProstor, finds or creates an L1 received
 * order per contract, reuses or creates one Ukol per task type, and finds or creates a
 * PozadavekNaProdukt per template row, matched by order, product and task. All changes for a month
 * are saved together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Model;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
	[AXProxy(new Type[] { typeof(ObchodniZakazka) })]
	public partial class ChovaniObchodniZakazky : ChovaniZakazky
	{
		// Vsechny takes every contract with a template; PouzeVybrane limits generation to the rows
		// selected in the form.
		public enum RezimGenerovani
		{
			Vsechny,
			PouzeVybrane
		}

		public override List<AXMenuItem> DejMenuAkci(IAXInteractive proPrvek)
		{
			var list = base.DejMenuAkci(proPrvek);
			// Both actions appear only on editable forms and on FormKniha forms not opened as a
			// finder.
			if (proPrvek.Form is Alvilia.Aplikace.Forms.FormEditovatelneData || ((proPrvek.Form is Alvilia.Aplikace.Forms.FormKniha) && !((Alvilia.Aplikace.Forms.FormData)proPrvek.Form).FormJakoHledacek))
			{
				var menuItem = new AXMenuItem(proPrvek.Form);
				menuItem.Caption = "Nová podzakázka";
				menuItem.ImageName = "dashboards/autoexpand";
				menuItem.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
				menuItem.Enabled = true;
				menuItem.BeginGroup = true;
				menuItem.Clicked += new EventHandler(PridatPodzakazkuZakazky_Clicked);
				list.Insert(0, menuItem);

				var generujItem = new AXMenuItem(proPrvek.Form);
				generujItem.Caption = "Generuj Ukoly a Pozadavky";
				generujItem.ImageName = "dashboards/autoexpand";
				generujItem.ImageVisibility = AXControl.AXImageVisibilityEnum.Any;
				generujItem.Enabled = true;
				generujItem.BeginGroup = true;
				generujItem.Clicked += new EventHandler(GenerujUkolyAPozadavky_Clicked);
				// Both items are inserted at index 0, so the generate item ends up first and Nová
				// podzakázka second.
				list.Insert(0, generujItem);
			}
			return list;
		}

		private void PridatPodzakazkuZakazky_Clicked(object sender, EventArgs e)
		{
			var detailForm = (sender as AXMenuItem)?.Form as Alvilia.Aplikace.Forms.FormData;
			if (detailForm != null)
			{
				var detailDataOid = detailForm.FocusedDataObject?.Key;
				// Nothing happens unless the focused row has an int key.
				if (detailDataOid is int)
				{
					var form = ChovaniAplikace.DejFormDetailu(sender as AXMenuItem, typeof(ObchodniZakazka)) as Alvilia.Aplikace.Forms.FormEditovatelneData;
					if (form != null)
					{
						var data = (ObchodniZakazka)form.DatovyProstor.Session.GetObjectByKey(typeof(ObchodniZakazka), detailDataOid);
						// The new record is created in the same document series as the focused
						// contract.
						form.Poridit(data.Rada, 0, null);
						if (form.FocusedDataObject is ObchodniZakazka zakazka)
						{
							// The parent is the focused contract's own parent when it has one, so
							// a sub-contract created from contract B under A is also placed under
							// A, keeping the tree one level deep.
							zakazka.Parent = data.Parent ?? data;
							// Each reference is fetched again through the new record's session
							// rather than assigned from the other session's object.
							if (data.Odberatel != null) zakazka.Odberatel = zakazka.Session.GetObjectByKey<Subjekt>(data.Odberatel.Oid);
							if (data.Stredisko != null) zakazka.Stredisko = zakazka.Session.GetObjectByKey<Stredisko>(data.Stredisko.Oid);
							if (data.ZodpovednaOsoba != null) zakazka.ZodpovednaOsoba = zakazka.Session.GetObjectByKey<Subjekt>(data.ZodpovednaOsoba.Oid);
						}
						form.Show();
					}
				}
			}
		}

		private async void GenerujUkolyAPozadavky_Clicked(object sender, EventArgs e)
		{
			using (var dlg = new FormGenerovaniUkoluAPozadavku(null))
			{
				// If the dialog is cancelled, the method returns before the wait window is shown.
				if (dlg.ShowDialog() != SupervisorCore.AXDialogResultEnum.OK)
				{
					return;
				}

				SupervisorCore.ShowWaitWindow("Probíhá generování");
				try
				{
					var obdobiOd = dlg.Start;
					var pocet = dlg.PocetObdobi;
					var rezim = dlg.Rezim;
					IEnumerable<int> vybraneOids = null;
					
					var detailForm = (sender as AXMenuItem)?.Form as Alvilia.Aplikace.Forms.FormData;
					if (detailForm != null && rezim == RezimGenerovani.PouzeVybrane)
					{
						vybraneOids = detailForm.SelectedDataObjects.Select(x => (int)x.Key).ToList();
						// This return runs inside try, so the finally block still hides the wait
						// window.
						if (!vybraneOids.Any())
						{
							SupervisorCore.ShowDialogMessage("Nejsou vybrány žádné zakázky.");
							return;
						}
					}

					await GenerujUkolyAPozadavky(obdobiOd, pocet, rezim, vybraneOids);
				}
				catch (Exception ex)
				{
					// Any failure during generation is shown to the user instead of propagating
					// out of the async void handler.
					SupervisorCore.ShowException(ex);
				}
				finally
				{
					SupervisorCore.HideWaitForm();
				}
			}
		}

		public static async Task GenerujUkolyAPozadavky(
			DateTime obdobiOd,
			int pocetObdobi,
			RezimGenerovani rezim,
			IEnumerable<int> vybraneZakazky)
		{
			for (int i = 0; i < pocetObdobi; i++)
			{
				// Each period runs from the start date to one day before the same day of the next
				// month, so a start of 15 January gives 15 Jan–14 Feb, then 15 Feb–14 Mar.
				var p1 = obdobiOd.AddMonths(i);
				var p2 = p1.AddMonths(1).AddDays(-1);
				await GenerujUkolyAPozadavkyProObdobi(p1, p2, rezim, vybraneZakazky);
			}
		}

		private static Task GenerujUkolyAPozadavkyProObdobi(
			DateTime obdobiOd,
			DateTime obdobiDo,
			RezimGenerovani rezim,
			IEnumerable<int> vybraneZakazky)
		{
			// Each period uses a fresh DatovyProstor, so a month that fails to save leaves earlier
			// months already saved.
			using (var prostor = new DatovyProstor())
			{
				var zakazky = NactiZakazky(prostor.Session, rezim, vybraneZakazky);
				foreach (ObchodniZakazka zakazka in zakazky)
				{
					var sablona = zakazka.SablonaPlanFakturace;
					var menaSablony = sablona.DejMenuProObdobi(obdobiOd, obdobiDo);
					var radkysablony = sablona.Radek
						.Where(r => r.JeVDanemObdobi(obdobiOd, obdobiDo))
						.ToList();

					var ukolyDleTypu = new Dictionary<TypUkolu, Ukol>();
					var objednavka = NajdiObjednavku(prostor.Session, zakazka, obdobiOd, obdobiDo);

					// An order already in Fakturace for this period means the contract is skipped
					// for the month.
					if (objednavka != null && objednavka.SystemovyStav == SystemoveStavyObjednavkyEnum.Fakturace)
					{
						continue;
					}

					if (objednavka == null)
					{
						// A new order is created only when an accounting year covers the period
						// end date; otherwise the contract is skipped.
						var ucetniRok = prostor.Query<UcetniRok>().FirstOrDefault(x =>
							x.DatumOd <= obdobiDo && obdobiDo <= x.DatumDo);
						if (ucetniRok == null)
						{
							continue;
						}

						objednavka = Doklad.Poridit<ObjednavkaDosla>(
							RadaDokladu.DejRadu(typeof(ObjednavkaDosla), ucetniRok, "L1",
								prostor.Session));
						objednavka.Zakazka = zakazka;
						if (menaSablony != null)
							objednavka.Mena = menaSablony;
						objednavka.Datum = obdobiDo;
						objednavka.DatumPorizeni = obdobiOd;
						objednavka.DatumOd = obdobiOd;
						objednavka.DatumDo = obdobiDo;
						objednavka.Popis = "Fakturace – " + zakazka.Nazev;
						objednavka.ProvozovnaKontaktniEmail = objednavka.Subjekt?.VychoziVazba?.FakturacniEmail?.Email ?? "";
						objednavka.Save();
					}

					foreach (SablonaPlanFakturaceRadek radekSablony in radkysablony)
					{
						Ukol ukol = null;
						// Template rows with zero quantity, or whose validity window lies outside
						// the period, produce nothing.
						if (radekSablony.Mnozstvi == 0)
						{
							continue;
						}
						if (radekSablony.PlatnostOd != null && radekSablony.PlatnostOd > obdobiDo)
						{
							continue;
						}
						if (radekSablony.PlatnostDo != null && radekSablony.PlatnostDo < obdobiOd)
						{
							continue;
						}

						// When the row has a task type, the task is resolved once per type and
						// cached, so later rows of the same type reuse it.
						if (radekSablony.TypUkolu != null &&
							!ukolyDleTypu.TryGetValue(radekSablony.TypUkolu, out ukol))
						{
							ukol = NajdiOtevrenyUkol(prostor.Session, zakazka, radekSablony.TypUkolu, obdobiOd, obdobiDo);
							if (ukol == null)
							{
								var existujiciSplneny = NajdiSplnenyUkol(prostor.Session, zakazka, radekSablony.TypUkolu, obdobiOd, obdobiDo);
								if (existujiciSplneny != null)
								{
									// A completed task that already has a request for this product
									// on this order causes the row to be skipped; otherwise the
									// completed task is reused.
									if (NajdiPozadavek(prostor.Session, objednavka, radekSablony.Produkt, existujiciSplneny) != null)
									{
										continue;
									}
									ukol = existujiciSplneny;
								}
							}
							bool novyUkol = ukol == null;
							if (novyUkol)
							{
								ukol = new Ukol(prostor.Session)
								{
									Zakazka = zakazka,
									TypUkolu     = radekSablony.TypUkolu,
									Splneno      = null,
									Prubeh       = 0,
									Stav         = Ukol.StavEnum.Nezahájen,
									Bezpecnost   = Aktivita.PravaKAktiviteEnum.Veřejná,
									DatumOd      = obdobiOd,
									DatumDo      = obdobiDo
								};
							}
							if (novyUkol)
							{
								// The solver comes from the work plan when one matches, otherwise
								// it is the signed-in user.
								ukol.Uzivatel = DejResitelePodlePlanuPrace(prostor.Session, zakazka, radekSablony.TypUkolu, obdobiOd, obdobiDo)
									?? Uzivatel.DejPrihlasenehoUzivatele(prostor.Session);
								ukol.Nazev = "Pravidelný úkol – " + radekSablony.TypUkolu?.Nazev;
								ukol.Telo = radekSablony.TypUkolu.Text;
								ukol.Resitele.Add(new ResitelUkolu(prostor.Session)
								{
									Resitel = ukol.Uzivatel
								});
							}
							ukol.Save();
							ukolyDleTypu[radekSablony.TypUkolu] = ukol;
						}

						// Without a task type the request is matched and created with a null Ukol.
						var pozadavek = NajdiPozadavek(prostor.Session, objednavka, radekSablony.Produkt, ukol);
						bool novyPozadavek = pozadavek == null;
						if (pozadavek == null)
						{
							pozadavek = new PozadavekNaProdukt(prostor.Session)
							{
								Doklad = objednavka,
								Zakazka = zakazka,
								Produkt = radekSablony.Produkt,
								Ukol = ukol
							};
						}
						// Quantity, price and dates are rewritten on every run, while the note is
						// set only when the request is new.
						pozadavek.Mnozstvi = (double)radekSablony.Mnozstvi;
						pozadavek.CenaVynos = radekSablony.Cena;
						pozadavek.Datum = obdobiOd;
						pozadavek.DatumDo = obdobiDo;
						if (novyPozadavek)
						{
							pozadavek.Poznamka = "";	// Pokud je POZADAVEK novy, preset hodnotu poznatky jako prazdný retezec
						}
						// With a task type that requires adding the quantity, nothing is reserved;
						// otherwise the whole quantity is, e.g. 3 for a row of 3.
						pozadavek.RezervaceMnozstvi = (radekSablony.TypUkolu?.PozadovatDodatMnozstvi == true) ? 0d : (double)radekSablony.Mnozstvi;
						// The dispatch quantity is copied only when there is no task type or the
						// type does not invoice quantity; otherwise it is left unchanged.
						if ((radekSablony.TypUkolu?.FakturovatMnozstvi == false) || (radekSablony.TypUkolu == null))
						{
							pozadavek.VyskladnitMnozstvi = pozadavek.Mnozstvi;
						}
						pozadavek.Save();
					}
				}

				// A failed save is rethrown as the exception recorded by the DatovyProstor.
				if (!prostor.Ulozit())
				{
					throw prostor.Exception;
				}
			}

			// All work runs synchronously before this already completed task is returned.
			return Task.CompletedTask;
		}

		// Returns the active user linked through the most recent valid work request for the task
		// type's work, or null; any error is logged as a warning and also yields null.
		private static Uzivatel DejResitelePodlePlanuPrace(
			Session session,
			Zakazka zakazka,
			TypUkolu typUkolu,
			DateTime obdobiOd,
			DateTime obdobiDo)
		{
			try
			{
				if (session == null || zakazka == null || typUkolu == null)
				{
					return null;
				}

				// Only the first work link by Oid is used when a task type has several.
				var vazba = session.Query<TypUkoluPrace>()
					.Where(x => x.TypUkolu == typUkolu)
					.OrderBy(x => x.Oid)
					.FirstOrDefault();
				if (vazba?.Prace == null)
				{
					return null;
				}

				// Validity for the period is checked in memory after loading; among valid requests
				// the latest Datum wins, with ties broken by the highest Oid.
				var pozadavek = session.Query<PozadavekNaPraci>()
					.Where(x => x.Zakazka == zakazka && x.Prace == vazba.Prace)
					.ToList()
					.Where(x => PlatnostPozadavkuNaPraci.JePlatnyProObdobi(x.Aktivni, x.Datum, x.DatumDo, obdobiOd, obdobiDo))
					.OrderByDescending(x => x.Datum)
					.ThenByDescending(x => x.Oid)
					.FirstOrDefault();

				var uzivatel = pozadavek?.Subjekt?.Uzivatel;
				return uzivatel?.Aktivni == true ? uzivatel : null;
			}
			catch (Exception ex)
			{
				SupervisorCore.LogException(ex, LogSeverityEnum.Warning);
				return null;
			}
		}

		// An open task must match contract, type and exactly the same period bounds.
		private static Ukol NajdiOtevrenyUkol(Session session, Zakazka zakazka, TypUkolu typUkolu, DateTime obdobiOd, DateTime obdobiDo)
		{
			return session.Query<Ukol>()
				.FirstOrDefault(u =>
					u.Zakazka == zakazka &&
					u.TypUkolu == typUkolu &&
					u.Splneno == null           &&
					u.DatumOd == obdobiOd       &&
					u.DatumDo == obdobiDo);
		}

		private static Ukol NajdiSplnenyUkol(Session session, Zakazka zakazka, TypUkolu typUkolu, DateTime obdobiOd, DateTime obdobiDo)
		{
			return session.Query<Ukol>()
				.FirstOrDefault(u =>
					u.Zakazka == zakazka &&
					u.TypUkolu == typUkolu &&
					u.Splneno != null &&
					u.DatumOd == obdobiOd &&
					u.DatumDo == obdobiDo);
		}

		/// <summary>
		/// Contracts with an invoicing plan template; PouzeVybrane keeps only the chosen ones.
		/// </summary>
		private static List<ObchodniZakazka> NactiZakazky(Session s, RezimGenerovani rezim, IEnumerable<int> vybraneZakazky)
		{
			// Contracts without an invoicing plan template are never included.
			var zakazky = s.Query<ObchodniZakazka>().Where(z => z.SablonaPlanFakturace != null);
			if (rezim == RezimGenerovani.PouzeVybrane)
			{
				// A null selection counts as empty, so PouzeVybrane then yields no contracts.
				var klice = (vybraneZakazky ?? Enumerable.Empty<int>()).ToArray();
				zakazky = zakazky.Where(z => klice.Contains(z.Oid));
			}
			return zakazky.ToList();
		}

		// Only orders in the L1 series with exactly these period bounds match, the same series new
		// orders are created in.
		private static ObjednavkaDosla NajdiObjednavku(Session s, Zakazka zakazka, DateTime obdobiOd, DateTime obdobiDo) =>
			s.Query<ObjednavkaDosla>()
				.FirstOrDefault(o =>
					o.Zakazka == zakazka &&
					o.Rada != null && o.Rada.Rada == "L1" &&
					o.DatumOd == obdobiOd         &&
					o.DatumDo == obdobiDo);

		// A request is identified by order, product and task together, so the same product under
		// different tasks gives separate requests.
		private static PozadavekNaProdukt NajdiPozadavek(
			Session s, ObjednavkaDosla doklad, Produkt produkt, Ukol ukol) =>
			s.Query<PozadavekNaProdukt>()
				.FirstOrDefault(p =>
					p.Doklad  == doklad &&
					p.Produkt == produkt &&
					p.Ukol    == ukol);
	}
}
