/*
 * Builds the rows for an asset report as of a chosen end date, in one of three variants picked by
 * ZvolenaVarianta. Each variant reads RadekZmenaMajetku rows from DejQuery and filters them up to
 * that date. It then groups them per Majetek card into amounts and latest dates. In memory, it
 * joins each card with its placement rows through a lookup, picking the Stredisko, Cinnost,
 * Umisteni and Osoba valid at the end of the history. The anonymous result rows go through
 * AddWherePart with Podminky.CriteriaHaving before the report gets them.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.Core;
using Torravio.Model;
using DevExpress.Xpo;
using DevExpress.XtraReports.Serialization;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Core;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace;
using SkiaSharp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy;

public partial class FormSestavaSoupisMajetku : FormSestavaTyp2<RadekZmenaMajetku>
{
	/// <summary>
	/// Returns a list of anonymous objects whose shape depends on the variant, so the three
	/// variants expose different columns. An unmatched variant string returns null.
	/// </summary>
	public override IList DejData()
	{
		IList list = null;
		// Date strips the time, so datumDo is midnight of the chosen day. The cast requires the
		// control to hold a DateTime.
		DateTime datumDo = ((DateTime)this.datetimeEditControlDo.Data).Date;
		string zvolenaVarianta = this.ZvolenaVarianta;
		IQueryable<RadekZmenaMajetku> query;
		switch (zvolenaVarianta)
		{
			// This is the only variant that honours comboDruhMajetku and includes both JeDrobny
			// and non-JeDrobny cards.
			case "Evidenční stav":
				{
					// Keeps accounting and placement rows whose change date falls on or before the
					// chosen day, inclusive, because both sides are compared as dates.
					query = from z in this.DejQuery()
							where (z.DruhZmeny.JeUcetniZmena || z.DruhZmeny.JeZmenaUmisteni) && z.DatumZmeny.Value.Date <= datumDo
							select z;
					string druhMajetku = this.comboDruhMajetku.Data.ToString();
					// Only the two listed strings narrow the query. Any other value keeps both
					// kinds of card.
					switch (druhMajetku)
					{
						case "Jen dlouhodobý":
							query = from x in query
									where !x.Majetek.JeDrobny
									select x;
							break;
						case "Jen drobný":
							query = from x in query
									where x.Majetek.JeDrobny
									select x;
							break;
					}
					// Groups per card Oid. Card properties are the same on every row of a group,
					// so Max simply returns them. Amounts are sums of Castka filtered by
					// DruhZmenyUcetni: codes 1 and 2 go to VstupniCena, 3 to Odpisy and 7 to
					// CenaVyrazeni. For example, rows of 1000 (code 1), 200 (code 2) and 300 (code
					// 3) give VstupniCena 1200 and Odpisy 300. Each date field is the Max over the
					// row's date or null, so it holds the latest matching date, or null when no
					// row matches. ToList runs the grouping once and keeps the result in memory.
					var query2 = (from z in query
								  group z by new
								  {
									  kartaOid = z.Majetek.Oid
								  } into g
								  select new
								  {
									  InventarniCislo = g.Max((RadekZmenaMajetku x) => x.Majetek.Cislo),
									  MajetekOid = g.Key.kartaOid,
									  Nazev = g.Max((RadekZmenaMajetku x) => x.Majetek.Nazev),
									  StrojKod = g.Max((RadekZmenaMajetku x) => (x.Majetek.Stroj != null) ? x.Majetek.Stroj.Kod : ""),
									  Investicni = g.Max((RadekZmenaMajetku x) => x.Majetek.JeDrobny ? 0 : 1),
									  JeInvesticni = g.Max((RadekZmenaMajetku x) => x.Majetek.JeDrobny ? "" : "A"),
									  Ucet = g.Max((RadekZmenaMajetku x) => (x.Majetek.Ucet != null) ? x.Majetek.Ucet.Kod : ""),
									  UcetNazev = g.Max((RadekZmenaMajetku x) => (x.Majetek.Ucet != null) ? x.Majetek.Ucet.Nazev : ""),
									  VstupniCena = g.Sum((RadekZmenaMajetku x) => ((int)x.DruhZmeny.DruhZmenyUcetni == 1 || (int)x.DruhZmeny.DruhZmenyUcetni == 2) ? x.Castka : 0.0m),
									  Mnozstvi = g.Max((RadekZmenaMajetku x) => x.Majetek.Mnozstvi),
									  MnozstviOld = g.Sum((RadekZmenaMajetku x) => ((int)x.DruhZmeny.DruhZmenyUcetni == 1 || (int)x.DruhZmeny.DruhZmenyUcetni == 2) ? x.Mnozstvi : 0.0m),
									  Odpisy = g.Sum((RadekZmenaMajetku x) => ((int)x.DruhZmeny.DruhZmenyUcetni == 3) ? x.Castka : 0.0m),
									  CenaVyrazeni = g.Sum((RadekZmenaMajetku x) => ((int)x.DruhZmeny.DruhZmenyUcetni == 7) ? x.Castka : 0.0m),
									  DatumZarazeni = (DateTime?)g.Max((RadekZmenaMajetku x) => x.DruhZmeny.JeZarazeni ? x.DatumZmeny : ((DateTime?)null)),
									  DatumVyrazeni = (DateTime?)g.Max((RadekZmenaMajetku x) => x.DruhZmeny.JeVyrazeni ? x.DatumZmeny : ((DateTime?)null)),
									  DatumZmenyStrediska = (DateTime?)g.Max((RadekZmenaMajetku x) => (x.DruhZmeny.JeZmenaUmisteni && x.Stredisko != null) ? x.DatumZmeny : ((DateTime?)null)),
									  DatumZmenyCinnosti = (DateTime?)g.Max((RadekZmenaMajetku x) => (x.DruhZmeny.JeZmenaUmisteni && x.Cinnost != null) ? x.DatumZmeny : ((DateTime?)null)),
									  DatumZmenyOsoby = (DateTime?)g.Max((RadekZmenaMajetku x) => (x.DruhZmeny.JeZmenaUmisteni && x.Osoba != null) ? x.DatumZmeny : ((DateTime?)null)),
									  DatumZmenyUmisteni = (DateTime?)g.Max((RadekZmenaMajetku x) => (x.DruhZmeny.JeZmenaUmisteni && x.Umisteni != null) ? x.DatumZmeny : ((DateTime?)null))
								  }).ToList();
					// Takes placement rows from the already narrowed query, so the combo filter
					// also limits the placement history.
					IQueryable<RadekZmenaMajetku> iq = from z in query
													   where z.DruhZmeny.JeZmenaUmisteni && z.DatumZmeny.Value.Date <= datumDo
													   select z;
					// Missing references become 0 and "", so the later oid != 0 tests skip rows
					// that did not set that particular part.
					var query3 = from z in iq
								 select new
								 {
									 MajetekOid = z.Majetek.Oid,
									 datumZmeny = z.DatumZmeny,
									 strediskoOid = (z.Stredisko != null) ? z.Stredisko.Oid : 0,
									 strediskoKod = (z.Stredisko != null) ? z.Stredisko.Kod : "",
									 strediskoNazev = (z.Stredisko != null) ? z.Stredisko.Nazev : "",
									 osobaNazev = ((z.Osoba != null) ? z.Osoba.ThisString : ""),
									 osobaOid = ((z.Osoba != null) ? z.Osoba.Oid : 0),
									 mistoOid = (z.Umisteni != null) ? z.Umisteni.Oid : 0,
									 mistoKod = ((z.Umisteni != null) ? z.Umisteni.Kod : ""),
									 mistoNazev = ((z.Umisteni != null) ? z.Umisteni.Nazev : ""),
									 cinnostNazev = ((z.Cinnost != null) ? z.Cinnost.ThisString : ""),
									 cinnostOid = ((z.Cinnost != null) ? z.Cinnost.Oid : 0)
								 };
					// ToLookup materializes the placement rows once, keyed by card. Indexing a
					// missing key yields an empty sequence, so FirstOrDefault then gives null
					// instead of throwing.
					var query4 = query3.ToLookup(x => x.MajetekOid);
					// Keeps cards that have an inclusion date and no retirement date by datumDo.
					// For each part, the latest placement row that set it is chosen, bounded by
					// the latest date that part was set. If that bound is null, the lifted
					// comparison is false and the part stays null. AsQueryable lets AddWherePart
					// take the in-memory list.
					list = (from q in query2
							where q.DatumZarazeni.HasValue && !q.DatumVyrazeni.HasValue
							select new
							{
								// VstupniCenaTrvala subtracts write-offs and retirement amounts,
								// for example 1200 - 300 - 0 = 900.
								q.InventarniCislo,
								q.Nazev,
								q.Ucet,
								q.UcetNazev,
								q.StrojKod,
								q.Investicni,
								q.JeInvesticni,
								q.VstupniCena,
								VstupniCenaTrvala = q.VstupniCena - q.Odpisy - q.CenaVyrazeni,
								q.Odpisy,
								q.CenaVyrazeni,
								q.DatumZarazeni,
								q.DatumVyrazeni,
								Stredisko = query4[q.MajetekOid].Where(p => p.datumZmeny <= q.DatumZmenyStrediska && p.strediskoOid != 0).OrderByDescending(p => p.datumZmeny).Select(p => new
								{
									StrediskoOid = p.strediskoOid,
									StrediskoNazev = p.strediskoNazev,
									StrediskoKod = p.strediskoKod
								}).FirstOrDefault(),
								Cinnost = query4[q.MajetekOid].Where(p => p.datumZmeny <= q.DatumZmenyCinnosti && p.cinnostOid != 0).OrderByDescending(p => p.datumZmeny).Select(p => new
								{
									CinnostOid = p.cinnostOid,
									CinnostNazev = p.cinnostNazev
								}).FirstOrDefault(),
								Umisteni = query4[q.MajetekOid].Where(p => p.datumZmeny <= q.DatumZmenyUmisteni && p.mistoOid != 0).OrderByDescending(p => p.datumZmeny).Select(p => new
								{
									MistoOid = p.mistoOid,
									MistoNazev = p.mistoNazev,
									MistoKod = p.mistoKod
								}).FirstOrDefault(),
								Osoba = query4[q.MajetekOid].Where(p => p.datumZmeny <= q.DatumZmenyOsoby && p.osobaOid != 0).OrderByDescending(p => p.datumZmeny).Select(p => new
								{
									OsobaOid = p.osobaOid,
									OsobaNazev = p.osobaNazev
								}).FirstOrDefault()
							}).AsQueryable().AddWherePart(Podminky.CriteriaHaving).ToList();
					break;
				}
			// Only non-JeDrobny cards are included, and only rows with a Doklad. The cut-off is
			// the Doklad date, not DatumZmeny. The combo box is ignored here.
			case "Účetní zůstatky":
				{
					IQueryable<RadekZmenaMajetku> iq = from z in this.DejQuery()
													   where (z.DruhZmeny.JeUcetniZmena || z.DruhZmeny.JeZmenaUmisteni) && !z.Majetek.JeDrobny && z.Doklad != null && z.Doklad.Datum.Date <= datumDo
													   select z;
					// query is reassigned so the grouping below reads the same rows as iq.
					query = iq;
					// Uses the same per-card aggregation as the first variant and adds
					// OdpisovaSkupina, Klasifikace and SKP, but drops the quantities and
					// JeInvesticni.
					var iq2 = (from z in query
							   group z by new
							   {
								   kartaOid = z.Majetek.Oid
							   } into g
							   select new
							   {
								   InventarniCislo = g.Max((RadekZmenaMajetku x) => x.Majetek.Cislo),
								   MajetekOid = g.Key.kartaOid,
								   Nazev = g.Max((RadekZmenaMajetku x) => x.Majetek.Nazev),
								   UcetNazev = g.Max((RadekZmenaMajetku x) => (x.Majetek.Ucet != null) ? x.Majetek.Ucet.Nazev : ""),
								   Ucet = g.Max((RadekZmenaMajetku x) => (x.Majetek.Ucet != null) ? x.Majetek.Ucet.Kod : ""),
								   OdpisovaSkupina = g.Max((RadekZmenaMajetku x) => (x.Majetek.OdpisovaSkupina != null) ? x.Majetek.OdpisovaSkupina.Kod : ""),
								   OdpisovaSkupinaNazev = g.Max((RadekZmenaMajetku x) => (x.Majetek.OdpisovaSkupina != null) ? x.Majetek.OdpisovaSkupina.Nazev : ""),
								   Klasifikace = g.Max((RadekZmenaMajetku x) => (x.Majetek.Klasifikace != null) ? x.Majetek.Klasifikace.Kod : ""),
								   KodSKP = g.Max((RadekZmenaMajetku x) => x.Majetek.SKP),
								   VstupniCena = g.Sum((RadekZmenaMajetku x) => ((int)x.DruhZmeny.DruhZmenyUcetni == 1 || (int)x.DruhZmeny.DruhZmenyUcetni == 2) ? x.Castka : 0.0m),
								   Odpisy = g.Sum((RadekZmenaMajetku x) => ((int)x.DruhZmeny.DruhZmenyUcetni == 3) ? x.Castka : 0.0m),
								   CenaVyrazeni = g.Sum((RadekZmenaMajetku x) => ((int)x.DruhZmeny.DruhZmenyUcetni == 7) ? x.Castka : 0.0m),
								   DatumZarazeni = (DateTime?)g.Max((RadekZmenaMajetku x) => x.DruhZmeny.JeZarazeni ? x.DatumZmeny : ((DateTime?)null)),
								   DatumVyrazeni = (DateTime?)g.Max((RadekZmenaMajetku x) => x.DruhZmeny.JeVyrazeni ? x.DatumZmeny : ((DateTime?)null)),
								   DatumZmenyStrediska = (DateTime?)g.Max((RadekZmenaMajetku x) => (x.DruhZmeny.JeZmenaUmisteni && x.Stredisko != null) ? x.DatumZmeny : ((DateTime?)null)),
								   DatumZmenyCinnosti = (DateTime?)g.Max((RadekZmenaMajetku x) => (x.DruhZmeny.JeZmenaUmisteni && x.Cinnost != null) ? x.DatumZmeny : ((DateTime?)null)),
								   DatumZmenyOsoby = (DateTime?)g.Max((RadekZmenaMajetku x) => (x.DruhZmeny.JeZmenaUmisteni && x.Osoba != null) ? x.DatumZmeny : ((DateTime?)null)),
								   DatumZmenyUmisteni = (DateTime?)g.Max((RadekZmenaMajetku x) => (x.DruhZmeny.JeZmenaUmisteni && x.Umisteni != null) ? x.DatumZmeny : ((DateTime?)null))
							   }).ToList();
					// Placement rows are read again from DejQuery, cut off by DatumZmeny and
					// without the Doklad condition. The placement history can therefore include
					// rows that the aggregation above left out.
					IQueryable<RadekZmenaMajetku> iq3 = from z in this.DejQuery()
														where z.DruhZmeny.JeZmenaUmisteni && !z.Majetek.JeDrobny && z.DatumZmeny.Value.Date <= datumDo
														select z;
					var iq4 = from z in iq3
							  select new
							  {
								  MajetekOid = z.Majetek.Oid,
								  datumZmeny = z.DatumZmeny,
								  strediskoOid = (z.Stredisko != null) ? z.Stredisko.Oid : 0,
								  strediskoKod = (z.Stredisko != null) ? z.Stredisko.Kod : "",
								  strediskoNazev = (z.Stredisko != null) ? z.Stredisko.Nazev : "",
								  osobaNazev = ((z.Osoba != null) ? z.Osoba.ThisString : ""),
								  osobaOid = ((z.Osoba != null) ? z.Osoba.Oid : 0),
								  mistoOid = (z.Umisteni != null) ? z.Umisteni.Oid : 0,
								  mistoKod = ((z.Umisteni != null) ? z.Umisteni.Kod : ""),
								  mistoNazev = ((z.Umisteni != null) ? z.Umisteni.Nazev : ""),
								  cinnostNazev = ((z.Cinnost != null) ? z.Cinnost.ThisString : ""),
								  cinnostOid = ((z.Cinnost != null) ? z.Cinnost.Oid : 0)
							  };
					// This variant names its lookup query2, and the select below indexes it by
					// MajetekOid.
					var query2 = iq4.ToLookup(x => x.MajetekOid);
					// Retired cards stay in the list while their balance, rounded to 2 decimals,
					// is nonzero. For example, 1000 - 600 - 400 = 0 drops a retired card, while
					// 1000 - 600 - 300 = 100 keeps it. Cards never included are always dropped.
					list = (from q in iq2
							where q.DatumZarazeni.HasValue && (!q.DatumVyrazeni.HasValue || (AXMath.Round(q.VstupniCena - q.Odpisy - q.CenaVyrazeni, 2) != 0m))
							select new
							{
								// ZustatekCenyZaloniObvykle uses the same subtraction as the
								// filter above, but without the rounding.
								InventarniCislo = q.InventarniCislo,
								Nazev = q.Nazev,
								Ucet = q.Ucet,
								UcetNazev = q.UcetNazev,
								OdpisovaSkupina = q.OdpisovaSkupina,
								OdpisovaSkupinaNazev = q.OdpisovaSkupinaNazev,
								Klasifikace = q.Klasifikace,
								KodSKP = q.KodSKP,
								VstupniCena = q.VstupniCena,
								Odpisy = q.Odpisy,
								ZustatekCenyZaloniObvykle = (q.VstupniCena - q.Odpisy - q.CenaVyrazeni),
								CenaVyrazeni = q.CenaVyrazeni,
								DatumZarazeni = q.DatumZarazeni,
								DatumVyrazeni = q.DatumVyrazeni,
								Stredisko = query2[q.MajetekOid].Where(p => p.datumZmeny <= q.DatumZmenyStrediska && p.strediskoOid != 0).OrderByDescending(p => p.datumZmeny).Select(p => new
								{
									StrediskoOid = p.strediskoOid,
									StrediskoNazev = p.strediskoNazev,
									StrediskoKod = p.strediskoKod
								}).FirstOrDefault(),
								Cinnost = query2[q.MajetekOid].Where(p => p.datumZmeny <= q.DatumZmenyCinnosti && p.cinnostOid != 0).OrderByDescending(p => p.datumZmeny).Select(p => new
								{
									CinnostOid = p.cinnostOid,
									CinnostNazev = p.cinnostNazev
								}).FirstOrDefault(),
								Umisteni = query2[q.MajetekOid].Where(p => p.datumZmeny <= q.DatumZmenyUmisteni && p.mistoOid != 0).OrderByDescending(p => p.datumZmeny).Select(p => new
								{
									MistoOid = p.mistoOid,
									MistoNazev = p.mistoNazev,
									MistoKod = p.mistoKod
								}).FirstOrDefault(),
								Osoba = query2[q.MajetekOid].Where(p => p.datumZmeny <= q.DatumZmenyOsoby && p.osobaOid != 0).OrderByDescending(p => p.datumZmeny).Select(p => new
								{
									OsobaOid = p.osobaOid,
									OsobaNazev = p.osobaNazev
								}).FirstOrDefault()
							}).AsQueryable().AddWherePart(Podminky.CriteriaHaving).ToList();
					break;
				}
			// The tax variant filters on JeDanovaZmena and DruhZmenyDanovy. It compares
			// DatumZmeny, including its time, against datumDo, which is midnight of the chosen
			// day.
			case "Daňové zůstatky":
				{
					IQueryable<RadekZmenaMajetku> iq5 = from z in this.DejQuery()
														where (z.DruhZmeny.JeDanovaZmena || z.DruhZmeny.JeZmenaUmisteni) && !z.Majetek.JeDrobny && z.DatumZmeny <= datumDo
														select z;
					query = iq5;
					var iq6 = (from z in iq5
							   group z by new
							   {
								   kartaOid = z.Majetek.Oid
							   } into g
							   select new
							   {
								   // Uses the same codes as the accounting variant, applied to
								   // DruhZmenyDanovy. LetOdpisy adds up the LetOdpisovani values
								   // of the code 3 rows, cast to int. Two such rows with values 1
								   // and 2 give 3.
								   InventarniCislo = g.Max((RadekZmenaMajetku x) => x.Majetek.Cislo),
								   MajetekOid = g.Key.kartaOid,
								   Nazev = g.Max((RadekZmenaMajetku x) => x.Majetek.Nazev),
								   UcetNazev = g.Max((RadekZmenaMajetku x) => (x.Majetek.Ucet != null) ? x.Majetek.Ucet.Nazev : ""),
								   Ucet = g.Max((RadekZmenaMajetku x) => (x.Majetek.Ucet != null) ? x.Majetek.Ucet.Kod : ""),
								   OdpisovaSkupina = g.Max((RadekZmenaMajetku x) => (x.Majetek.OdpisovaSkupina != null) ? x.Majetek.OdpisovaSkupina.Kod : ""),
								   OdpisovaSkupinaNazev = g.Max((RadekZmenaMajetku x) => (x.Majetek.OdpisovaSkupina != null) ? x.Majetek.OdpisovaSkupina.Nazev : ""),
								   Klasifikace = g.Max((RadekZmenaMajetku x) => (x.Majetek.Klasifikace != null) ? x.Majetek.Klasifikace.Kod : ""),
								   KodSKP = g.Max((RadekZmenaMajetku x) => x.Majetek.SKP),
								   VstupniCena = g.Sum((RadekZmenaMajetku x) => ((int)x.DruhZmeny.DruhZmenyDanovy == 1 || (int)x.DruhZmeny.DruhZmenyDanovy == 2) ? x.Castka : 0.0m),
								   Odpisy = g.Sum((RadekZmenaMajetku x) => ((int)x.DruhZmeny.DruhZmenyDanovy == 3) ? x.Castka : 0.0m),
								   LetOdpisy = g.Sum((RadekZmenaMajetku x) => ((int)x.DruhZmeny.DruhZmenyDanovy == 3) ? ((int)x.LetOdpisovani) : 0m),
								   CenaVyrazeni = g.Sum((RadekZmenaMajetku x) => ((int)x.DruhZmeny.DruhZmenyDanovy == 7) ? x.Castka : 0.0m),
								   DatumZarazeni = (DateTime?)g.Max((RadekZmenaMajetku x) => x.DruhZmeny.JeZarazeni ? x.DatumZmeny : ((DateTime?)null)),
								   DatumVyrazeni = (DateTime?)g.Max((RadekZmenaMajetku x) => x.DruhZmeny.JeVyrazeni ? x.DatumZmeny : ((DateTime?)null)),
								   DatumZmenyStrediska = (DateTime?)g.Max((RadekZmenaMajetku x) => (x.DruhZmeny.JeZmenaUmisteni && x.Stredisko != null) ? x.DatumZmeny : ((DateTime?)null)),
								   DatumZmenyCinnosti = (DateTime?)g.Max((RadekZmenaMajetku x) => (x.DruhZmeny.JeZmenaUmisteni && x.Cinnost != null) ? x.DatumZmeny : ((DateTime?)null)),
								   DatumZmenyOsoby = (DateTime?)g.Max((RadekZmenaMajetku x) => (x.DruhZmeny.JeZmenaUmisteni && x.Osoba != null) ? x.DatumZmeny : ((DateTime?)null)),
								   DatumZmenyUmisteni = (DateTime?)g.Max((RadekZmenaMajetku x) => (x.DruhZmeny.JeZmenaUmisteni && x.Umisteni != null) ? x.DatumZmeny : ((DateTime?)null))
							   }).ToList();
					// Placement rows use the same date comparison and non-JeDrobny condition as
					// iq5, but skip the JeDanovaZmena check.
					IQueryable<RadekZmenaMajetku> iq7 = from z in this.DejQuery()
														where z.DruhZmeny.JeZmenaUmisteni && !z.Majetek.JeDrobny && z.DatumZmeny <= datumDo
														select z;
					var iq8 = from z in iq7
							  select new
							  {
								  MajetekOid = z.Majetek.Oid,
								  datumZmeny = z.DatumZmeny,
								  strediskoOid = (z.Stredisko != null) ? z.Stredisko.Oid : 0,
								  strediskoKod = (z.Stredisko != null) ? z.Stredisko.Kod : "",
								  strediskoNazev = (z.Stredisko != null) ? z.Stredisko.Nazev : "",
								  osobaNazev = ((z.Osoba != null) ? z.Osoba.ThisString : ""),
								  osobaOid = ((z.Osoba != null) ? z.Osoba.Oid : 0),
								  mistoOid = (z.Umisteni != null) ? z.Umisteni.Oid : 0,
								  mistoKod = ((z.Umisteni != null) ? z.Umisteni.Kod : ""),
								  mistoNazev = ((z.Umisteni != null) ? z.Umisteni.Nazev : ""),
								  cinnostNazev = ((z.Cinnost != null) ? z.Cinnost.ThisString : ""),
								  cinnostOid = ((z.Cinnost != null) ? z.Cinnost.Oid : 0)
							  };
					var query2 = iq8.ToLookup(x => x.MajetekOid);
					// Only cards included and not yet retired remain, as in the first variant. The
					// balance here is VstupniCena - Odpisy, and CenaVyrazeni is reported but not
					// subtracted. DatumVyrazeni is not exposed, because every kept card has it
					// null.
					list = (from q in iq6
							where q.DatumZarazeni.HasValue && !q.DatumVyrazeni.HasValue
							select new
							{
								InventarniCislo = q.InventarniCislo,
								Nazev = q.Nazev,
								Ucet = q.Ucet,
								UcetNazev = q.UcetNazev,
								OdpisovaSkupina = q.OdpisovaSkupina,
								OdpisovaSkupinaNazev = q.OdpisovaSkupinaNazev,
								Klasifikace = q.Klasifikace,
								KodSKP = q.KodSKP,
								VstupniCena = q.VstupniCena,
								Odpisy = q.Odpisy,
								LetOdpisy = q.LetOdpisy,
								ZustatekCenyZaloniObvykle = (q.VstupniCena - q.Odpisy),
								CenaVyrazeni = q.CenaVyrazeni,
								DatumZarazeni = q.DatumZarazeni,
								Stredisko = query2[q.MajetekOid].Where(p => p.datumZmeny <= q.DatumZmenyStrediska && p.strediskoOid != 0).OrderByDescending(p => p.datumZmeny).Select(p => new
								{
									StrediskoOid = p.strediskoOid,
									StrediskoNazev = p.strediskoNazev,
									StrediskoKod = p.strediskoKod
								}).FirstOrDefault(),
								Cinnost = query2[q.MajetekOid].Where(p => p.datumZmeny <= q.DatumZmenyCinnosti && p.cinnostOid != 0).OrderByDescending(p => p.datumZmeny).Select(p => new
								{
									CinnostOid = p.cinnostOid,
									CinnostNazev = p.cinnostNazev
								}).FirstOrDefault(),
								Umisteni = query2[q.MajetekOid].Where(p => p.datumZmeny <= q.DatumZmenyUmisteni && p.mistoOid != 0).OrderByDescending(p => p.datumZmeny).Select(p => new
								{
									MistoOid = p.mistoOid,
									MistoNazev = p.mistoNazev,
									MistoKod = p.mistoKod
								}).FirstOrDefault(),
								Osoba = query2[q.MajetekOid].Where(p => p.datumZmeny <= q.DatumZmenyOsoby && p.osobaOid != 0).OrderByDescending(p => p.datumZmeny).Select(p => new
								{
									OsobaOid = p.osobaOid,
									OsobaNazev = p.osobaNazev
								}).FirstOrDefault()
							}).AsQueryable().AddWherePart(Podminky.CriteriaHaving).ToList();
					break;
				}
			// For an unknown variant, list stays null and DejData returns null.
			default:
				break;
		}
		return list;
	}
}
