/*
 * Refreshes a reporting data store kept in DevExpress XPO from tables read over OLE DB, from
 * either a Visual FoxPro database container or SQL Server. Each import method first loads the
 * existing XPO objects of a code list into a dictionary keyed by code. It then reads the matching
 * source table, creates the codes that are missing, and keeps one record with an empty code as the
 * fallback for unmatched rows. After that it deletes the period's fact rows (account turnovers or
 * stock movements) and inserts freshly aggregated ones. The static fill methods create code lists
 * the importers depend on: districts, regions and post offices (including the post with an empty
 * Psc), the account classes and groups, and the calendar tables. Before importing anything, the
 * importers throw if the empty-Psc post or the date entry with no date is absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Xml.Linq;
using System.Globalization;
using System.Runtime.CompilerServices;
using Alvilia.Aplikace.Properties;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// Holds no fields, so every method builds its own lookups and connections. Calls only depend
	/// on each other through data: the importers need the code lists that the static fill methods
	/// create.
	/// </summary>
	public class BLDatovySKlad
	{
		/// <summary>
		/// Walks every Firma in a fresh DatovyProstor and runs two recalculations on each, ZDS
		/// first and then the plain one. All changed companies are then stored with one save.
		/// </summary>
		public void AktualizujNapocetProdejuAdresare()
		{
			using (var uow = new DatovyProstor())
			{
				// Set before any company is touched, so the flag is already in force for every
				// change this unit of work records.
				uow.PotlacitZaznamPosledniZmeny = true;
				using (var collfirma = new XPCollection<Firma>(uow))
				{
					foreach (var firma in collfirma)
					{
						firma.AktualizujNapocetProdejuZDS();
						firma.AktualizujNapocetProdej();
					}
					// Save(true) reports failure through its return value rather than by throwing.
					// The stored exception is then shown to the user, and the method returns
					// normally.
					if (!uow.Save(true))
						SupervisorCore.ShowException(uow.Exception);
				}
			}
		}

		/// <summary>
		/// Rebuilds account turnovers (DS_ObratUctu) for one calendar year. First it makes sure the
		/// accounting years, periods and period codes exist. It then syncs countries, companies,
		/// branches, accounts, centres and activities from the source. Finally it deletes the
		/// year's turnovers and inserts one turnover per grouped source row. Every object is
		/// created in the session taken from SupervisorCore.
		/// </summary>
		public void AktualizujObratyUctuPolePodleWinklasikAktualniData(int zaRok, string cestaAlviliaDbc, TypDatabaseProImportEnum typDatabase)
		{
			// Wraps the shared SupervisorCore session. Every lookup collection and new object
			// below uses this `session`, not a private unit of work.
			DatovyProstor uow = new DatovyProstor(SupervisorCore.GetSession());
			var session = uow.Session;

			// These scratch variables are reused as lookup keys and out targets across all the
			// loops. Their values do not carry over from one section to the next.
			string lastfirma, lastpoz, lastuoz, lastucet;
			DS_Firma firma;
			DS_Zeme zeme;
			string s;
			DS_PobockaFirmy pobocka;
			DS_Ucet ucet;
			DS_Stredisko stredisko;
			DS_Cinnost cinnost;
			DS_UcetniRok uckrok;
			DS_UcetniMesic ucmesic;
			DS_UcetniDatum ucdatum;
			DS_Posta posta;
			// These stay null in this method. They are read only by the MSSQL connection string in
			// the else branch.
			string wk_server = null;
			string wk_db = null;
			string wk_uid = null;
			string wk_pwd = null;

			string connstr;
			System.Data.OleDb.OleDbConnection conn = new System.Data.OleDb.OleDbConnection();
			if (typDatabase == TypDatabaseProImportEnum.VFP)
			{
				// For VFP the given path is trimmed and passed as the provider's data source. The
				// connection is opened once and shared by every adapter below.
				connstr = String.Format("Provider=VFPOLEDB.1;Data Source={0}", cestaAlviliaDbc.Trim());
				conn.ConnectionString = connstr;
				conn.Open();
			}
			else
			{

				connstr = String.Format("Provider=SQLOLEDB;Data Source={0};Initial Catalog={1};User ID={2};Password={3}", new object[] { wk_server.Trim(), wk_db.Trim(), wk_uid.Trim(), wk_pwd.Trim() });
				System.Data.OleDb.OleDbConnectionStringBuilder cs = new System.Data.OleDb.OleDbConnectionStringBuilder(connstr);

				conn.ConnectionString = connstr;
				conn.Open();

			}

			// Inclusive bounds of the whole year for the U0M2 BETWEEN filter. For example, zaRok
			// 2018 gives 1 Jan 2018 to 31 Dec 2018.
			DateTime dtOd = new DateTime(zaRok, 1, 1);
			DateTime dtDo = new DateTime(zaRok, 12, 31);


			// Code-list lookup pattern used throughout: existing objects are indexed by code, and
			// the ContainsKey check keeps the first object when two share a code instead of
			// throwing from Dictionary.Add.
			var uckroky = new Dictionary<string, DS_UcetniRok>();
			foreach (DS_UcetniRok r in new XPCollection<DS_UcetniRok>(session, true))
			{
				if (!uckroky.ContainsKey(r.Oznaceni))
				{
					uckroky.Add(r.Oznaceni, r);
				}
			}
			var ucmesice = new Dictionary<int, DS_UcetniMesic>();
			foreach (DS_UcetniMesic m in new XPCollection<DS_UcetniMesic>(session, true))
			{
				if (!ucmesice.ContainsKey(m.Cislo))
				{
					ucmesice.Add(m.Cislo, m);
				}
			}
			var ucdatumy = new Dictionary<string, DS_UcetniDatum>();
			foreach (DS_UcetniDatum d in new XPCollection<DS_UcetniDatum>(session, true))
			{
				if (!ucdatumy.ContainsKey(d.Kod))
				{
					ucdatumy.Add(d.Kod, d);
				}
			}
			// Makes sure accounting years 2000 through 2020 exist; the loop stops before 2021. A
			// year is keyed by its last two digits, so 2007 becomes "07". DatumOd and DatumDo are
			// set only when the year is newly created.
			for (int _orok = 2000; _orok < 2021; _orok++)
			{
				lastuoz = _orok.ToString().Substring(2);
				if (!uckroky.TryGetValue(lastuoz, out uckrok))
				{
					uckrok = new DS_UcetniRok(session);
					uckrok.Oznaceni = lastuoz;
					uckrok.DatumOd = new DateTime(_orok, 1, 1);
					uckrok.DatumDo = new DateTime(_orok, 12, 31);
					uckroky.Add(lastuoz, uckrok);
					uckrok.Save();
				}
				// Fourteen periods per year: 0 opens the accounts, 1–12 are months, and 13 closes.
				// Period 13 is stored as month number 99 but keeps 13 in the date code. For
				// example, closing 2019 gives DS_UcetniMesic Cislo 99 and DS_UcetniDatum Kod
				// "19/13".
				for (int _omesic = 0; _omesic <= 13; _omesic++)
				{
					int _iucmesic = _omesic;
					if (_omesic == 13)
					{
						_iucmesic = 99;
					}
					if (!ucmesice.TryGetValue(_iucmesic, out ucmesic))
					{
						ucmesic = new DS_UcetniMesic(session);
						ucmesic.Cislo = _iucmesic;
						if (_omesic == 0)
						{
							ucmesic.Nazev = "Otevření účtů";
						}
						else if (_omesic == 13)
						{
							ucmesic.Nazev = "Uzavření účtů";
						}
						else
						{
							ucmesic.Nazev = String.Format("{0}. účetní měsíc", _omesic);
						}
						ucmesice.Add(_iucmesic, ucmesic);
						ucmesic.Save();
					}
					// Period code "yy/m" with no zero padding, so March 2005 is "05/3" and opening
					// 2010 is "10/0". The turnover loop rebuilds exactly this format from each
					// source row.
					lastpoz = String.Format("{0}/{1}", _orok.ToString().Substring(2), _omesic);
					if (!ucdatumy.TryGetValue(lastpoz, out ucdatum))
					{
						ucdatum = new DS_UcetniDatum(session);
						ucdatum.Kod = lastpoz;
						ucdatum.UcetniRok = uckrok;
						ucdatum.UcetniMesic = ucmesic;
						ucdatum.KalendarniRok = _orok;
						if (_omesic == 0)
						{
							ucdatum.TypObdobi = DS_TypUcetnihoObdobiEnum.OtevřeníÚčtů;
						}
						else if (_omesic == 13)
						{
							ucdatum.TypObdobi = DS_TypUcetnihoObdobiEnum.UzavřeníÚčtů;
						}
						else
						{
							ucdatum.TypObdobi = DS_TypUcetnihoObdobiEnum.MěsíčníObrat;
						}
						// Calendar month and quarter are filled only for periods 1–12; opening and
						// closing periods leave both unset. For example, month 8 falls in the `<=
						// 9` branch and gets "III.".
						if (_omesic >= 1 && _omesic <= 12)
						{
							ucdatum.KalendarniMesic = _omesic;
							if (_omesic <= 3)
							{
								ucdatum.KalendarniKvartal = "I.";
							}
							else if (_omesic <= 6)
							{
								ucdatum.KalendarniKvartal = "II.";
							}
							else if (_omesic <= 9)
							{
								ucdatum.KalendarniKvartal = "III.";
							}
							else
							{
								ucdatum.KalendarniKvartal = "IV.";
							}
						}
						ucdatumy.Add(lastpoz, ucdatum);
						ucdatum.Save();
					}
				}
			}
			// Calendar dates are keyed by DS_Datum.Datum, with an entry whose Datum is null stored
			// under DateTime.MinValue.
			var datumy = new Dictionary<DateTime, DS_Datum>();
			foreach (DS_Datum d in new XPCollection<DS_Datum>(session, true))
			{
				if (!datumy.ContainsKey(d.Datum ?? DateTime.MinValue))
				{
					datumy.Add(d.Datum ?? DateTime.MinValue, d);
				}
			}
			DS_Datum datNull = null;
			// The entry with no date must already exist. Otherwise the import stops here, before
			// any country, company or turnover is written.
			if (!datumy.TryGetValue(DateTime.MinValue, out datNull))
			{
				throw new Exception("Nekompletní číselník datumů");

			}
			var zemes = new Dictionary<string, DS_Zeme>();
			foreach (DS_Zeme z in new XPCollection<DS_Zeme>(session, true))
			{
				if (!zemes.ContainsKey(z.Kod))
				{
					zemes.Add(z.Kod, z);
				}
			}

			// Countries from A0C4. Only codes not already present create a DS_Zeme; existing
			// countries keep their stored name and type.
			System.Data.OleDb.OleDbDataAdapter adap = new System.Data.OleDb.OleDbDataAdapter(new System.Data.OleDb.OleDbCommand("Select a0c4.kod, a0c4.nazev, a0c4.typ from A0C4", conn));
			System.Data.DataTable dt = new System.Data.DataTable();
			adap.Fill(dt);


			foreach (System.Data.DataRow r in dt.Rows)
			{
				lastpoz = ((string)r["kod"]).Trim();
				if (!zemes.TryGetValue(lastpoz, out zeme))
				{
					zeme = new DS_Zeme(session);
					zeme.Kod = lastpoz;
					zeme.Nazev = r["nazev"] as string;
					// The provider returns typ as decimal, hence the double cast. A typ of 3
					// selects TřetíZemě; every other value keeps the Tuzemsko set on the line
					// before.
					int typ = (int)(decimal)r["typ"];
					zeme.Typ = DS_Zeme.TypZemeDSEnum.Tuzemsko;
					if (typ == 3)
					{
						zeme.Typ = DS_Zeme.TypZemeDSEnum.TřetíZemě;
					}
					else if (typ == 3)
					{
						zeme.Typ = DS_Zeme.TypZemeDSEnum.EvropskáUnie;

					}
					zemes.Add(lastpoz, zeme);
					zeme.Save();
				}


			}

			// Ensures a country with code "CZ" exists. It becomes zemedef, the country given to
			// companies whose country is blank or not found.
			if (!zemes.TryGetValue("CZ", out zeme))
			{
				zeme = new DS_Zeme(session);
				zeme.Kod = "CZ";
				zeme.Nazev = "Česká republika";
				zeme.Typ = DS_Zeme.TypZemeDSEnum.Tuzemsko;
				zemes.Add(zeme.Kod, zeme);
				zeme.Save();
			}
			var zemedef = zeme;

			// Posts are keyed by Psc. The post with an empty Psc, which NactiOkresyKrajePosty
			// creates, is required as postaDef; without it the method throws.
			var psty = new Dictionary<string, DS_Posta>();
			foreach (DS_Posta p in new XPCollection<DS_Posta>(session, true))
			{
				if (!psty.ContainsKey(p.Psc))
				{
					psty.Add(p.Psc, p);
				}
			}
			DS_Posta postaDef = null;
			if (!psty.TryGetValue("", out postaDef))
			{
				throw new Exception("Nekompletní číselník pošt");

			}

			var firmy = new Dictionary<string, DS_Firma>();
			foreach (DS_Firma f in new XPCollection<DS_Firma>(session, true))
			{
				if (!firmy.ContainsKey(f.Ico))
				{
					firmy.Add(f.Ico, f);
				}
			}

			// left(zeme,2) passes only the first two characters of the company's country on, and
			// that value is then used as a country key as it stands.
			System.Data.OleDb.OleDbDataAdapter fi = new System.Data.OleDb.OleDbDataAdapter(new System.Data.OleDb.OleDbCommand("Select o0c1.ico, o0c1.nazev, o0c1.nazev1, o0c1.ulice, o0c1.psc, o0c1.obec, left(o0c1.zeme,2) as zeme from O0C1", conn));
			System.Data.DataTable fidt = new System.Data.DataTable();

			fi.Fill(fidt);


			foreach (System.Data.DataRow r in fidt.Rows)
			{
				lastfirma = ((string)r["ico"]).Trim();
				// Companies are matched by trimmed Ico only. Unlike countries, an existing company
				// has its name, address, psc, country and post overwritten from the source on
				// every run.
				if (!firmy.TryGetValue(lastfirma, out firma))
				{
					firma = new DS_Firma(session);
					firma.Ico = lastfirma;
					firmy.Add(lastfirma, firma);
				}
				firma.Nazev = r["nazev"] as String ?? "";

				firma.Ulice = r["ulice"] as string;

				firma.Obec = r["obec"] as string;


				// The trimmed psc is also the post key. A blank psc, or one that is not in the
				// post list, falls back to postaDef.
				firma.psc = (r["psc"] as string).Trim();

				lastpoz = r["zeme"] as string;
				if (!String.IsNullOrWhiteSpace(lastpoz) && zemes.TryGetValue(lastpoz, out zeme))
				{
					firma.Zeme = zeme;
				}
				else
				{
					firma.Zeme = zemedef;
				}

				if (!String.IsNullOrWhiteSpace(firma.psc) && psty.TryGetValue(firma.psc, out posta))
				{
					firma.Posta = posta;
				}
				else
				{
					firma.Posta = postaDef;
				}
				firma.Save();
			}


			// Ensures a company with empty Ico, named "bez firmy", exists. firmadef is assigned to
			// turnover rows whose ico matches no company.
			if (!firmy.TryGetValue("", out firma))
			{
				firma = new DS_Firma(session);
				firma.Ico = "";
				firmy.Add(firma.Ico, firma);
				firma.Nazev = "bez firmy";
				firma.Ulice = "";
				firma.Obec = "";
				firma.psc = "";
				firma.Zeme = zemedef;
				firma.Posta = postaDef;
				firma.Save();
			}
			var firmadef = firma;
			// Branch key is company Ico and Misto concatenated with no separator. For example, Ico
			// "12345678" with Misto "2" gives "123456782".
			var pob = new Dictionary<string, DS_PobockaFirmy>();
			foreach (DS_PobockaFirmy f in new XPCollection<DS_PobockaFirmy>(session, true))
			{
				if (!pob.ContainsKey(f.Firma.Ico + f.Misto))
				{
					pob.Add(f.Firma.Ico + f.Misto, f);
				}
			}
			System.Data.OleDb.OleDbDataAdapter fipo = new System.Data.OleDb.OleDbDataAdapter(new System.Data.OleDb.OleDbCommand("Select O0C1b.ico, O0C1b.misto, O0C1b.nazev, O0C1b.nazev1, O0C1b.ulice, O0C1b.psc, O0C1b.obec from O0C1b", conn));
			System.Data.DataTable fipodt = new System.Data.DataTable();

			fipo.Fill(fipodt);


			foreach (System.Data.DataRow r in fipodt.Rows)
			{
				lastfirma = ((string)r["ico"]).Trim();
				// A branch row may name a company that O0C1 did not contain. That company is
				// created from the branch's own name and address and gets the default country.
				if (!firmy.TryGetValue(lastfirma, out firma))
				{
					firma = new DS_Firma(session);
					firma.Ico = lastfirma;
					firma.Nazev = r["nazev"] as String ?? "";
					firma.Ulice = r["ulice"] as string;
					firma.Obec = r["obec"] as string;
					firma.psc = r["psc"] as string;
					if (!String.IsNullOrWhiteSpace(firma.psc) && psty.TryGetValue(firma.psc, out posta))
					{
						firma.Posta = posta;
					}
					else
					{
						firma.Posta = postaDef;
					}
					firma.Zeme = zemedef;
					firmy.Add(lastfirma, firma);
					firma.Save();
				}
				// Existing branches are refreshed with the source name, address, psc and post on
				// every run; only new branches get Firma and Misto set.
				lastpoz = ((string)r["misto"]).Trim();
				if (!pob.TryGetValue(lastfirma.Trim() + lastpoz.Trim(), out pobocka))
				{
					pobocka = new DS_PobockaFirmy(session);
					pobocka.Firma = firma;
					pobocka.Misto = lastpoz;
					pob.Add(lastfirma.Trim() + lastpoz.Trim(), pobocka);
				}
				pobocka.Nazev = r["nazev"] as string;
				pobocka.Ulice = r["ulice"] as string;
				pobocka.Obec = r["obec"] as string;
				pobocka.psc = r["psc"] as string;
				if (!String.IsNullOrWhiteSpace(pobocka.psc) && psty.TryGetValue(pobocka.psc, out posta))
				{
					pobocka.Posta = posta;
				}
				else
				{
					pobocka.Posta = postaDef;
				}
				pobocka.Save();
			}

			// Account groups are not read from the source. They come from
			// NaplnUctoveTridySkupinyDS and are used only to attach accounts below.
			var els = new XPCollection<DS_UctovaSkupina>(session, true);
			var us = new Dictionary<string, DS_UctovaSkupina>();
			foreach (DS_UctovaSkupina u in els)
			{
				if (!us.ContainsKey(u.Kod))
				{
					us.Add(u.Kod, u);
				}
			}


			var ucty = new XPCollection<DS_Ucet>(session, true);
			var u2 = new Dictionary<string, DS_Ucet>();
			foreach (DS_Ucet u in ucty)
			{
				if (!u2.ContainsKey(u.Ucet))
				{
					u2.Add(u.Ucet, u);
				}
			}
			System.Data.OleDb.OleDbDataAdapter fiuc = new System.Data.OleDb.OleDbDataAdapter(new System.Data.OleDb.OleDbCommand("Select u0c5.ucet, u0c5.nazev, u0c5.strzust from U0C5", conn));
			System.Data.DataTable fiucdt = new System.Data.DataTable();

			fiuc.Fill(fiucdt);

			foreach (System.Data.DataRow r in fiucdt.Rows)
			{
				lastpoz = ((string)r["ucet"]).Trim();
				// Accounts are matched by trimmed number. A new account takes its name from U0C5,
				// while an existing account's name is left unchanged.
				if (!u2.TryGetValue(lastpoz, out ucet))
				{
					ucet = new DS_Ucet(session);
					ucet.Ucet = lastpoz;
					ucet.Nazev = r["nazev"] as string;
					u2.Add(lastpoz, ucet);
					ucet.Save();
				}
				// A group is looked up only for accounts that have none yet, using the result of
				// Trim(2) on the account number as the group code. If no group matches, Skupina
				// stays null and the lookup is tried again on the next run.
				if (ucet.Skupina == null)
				{
					DS_UctovaSkupina us1;
					s = ucet.Ucet.Trim(2);
					if (us.TryGetValue(s, out us1))
					{
						ucet.Skupina = us1;
						ucet.Save();
					}
				}
			}

			var stredy = new XPCollection<DS_Stredisko>(session, true);
			var str = new Dictionary<string, DS_Stredisko>();
			foreach (DS_Stredisko s1 in stredy)
			{
				if (!str.ContainsKey(s1.Kod))
				{
					str.Add(s1.Kod, s1);
				}
			}
			System.Data.OleDb.OleDbDataAdapter fistr = new System.Data.OleDb.OleDbDataAdapter(new System.Data.OleDb.OleDbCommand("Select u0c1.stredisko, u0c1.nazev from u0c1", conn));
			System.Data.DataTable fistrdt = new System.Data.DataTable();

			fistr.Fill(fistrdt);


			foreach (System.Data.DataRow r in fistrdt.Rows)
			{
				// Centres are matched by trimmed code, and their name is rewritten and saved on
				// every run, whether the centre is new or existing.
				lastpoz = ((string)r["stredisko"]).Trim();
				if (!str.TryGetValue(lastpoz, out stredisko))
				{
					stredisko = new DS_Stredisko(session);
					stredisko.Kod = lastpoz;
					str.Add(lastpoz, stredisko);
				}
				stredisko.Nazev = r["nazev"] as string;
				stredisko.Save();
			}

			// Ensures the "bez střediska" centre with empty code exists. It serves as strextdef
			// for turnover rows with a blank or unknown centre.
			if (!str.TryGetValue("", out stredisko))
			{
				stredisko = new DS_Stredisko(session);
				stredisko.Kod = "";
				stredisko.Nazev = "bez střediska";
				str.Add("", stredisko);
				stredisko.Save();
			}
			var strextdef = stredisko;

			var cinnosti = new XPCollection<DS_Cinnost>(session, true);
			var cinns = new Dictionary<string, DS_Cinnost>();
			foreach (DS_Cinnost f in cinnosti)
			{
				if (!cinns.ContainsKey(f.Kod))
				{
					cinns.Add(f.Kod, f);
				}
			}

			System.Data.OleDb.OleDbDataAdapter fici = new System.Data.OleDb.OleDbDataAdapter(new System.Data.OleDb.OleDbCommand("Select u0c2.cinnost, u0c2.nazev from u0c2", conn));
			System.Data.DataTable ficidt = new System.Data.DataTable();

			fici.Fill(ficidt);


			foreach (System.Data.DataRow r in ficidt.Rows)
			{
				// Activities follow the same rule as centres: the name is refreshed every run, and
				// the empty-code "bez činnosti" record is the fallback.
				lastpoz = ((string)r["cinnost"]).Trim();
				if (!cinns.TryGetValue(lastpoz, out cinnost))
				{
					cinnost = new DS_Cinnost(session);
					cinnost.Kod = lastpoz;
					cinns.Add(lastpoz, cinnost);
				}
				cinnost.Nazev = r["nazev"] as string;
				cinnost.Save();
			}

			if (!cinns.TryGetValue("", out cinnost))
			{
				cinnost = new DS_Cinnost(session);
				cinnost.Kod = "";
				cinnost.Nazev = "bez činnosti";
				cinns.Add("", cinnost);
				cinnost.Save();
			}
			var cinndef = cinnost;


			// Deletes every turnover whose period's calendar year is zaRok (a between with equal
			// bounds is an equality test), then purges the deleted records, so rerunning a year
			// replaces its turnovers instead of doubling them.
			var coll2 = new XPCollection<DS_ObratUctu>(session, DevExpress.Data.Filtering.CriteriaOperator.Parse("Obdobi.KalendarniRok between (?,?)", zaRok, zaRok));
			session.Delete(coll2);
			session.PurgeDeletedObjects();
			// Sums castka per rok, mesic, strana, ucet, stredisko, cinnost and ico for dates in
			// the year; each result row becomes one DS_ObratUctu. OLE DB binds parameters by
			// position to the two ?, so the @p1/@p2 names carry no meaning, and the order in which
			// they are added is what counts.
			System.Data.OleDb.OleDbCommand cmd = new System.Data.OleDb.OleDbCommand("Select U0M2.rok, U0M2.mesic, U0M2.strana, U0M2.ucet,U0M2.stredisko,U0M2.cinnost,U0M2.ico,SUM(U0M2.castka) as castka from U0M2 WHERE U0M2.datum between ? and ? GROUP BY U0M2.rok, U0M2.mesic, U0M2.strana, U0M2.ucet,U0M2.stredisko,U0M2.cinnost,U0M2.ico ORDER BY 1,2,3,4,5,6,7", conn);
			cmd.Parameters.Add("@p1", System.Data.OleDb.OleDbType.Date).Value = dtOd;
			cmd.Parameters.Add("@p2", System.Data.OleDb.OleDbType.Date).Value = dtDo;


			System.Data.OleDb.OleDbDataAdapter fiuo = new System.Data.OleDb.OleDbDataAdapter(cmd);
			System.Data.DataTable fiuodt = new System.Data.DataTable();

			fiuo.Fill(fiuodt);
			int mesic;
			foreach (System.Data.DataRow r in fiuodt.Rows)
			{
				// The turnover is created before its lookups. If no period code matches, Obdobi
				// simply stays unset, while company, account, centre and activity always receive a
				// value.
				DS_ObratUctu oducdatu = new DS_ObratUctu(session);
				lastuoz = r["rok"] as string;
				// Maps the source's closing month 99 back to period 13. For example, rok "19" with
				// mesic 99 gives code "19/13", which the period setup above created.
				mesic = (int)(decimal)r["mesic"];
				if (mesic == 99)
				{
					mesic = 13;
				}
				lastpoz = String.Format("{0}/{1}", lastuoz.Trim(), mesic);
				if (ucdatumy.TryGetValue(lastpoz, out ucdatum))
				{
					oducdatu.Obdobi = ucdatum;
				}
				lastfirma = (r["ico"] as string).Trim();
				if (firmy.TryGetValue(lastfirma, out firma))
				{
					oducdatu.Firma = firma;
				}
				else
				{
					oducdatu.Firma = firmadef;
				}
				lastucet = (r["ucet"] as string).Trim();
				// An account missing from the chart is created on the fly with the name "není v
				// osnově", so every turnover gets an account.
				if (!u2.TryGetValue(lastucet, out ucet))
				{
					ucet = new DS_Ucet(session);
					ucet.Ucet = lastucet;
					ucet.Nazev = "není v osnově";
					u2.Add(lastucet, ucet);
					ucet.Save();
				}
				oducdatu.Ucet = ucet;
				lastpoz = (r["stredisko"] as string).Trim();
				if (!String.IsNullOrWhiteSpace(lastpoz) && str.TryGetValue(lastpoz, out stredisko))
				{
					oducdatu.Stredisko = stredisko;
				}
				else
				{
					oducdatu.Stredisko = strextdef;
				}
				lastpoz = (r["cinnost"] as string).Trim();
				if (!String.IsNullOrWhiteSpace(lastpoz) && cinns.TryGetValue(lastpoz, out cinnost))
				{
					oducdatu.Cinnost = cinnost;
				}
				else
				{
					oducdatu.Cinnost = cinndef;
				}
				// strana 1 puts the sum into ObratMD; any other side puts it into ObratDal. The
				// opposite column is set to 0 explicitly.
				if ((int)(decimal)r["strana"] == 1)
				{
					oducdatu.ObratMD = (decimal)r["castka"];
					oducdatu.ObratDal = 0;
				}
				else
				{
					oducdatu.ObratDal = (decimal)r["castka"];
					oducdatu.ObratMD = 0;
				}
				oducdatu.Save();
			}
		}

		/// <summary>
		/// Rebuilds stock movements (DS_PohybProduktu) for months ZaMesicOd to zaMesicDo of one
		/// year in a private unit of work. Each code list is synced and committed in its own stage,
		/// with a progress message shown. The range's movements are then deleted and re-inserted
		/// from one aggregated source query.
		/// </summary>
		public void AktualizujPohybyProduktuPodleWinklasikAktualniData(int zaRok, int ZaMesicOd, int zaMesicDo, string cestaAlviliaDbc, TypDatabaseProImportEnum typDatabase)
		{
			DatovyProstor uow = new DatovyProstor();
			// The grouping setting is read once. It decides both where the item list comes from
			// and which column fills polozka in the movement query, so the two always agree.
			var typSeskupeni = SupervisorKlasikCore.Nastaveni.TypSeskupeni;
			string lastfirma, lastpoz, lastzeme, lasttyp, laststredisko, lastpota, lastuoz, strSql;
			DS_Firma firma;
			DS_PobockaFirmy pobocka;
			DS_Zeme zeme;
			DS_Polozka polozka;
			DS_TypPolozky1 typ;
			DateTime dadat, maxdat;
			DS_Datum datum;
			DS_Sklad sklad;
			DS_ObchodniZastupce oz;
			DS_Stredisko strex;
			DS_Cinnost col;
			DS_DruhPohybu dp;
			DS_MaterialovaSkupina ms;
			DS_Posta posta;
			string s;
			string wk_server = null;
			string wk_db = null;
			string wk_uid = null;
			string wk_pwd = null;

			string connstr;
			System.Data.OleDb.OleDbConnection conn = new System.Data.OleDb.OleDbConnection();
			if (typDatabase == TypDatabaseProImportEnum.VFP)
			{
				connstr = String.Format("Provider=VFPOLEDB.1;Data Source={0}", cestaAlviliaDbc.Trim());
				conn.ConnectionString = connstr;
				conn.Open();
			}
			else
			{

				connstr = String.Format("Provider=SQLOLEDB;Data Source={0};Initial Catalog={1};User ID={2};Password={3}", new object[] { wk_server.Trim(), wk_db.Trim(), wk_uid.Trim(), wk_pwd.Trim() });
				System.Data.OleDb.OleDbConnectionStringBuilder cs = new System.Data.OleDb.OleDbConnectionStringBuilder(connstr);

				conn.ConnectionString = connstr;
				conn.Open();

			}

			// The range runs from the first day of the start month to the last day of the end
			// month. For example, 2015 with months 3 to 5 gives 1 May plus one month = 1 Jun,
			// minus one day = 31 May, so the range is 1 Mar 2015 to 31 May 2015.
			DateTime dtOd = new DateTime(zaRok, ZaMesicOd, 1);
			DateTime dd = new DateTime(zaRok, zaMesicDo, 1);
			dd = dd.AddMonths(1);
			DateTime dtDo = dd.AddDays(-1);

			var datumy = new Dictionary<DateTime, DS_Datum>();
			foreach (DS_Datum d in new XPCollection<DS_Datum>(uow, true))
			{
				if (!datumy.ContainsKey(d.Datum ?? DateTime.MinValue))
				{
					datumy.Add(d.Datum ?? DateTime.MinValue, d);
				}
			}
			// The entry with no date is required. datNull is the fallback for movements whose
			// month-end date has no DS_Datum.
			DS_Datum datNull = null;
			if (!datumy.TryGetValue(DateTime.MinValue, out datNull))
			{
				throw new Exception("Nekompletní číselník datumů");

			}

			var zemes = new Dictionary<string, DS_Zeme>();
			foreach (DS_Zeme z in new XPCollection<DS_Zeme>(uow, true))
			{
				if (!zemes.ContainsKey(z.Kod))
				{
					zemes.Add(z.Kod, z);
				}
			}

			System.Data.OleDb.OleDbDataAdapter adap = new System.Data.OleDb.OleDbDataAdapter(new System.Data.OleDb.OleDbCommand("Select a0c4.kod, a0c4.nazev, a0c4.typ from A0C4", conn));
			System.Data.DataTable dt = new System.Data.DataTable();
			adap.Fill(dt);

			SupervisorCore.ShowWaitWindow("Pohyby zásob z winklasiku za rok " + zaRok.ToString(), "importuji země ...");
			foreach (System.Data.DataRow r in dt.Rows)
			{
				lastpoz = ((string)r["kod"]).Trim();
				if (!zemes.TryGetValue(lastpoz, out zeme))
				{
					zeme = new DS_Zeme(uow);
					zeme.Kod = lastpoz;
					zeme.Nazev = r["nazev"] as string;
					int typZeme = (int)(decimal)r["typ"];
					zeme.Typ = DS_Zeme.TypZemeDSEnum.Tuzemsko;
					if (typZeme == 3)
					{
						zeme.Typ = DS_Zeme.TypZemeDSEnum.TřetíZemě;
					}
					else if (typZeme == 3)
					{
						zeme.Typ = DS_Zeme.TypZemeDSEnum.EvropskáUnie;

					}
					zemes.Add(lastpoz, zeme);
					zeme.Save();
				}


			}
			if (!zemes.TryGetValue("CZ", out zeme))
			{
				zeme = new DS_Zeme(uow);
				zeme.Kod = "CZ";
				zeme.Nazev = "Česká republika";
				zeme.Typ = DS_Zeme.TypZemeDSEnum.Tuzemsko;
				zemes.Add(zeme.Kod, zeme);
				zeme.Save();
			}
			// Each stage ends with a commit, so a failure in a later stage leaves the earlier code
			// lists already stored.
			uow.CommitChanges();
			var zemedef = zeme;
			var psty = new Dictionary<string, DS_Posta>();
			foreach (DS_Posta p in new XPCollection<DS_Posta>(uow, true))
			{
				if (!psty.ContainsKey(p.Psc))
				{
					psty.Add(p.Psc, p);
				}
			}
			DS_Posta postaDef = null;
			if (!psty.TryGetValue("", out postaDef))
			{
				throw new Exception("Nekompletní číselník pošt");

			}

			SupervisorCore.ShowWaitWindow("Pohyby zásob z winklasiku za rok " + zaRok.ToString(), "importuji firmy ...");
			var firmy = new Dictionary<string, DS_Firma>();
			foreach (DS_Firma f in new XPCollection<DS_Firma>(uow, true))
			{
				if (!firmy.ContainsKey(f.Ico))
				{
					firmy.Add(f.Ico, f);
				}
			}
			System.Data.OleDb.OleDbDataAdapter fi = new System.Data.OleDb.OleDbDataAdapter(new System.Data.OleDb.OleDbCommand("Select o0c1.ico, o0c1.nazev, o0c1.nazev1, o0c1.ulice, o0c1.psc, o0c1.obec, left(o0c1.zeme,2) as zeme from O0C1", conn));
			System.Data.DataTable fidt = new System.Data.DataTable();

			fi.Fill(fidt);

			foreach (System.Data.DataRow r in fidt.Rows)
			{
				lastfirma = ((string)r["ico"]).Trim();
				if (!firmy.TryGetValue(lastfirma, out firma))
				{
					firma = new DS_Firma(uow);
					firma.Ico = lastfirma;
					firmy.Add(lastfirma, firma);
				}
				firma.Nazev = r["nazev"] as String ?? "";

				firma.Ulice = r["ulice"] as string;

				firma.Obec = r["obec"] as string;


				firma.psc = (r["psc"] as string).Trim();

				lastpoz = r["zeme"] as string;
				if (!String.IsNullOrWhiteSpace(lastpoz) && zemes.TryGetValue(lastpoz, out zeme))
				{
					firma.Zeme = zeme;
				}
				else
				{
					firma.Zeme = zemedef;
				}

				if (!String.IsNullOrWhiteSpace(firma.psc) && psty.TryGetValue(firma.psc, out posta))
				{
					firma.Posta = posta;
				}
				else
				{
					firma.Posta = postaDef;
				}
				firma.Save();
			}
			if (!firmy.TryGetValue("", out firma))
			{
				firma = new DS_Firma(uow);
				firma.Ico = "";
				firmy.Add(firma.Ico, firma);
				firma.Nazev = "bez firmy";
				firma.Ulice = "";
				firma.Obec = "";
				firma.psc = "";
				firma.Zeme = zemedef;
				firma.Posta = postaDef;
				firma.Save();
			}
			uow.CommitChanges();
			// Branches are keyed by Ico and Misto concatenated, the same as the movement loop
			// builds from firma.Ico and the row's misto.
			SupervisorCore.ShowWaitWindow("Pohyby zásob z winklasiku za rok " + zaRok.ToString(), "importuji pobočky ...");
			var pob = new Dictionary<string, DS_PobockaFirmy>();
			foreach (DS_PobockaFirmy f in new XPCollection<DS_PobockaFirmy>(uow, true))
			{
				if (!pob.ContainsKey(f.Firma.Ico + f.Misto))
				{
					pob.Add(f.Firma.Ico + f.Misto, f);
				}
			}

			System.Data.OleDb.OleDbDataAdapter fipo = new System.Data.OleDb.OleDbDataAdapter(new System.Data.OleDb.OleDbCommand("Select O0C1b.ico, O0C1b.misto, O0C1b.nazev, O0C1b.nazev1, O0C1b.ulice, O0C1b.psc, O0C1b.obec from O0C1b", conn));
			System.Data.DataTable fipodt = new System.Data.DataTable();

			fipo.Fill(fipodt);

			foreach (System.Data.DataRow r in fipodt.Rows)
			{
				lastfirma = ((string)r["ico"]).Trim();
				if (!firmy.TryGetValue(lastfirma, out firma))
				{
					firma = new DS_Firma(uow);
					firma.Ico = lastfirma;
					firma.Nazev = r["nazev"] as String ?? "";
					firma.Ulice = r["ulice"] as string;
					firma.Obec = r["obec"] as string;
					firma.psc = r["psc"] as string;
					if (!String.IsNullOrWhiteSpace(firma.psc) && psty.TryGetValue(firma.psc, out posta))
					{
						firma.Posta = posta;
					}
					else
					{
						firma.Posta = postaDef;
					}
					firma.Zeme = zemedef;
					firmy.Add(lastfirma, firma);
					firma.Save();
				}
				lastpoz = ((string)r["misto"]).Trim();
				if (!pob.TryGetValue(lastfirma.Trim() + lastpoz.Trim(), out pobocka))
				{
					pobocka = new DS_PobockaFirmy(uow);
					pobocka.Firma = firma;
					pobocka.Misto = lastpoz;
					pob.Add(lastfirma.Trim() + lastpoz.Trim(), pobocka);
				}
				pobocka.Nazev = r["nazev"] as string;
				pobocka.Ulice = r["ulice"] as string;
				pobocka.Obec = r["obec"] as string;
				pobocka.psc = r["psc"] as string;
				if (!String.IsNullOrWhiteSpace(pobocka.psc) && psty.TryGetValue(pobocka.psc, out posta))
				{
					pobocka.Posta = posta;
				}
				else
				{
					pobocka.Posta = postaDef;
				}
				pobocka.Save();
			}
			uow.CommitChanges();

			SupervisorCore.ShowWaitWindow("Pohyby zásob z winklasiku za rok " + zaRok.ToString(), "importuji typy ...");


			var typy = new XPCollection<DS_TypPolozky1>(uow, true);
			var tp = new Dictionary<string, DS_TypPolozky1>();
			foreach (DS_TypPolozky1 t in typy)
			{
				if (!tp.ContainsKey(t.Typ))
				{
					tp.Add(t.Typ, t);
				}
			}
			System.Data.OleDb.OleDbDataAdapter fiu = new System.Data.OleDb.OleDbDataAdapter(new System.Data.OleDb.OleDbCommand("Select o0c9a.typ, o0c9a.nazev from O0C9A", conn));
			System.Data.DataTable fiudt = new System.Data.DataTable();

			fiu.Fill(fiudt);

			foreach (System.Data.DataRow r in fiudt.Rows)
			{
				// Item types come from O0C9A and are matched by trimmed code. An existing type is
				// saved only when its name actually differs from the source.
				lastpoz = ((string)r["typ"]).Trim();
				if (!tp.TryGetValue(lastpoz, out typ))
				{
					typ = new DS_TypPolozky1(uow);
					typ.Typ = lastpoz;
					tp.Add(lastpoz, typ);
					typ.Nazev = r["nazev"] as string;
					typ.Save();
				}
				else
				{
					var newnazev = r["nazev"] as string;
					if (typ.Nazev != newnazev)
					{
						typ.Nazev = newnazev;
						typ.Save();
					}
				}
			}

			// The empty-code "bez typu" type, uotypdef, is given to items whose type is blank or
			// unknown.
			if (!tp.TryGetValue("", out typ))
			{
				typ = new DS_TypPolozky1(uow);
				typ.Typ = "";
				typ.Nazev = "bez typu";
				tp.Add("", typ);
				typ.Save();
			}
			var uotypdef = typ;
			uow.CommitChanges();



			SupervisorCore.ShowWaitWindow("Pohyby zásob z winklasiku za rok " + zaRok.ToString(), "importuji ms ...");
			var ms1 = new XPCollection<DS_MaterialovaSkupina>(uow, true);
			var mss = new Dictionary<string, DS_MaterialovaSkupina>();
			foreach (DS_MaterialovaSkupina f in ms1)
			{
				if (!mss.ContainsKey(f.Kod))
				{
					mss.Add(f.Kod, f);
				}
			}

			System.Data.OleDb.OleDbDataAdapter fims = new System.Data.OleDb.OleDbDataAdapter(new System.Data.OleDb.OleDbCommand("Select k0c2.ms, k0c2.nazev from K0C2", conn));
			System.Data.DataTable fimsdt = new System.Data.DataTable();

			fims.Fill(fimsdt);


			foreach (System.Data.DataRow r in fimsdt.Rows)
			{
				// Material groups are inserted only for new codes; existing names are not
				// refreshed. The empty-code "bez MS" group is the fallback.
				lastpoz = ((string)r["ms"]).Trim();
				if (!mss.TryGetValue(lastpoz, out ms))
				{
					ms = new DS_MaterialovaSkupina(uow);
					ms.Kod = lastpoz;
					ms.Nazev = r["nazev"] as string;
					mss.Add(lastpoz, ms);
					ms.Save();
				}
			}
			if (!mss.TryGetValue("", out ms))
			{
				ms = new DS_MaterialovaSkupina(uow);
				ms.Kod = "";
				ms.Nazev = "bez MS";
				mss.Add("", ms);
				ms.Save();
			}
			var msdef = ms;
			uow.CommitChanges();

			SupervisorCore.ShowWaitWindow("Pohyby zásob z winklasiku za rok " + zaRok.ToString(), "importuji položky ...");
			var pols = new XPCollection<DS_Polozka>(uow, true);
			var pol = new Dictionary<string, DS_Polozka>();
			foreach (DS_Polozka p in pols)
			{
				if (!pol.ContainsKey(p.Polozka))
				{
					pol.Add(p.Polozka, p);
				}
			}
			// With TypMístoPoložky, the item list is the type table: each type code serves as both
			// the item code and its type, and the constant empty ms gives every item the default
			// group. Otherwise items come from O0C7 with their own type and group.
			if (typSeskupeni == TypSeskupeniDSEnum.TypMístoPoložky)
			{
				strSql = "Select o0c9a.typ as polozka, o0c9a.nazev,o0c9a.typ as typ,'' as ms from O0C9A";
			}
			else { strSql = "Select o0c7.polozka,o0c7.nazev,o0c7.typ,o0c7.ms from O0C7"; }
			System.Data.OleDb.OleDbDataAdapter fipo2 = new System.Data.OleDb.OleDbDataAdapter(new System.Data.OleDb.OleDbCommand(strSql, conn));
			System.Data.DataTable fipo2dt = new System.Data.DataTable();

			fipo2.Fill(fipo2dt);


			foreach (System.Data.DataRow r in fipo2dt.Rows)
			{
				// Items are matched by trimmed code, and name, type and group are overwritten on
				// every run, whether the item is new or existing.
				lastpoz = ((string)r["polozka"]).Trim();
				if (!pol.TryGetValue(lastpoz, out polozka))
				{
					polozka = new DS_Polozka(uow);
					pol.Add(lastpoz, polozka);
				}
				polozka.Polozka = lastpoz;
				polozka.Nazev = r["nazev"] as String;
				lasttyp = (r["typ"] as string).Trim();
				if (tp.TryGetValue(lasttyp, out typ))
				{
					polozka.Typ1 = typ;
				}
				else
				{
					polozka.Typ1 = uotypdef;
				}
				lastpoz = (r["ms"] as string).Trim();
				if (mss.TryGetValue(lastpoz, out ms))
				{
					polozka.MaterialovaSkupina = ms;
				}
				else
				{
					polozka.MaterialovaSkupina = msdef;
				}

				polozka.Save();
			}
			// Ensures the "bez položky" item with empty code exists, linked to the default type
			// and group.
			if (!pol.TryGetValue("", out polozka))
			{
				polozka = new DS_Polozka(uow);
				polozka.Polozka = "";
				polozka.Nazev = "bez položky";
				polozka.Typ1 = uotypdef;
				polozka.MaterialovaSkupina = msdef;
				pol.Add("", polozka);
				polozka.Save();
			}
			uow.CommitChanges();

			SupervisorCore.ShowWaitWindow("Pohyby zásob z winklasiku za rok " + zaRok.ToString(), "importuji sklady ...");
			var sklads = new XPCollection<DS_Sklad>(uow, true);
			var skl = new Dictionary<string, DS_Sklad>();
			foreach (DS_Sklad s1 in sklads)
			{
				if (!skl.ContainsKey(s1.Kod))
				{
					skl.Add(s1.Kod, s1);
				}
			}
			System.Data.OleDb.OleDbDataAdapter fik = new System.Data.OleDb.OleDbDataAdapter(new System.Data.OleDb.OleDbCommand("Select k0c3.sklad, k0c3.nazev from k0c3", conn));
			System.Data.DataTable fikdt = new System.Data.DataTable();

			fik.Fill(fikdt);


			foreach (System.Data.DataRow r in fikdt.Rows)
			{
				// Warehouses are inserted only when the code is new. Names are not refreshed, and
				// the empty-code "bez skladu" record is ensured afterwards.
				lastpoz = ((string)r["sklad"]).Trim();
				if (!skl.TryGetValue(lastpoz, out sklad))
				{
					sklad = new DS_Sklad(uow);
					sklad.Kod = lastpoz;
					sklad.Nazev = r["nazev"] as string;
					skl.Add(lastpoz, sklad);
					sklad.Save();
				}
			}
			if (!skl.TryGetValue("", out sklad))
			{
				sklad = new DS_Sklad(uow);
				sklad.Kod = "";
				sklad.Nazev = "bez skladu";
				skl.Add("", sklad);
				sklad.Save();
			}
			uow.CommitChanges();

			SupervisorCore.ShowWaitWindow("Pohyby zásob z winklasiku za rok " + zaRok.ToString(), "importuji obchodní zástupce ...");
			var obs = new XPCollection<DS_ObchodniZastupce>(uow, true);
			var ozs = new Dictionary<string, DS_ObchodniZastupce>();
			foreach (DS_ObchodniZastupce u in obs)
			{
				if (!ozs.ContainsKey(u.Kod))
				{
					ozs.Add(u.Kod, u);
				}
			}

			System.Data.OleDb.OleDbDataAdapter fioz = new System.Data.OleDb.OleDbDataAdapter(new System.Data.OleDb.OleDbCommand("Select o0c4.ob_zastup, o0c4.nazev from o0c4", conn));
			System.Data.DataTable fiozdt = new System.Data.DataTable();

			fioz.Fill(fiozdt);


			foreach (System.Data.DataRow r in fiozdt.Rows)
			{
				// Sales rep codes are upper-cased before lookup and storage, and the movement loop
				// upper-cases its oz value the same way, so letter case in the source does not
				// split one rep into two.
				lastpoz = ((string)r["ob_zastup"]).Trim().ToUpper();
				if (!ozs.TryGetValue(lastpoz, out oz))
				{
					oz = new DS_ObchodniZastupce(uow);
					oz.Kod = lastpoz;
					oz.Nazev = r["nazev"] as string;
					ozs.Add(lastpoz, oz);
					oz.Save();
				}
			}
			if (!ozs.TryGetValue("", out oz))
			{
				oz = new DS_ObchodniZastupce(uow);
				oz.Kod = "";
				oz.Nazev = "bez zástupce";
				ozs.Add("", oz);
				oz.Save();
			}
			uow.CommitChanges();
			var ozdef = oz;

			SupervisorCore.ShowWaitWindow("Pohyby zásob z winklasiku za rok " + zaRok.ToString(), "importuji dp ...");
			var druhyPohybu = new XPCollection<DS_DruhPohybu>(uow, true);
			var dps = new Dictionary<string, DS_DruhPohybu>();
			foreach (DS_DruhPohybu d in druhyPohybu)
			{
				if (!dps.ContainsKey(d.Kod))
				{
					dps.Add(d.Kod, d);
				}
			}
			System.Data.OleDb.OleDbDataAdapter fidp = new System.Data.OleDb.OleDbDataAdapter(new System.Data.OleDb.OleDbCommand("Select k0c1.dp, k0c1.nazev from k0c1", conn));
			System.Data.DataTable fidpdt = new System.Data.DataTable();

			fidp.Fill(fidpdt);
			foreach (System.Data.DataRow r in fidpdt.Rows)
			{
				lastpoz = ((string)r["dp"]).Trim();
				if (!dps.TryGetValue(lastpoz, out dp))
				{
					dp = new DS_DruhPohybu(uow);
					dp.Kod = lastpoz;
					dp.Nazev = r["nazev"] as string;
					// A new movement kind gets its direction from its code through String.Compare,
					// which compares the codes as strings, not numbers. For example, "10" and "41"
					// give Příjem, while "50" and "90" give Výdej. By the same ordering, "100"
					// sorts before "50" and gives Příjem.
					if (String.Compare(lastpoz, "50") < 0)
					{
						dp.SmerPohybu = DS_SmerPohybuProduktuEnum.Příjem;
					}
					else
					{
						dp.SmerPohybu = DS_SmerPohybuProduktuEnum.Výdej;

					}
					dps.Add(lastpoz, dp);
					dp.Save();

				}
			}
			// The empty-code movement kind, dpdef, defaults to Příjem and is used for rows whose
			// dp is unknown.
			if (!dps.TryGetValue("", out dp))
			{
				dp = new DS_DruhPohybu(uow);
				dp.Kod = "";
				dp.Nazev = "bez druhu pohybu";
				dp.SmerPohybu = DS_SmerPohybuProduktuEnum.Příjem;
				dps.Add("", dp);
				dp.Save();
			}
			var dpdef = dp;
			uow.CommitChanges();

			SupervisorCore.ShowWaitWindow("Pohyby zásob z winklasiku za rok " + zaRok.ToString(), "importuji střediska ...");
			var strs = new XPCollection<DS_Stredisko>(uow, true);
			var ss = new Dictionary<string, DS_Stredisko>();
			foreach (DS_Stredisko s1 in strs)
			{
				if (!ss.ContainsKey(s1.Kod))
				{
					ss.Add(s1.Kod, s1);
				}
			}

			System.Data.OleDb.OleDbDataAdapter fiss = new System.Data.OleDb.OleDbDataAdapter(new System.Data.OleDb.OleDbCommand("Select u0c1.stredisko, u0c1.nazev from u0c1", conn));
			System.Data.DataTable fissdt = new System.Data.DataTable();

			fiss.Fill(fissdt);


			foreach (System.Data.DataRow r in fissdt.Rows)
			{
				// Centres and activities are synced the same way as in the turnover import: the
				// name is refreshed every run, and an empty-code record is the fallback.
				lastpoz = ((string)r["stredisko"]).Trim();
				if (!ss.TryGetValue(lastpoz, out strex))
				{
					strex = new DS_Stredisko(uow);
					strex.Kod = lastpoz;
					ss.Add(lastpoz, strex);
				}
				strex.Nazev = r["nazev"] as string;
				strex.Save();
			}

			if (!ss.TryGetValue("", out strex))
			{
				strex = new DS_Stredisko(uow);
				strex.Kod = "";
				strex.Nazev = "bez střediska";
				ss.Add("", strex);
				strex.Save();
			}
			var strdef = strex;
			uow.CommitChanges();

			SupervisorCore.ShowWaitWindow("Pohyby zásob z winklasiku za rok " + zaRok.ToString(), "importuji činnosti ...");
			var colls = new XPCollection<DS_Cinnost>(uow, true);
			var cn = new Dictionary<string, DS_Cinnost>();
			foreach (DS_Cinnost u in colls)
			{
				if (!cn.ContainsKey(u.Kod))
				{
					cn.Add(u.Kod, u);
				}
			}

			System.Data.OleDb.OleDbDataAdapter ficn = new System.Data.OleDb.OleDbDataAdapter(new System.Data.OleDb.OleDbCommand("Select u0c2.cinnost, u0c2.nazev from u0c2", conn));
			System.Data.DataTable ficndt = new System.Data.DataTable();

			ficn.Fill(ficndt);


			foreach (System.Data.DataRow r in ficndt.Rows)
			{
				lastpoz = ((string)r["cinnost"]).Trim();
				if (!cn.TryGetValue(lastpoz, out col))
				{
					col = new DS_Cinnost(uow);
					col.Kod = lastpoz;
					cn.Add(lastpoz, col);
				}
				col.Nazev = r["nazev"] as string;
				col.Save();
			}

			if (!cn.TryGetValue("", out col))
			{
				col = new DS_Cinnost(uow);
				col.Kod = "";
				col.Nazev = "bez činnosti";
				cn.Add("", col);
				col.Save();
			}
			var cndef = col;
			uow.CommitChanges();


			SupervisorCore.ShowWaitWindow("Pohyby zásob z winklasiku za rok " + zaRok.ToString(), "mažu skladové pohyby ...");

			// Deletes the movements whose date lies in the requested range and commits the
			// deletion before importing. The source query uses the same dtOd and dtDo, so a rerun
			// replaces exactly the months it reloads.
			var coll2 = new XPCollection<DS_PohybProduktu>(uow, DevExpress.Data.Filtering.CriteriaOperator.Parse("Datum.Datum between (?,?)", dtOd, dtDo));
			uow.Delete(coll2);
			uow.CommitChanges();
			SupervisorCore.ShowWaitWindow("Pohyby zásob z winklasiku za rok " + zaRok.ToString(), "importuji skladové pohyby ...");

			if (typDatabase == TypDatabaseProImportEnum.VFP)
			{
				strSql = @"Select YEAR(K0M2.datum) as rok, MONTH(K0M2.datum) as mesic,";
				// The VFP query is assembled in pieces only because the third column depends on
				// the grouping setting: under TypMístoPoložky it is the item's type taken through
				// the O0C7 join.
				if (typSeskupeni == TypSeskupeniDSEnum.TypMístoPoložky)
				{
					strSql += @"O0C7.typ as polozka,";
				}
				else
				{
					strSql += @"K0M2.polozka,";
				}

				// Groups by the first eleven columns: rok, mesic, polozka, ico, misto, oz,
				// dan_skup, dp, sklad, stredisko and cinnost. ico, misto and the address columns
				// come from T0M1A for DL rows and from K0M2P for PR rows. castka_pro multiplies
				// castka_sku by mena_kurs/mena_mnoz whenever that divisor is not zero, otherwise
				// by 1, and subtracts cena2 when kodsd is above 0. dan_skup is non-zero only for
				// DL documents with ceny_sdph set. Rows with a blank dok2_typ or dp are skipped.
				strSql += @"iif(K0M2.dok2_typ='DL',T0M1A.ico,iif(K0M2.dok2_typ='PR',K0M2P.ico,'           ')) as ico,iif(K0M2.dok2_typ='DL',T0M1A.misto,iif(K0M2.dok2_typ='PR',K0M2P.misto,'     ')) as misto,iif(K0M2.dok2_typ='DL',T0M1A.ob_zastup,'     ') as oz,iif(K0M2.dok2_typ='DL' and T0M1A.ceny_sdph,K0M2.dan_skup,cast(0 as int)) as dan_skup,K0M2.dp,K0M2.sklad,K0M2.stredisko,K0M2.cinnost,SUM(K0M2.mn_skut) as mnozstvi,SUM(K0M2.castka_sku*iif(K0M2.dok2_typ='DL' and t0m1a.mena_mnoz<>0,T0M1A.mena_kurs/t0m1a.mena_mnoz,iif(K0M2.dok2_typ='PR' and K0M2P.mena_mnoz<>0,K0M2P.mena_kurs/K0M2P.mena_mnoz,1))-iif(K0M2.kodsd>0,K0M2.cena2,0)) as castka_pro,SUM(k0m2.castka_skl) as castka_skl,MAX(iif(K0M2.dok2_typ='DL',T0M1A.odberatel,iif(K0M2.dok2_typ='PR',K0M2P.dodavatel,''))) as firma,MAX(iif(K0M2.dok2_typ='DL',T0M1A.ulice,iif(K0M2.dok2_typ='PR',K0M2P.ulice,''))) as ulice,MAX(iif(K0M2.dok2_typ='DL',T0M1A.obec,iif(K0M2.dok2_typ='PR',K0M2P.obec,''))) as obec,MAX(iif(K0M2.dok2_typ='DL',T0M1A.psc,iif(K0M2.dok2_typ='PR',K0M2P.psc,''))) as psc,MAX(iif(K0M2.dok2_typ='DL',T0M1A.zeme,iif(K0M2.dok2_typ='PR',K0M2P.zeme,''))) as zeme,MAX(K0M2.text1) as text1 from K0M2 LEFT OUTER JOIN T0M1a on T0M1A.cislo=K0M2.dok2_cislo and K0M2.dok2_typ='DL' LEFT OUTER JOIN K0M2P on K0M2P.cislo=K0M2.dok2_cislo and K0M2.dok2_typ='PR' LEFT OUTER JOIN O0C7 on O0C7.polozka=K0M2.polozka WHERE not K0M2.dok2_typ='  ' AND not K0M2.dp='  ' and K0M2.datum between ? and ? GROUP BY 1,2,3,4,5,6,7,8,9,10,11 ORDER BY 1,2,3,4,5,6,7,8,9,10,11";

			}
			else
			{
				// The SQL Server variant returns no cinnost or dan_skup columns. The loop below
				// therefore reads cinnost and dan_skup only for VFP.
				strSql = @"Select YEAR(K0M2.datum) as rok, MONTH(K0M2.datum) as mesic ,K0M2.polozka,CASE WHEN K0M2.dok2_typ='DL' THEN T0M1A.ico WHEN K0M2.dok2_typ='PR' THEN K0M2P.ico ELSE '' END as ico,CASE WHEN K0M2.dok2_typ='DL' THEN T0M1A.misto WHEN K0M2.dok2_typ='PR' THEN K0M2P.misto ELSE '' END as misto,CASE WHEN K0M2.dok2_typ='DL' THEN T0M1A.zeme  WHEN K0M2.dok2_typ='PR' THEN K0M2P.zeme ELSE '' END as zeme,K0M2.dp,K0M2.sklad,K0M2.stredisko,CASE WHEN K0M2.dok2_typ='DL' THEN T0M1A.ob_zastup ELSE '' END as oz,SUM(K0M2.mn_skut) as mnozstvi,SUM(K0M2.castka_sku*CASE WHEN K0M2.dok2_typ='DL' and t0m1a.mena_mnoz<>0 THEN T0M1A.mena_kurs/t0m1a.mena_mnoz WHEN K0M2.dok2_typ='PR' and K0M2P.mena_mnoz<>0 THEN K0M2P.mena_kurs/K0M2P.mena_mnoz ELSE 1 END) as castka_pro,SUM(k0m2.castka_skl) as castka_skl,MAX(T0M1A.odberatel) as firma,MAX(T0M1A.ulice) as ulice,MAX(T0M1A.obec) as obec,MAX(T0M1A.psc) as psc,MAX(K0M2.text1) as text1 from K0M2 LEFT OUTER JOIN T0M1a on T0M1A.cislo=K0M2.dok2_cislo and K0M2.dok2_typ='DL' LEFT OUTER JOIN K0M2P on K0M2P.cislo=K0M2.dok2_cislo and K0M2.dok2_typ='PR' WHERE K0M2.dok2_typ in ('PR','DL') AND  K0M2.dp in ('10','11','41','42','43','44','50','51','70','81','82','83','84','90') and K0M2.datum between ? and ? GROUP BY YEAR(K0M2.datum), MONTH(K0M2.datum),K0M2.polozka,CASE WHEN K0M2.dok2_typ='DL' THEN T0M1A.ico WHEN K0M2.dok2_typ='PR' THEN K0M2P.ico ELSE '' END,CASE WHEN K0M2.dok2_typ='DL' THEN T0M1A.misto WHEN K0M2.dok2_typ='PR' THEN K0M2P.misto ELSE '' END,CASE WHEN K0M2.dok2_typ='DL' THEN T0M1A.zeme  WHEN K0M2.dok2_typ='PR' THEN K0M2P.zeme ELSE '' END,CASE WHEN K0M2.dok2_typ='DL' THEN T0M1A.ob_zastup ELSE '' END, K0M2.dp,K0M2.sklad,K0M2.stredisko,K0M2.dan_skup ORDER BY 1,2,3,4,5,6,7,8";
			}
			System.Data.OleDb.OleDbCommand rfc = new System.Data.OleDb.OleDbCommand(strSql, conn);
			rfc.Parameters.Add("@p1", System.Data.OleDb.OleDbType.Date).Value = dtOd;
			rfc.Parameters.Add("@p2", System.Data.OleDb.OleDbType.Date).Value = dtDo;
			// A CommandTimeout of 0 lets the aggregation run without a time limit.
			rfc.CommandTimeout = 0;
			System.Data.OleDb.OleDbDataAdapter da = new System.Data.OleDb.OleDbDataAdapter(rfc);
			System.Data.DataTable table = new System.Data.DataTable();
			da.Fill(table);
			int total, count;
			int vl3, vl4, vl5;
			decimal castkapro;
			total = table.Rows.Count;
			count = 0;
			vl5 = 0;
			castkapro = 0;
			int nth = 0;
			foreach (System.Data.DataRow r in table.Rows)
			{
				count++;
				nth++;
				// Every 2000th row first updates the progress text and commits. This bounds how
				// many uncommitted movements the unit of work holds; the first commit comes after
				// 1999 rows.
				if (nth == 2000)
				{
					SupervisorCore.ShowWaitWindow("Pohyby zásob z winklasiku za rok " + zaRok.ToString(), "importuji skladové pohyby ... " + string.Format("{0}/{1}", count, total));
					nth = 0;
					uow.CommitChanges();
				}
				DS_PohybProduktu collcm = new DS_PohybProduktu(uow);
				// The VFP provider returns YEAR() and MONTH() as decimal and SQL Server returns
				// int, so each branch casts the type it receives.
				if (typDatabase == TypDatabaseProImportEnum.VFP)
				{
					vl3 = Convert.ToInt32((decimal)r["rok"]);
					vl4 = (int)(decimal)r["mesic"];

				}
				else
				{
					vl3 = (int)r["rok"];
					vl4 = (int)r["mesic"];

				}
				// A movement is dated at the last day of its month. For example, rok 2016 with
				// mesic 2 gives 1 Mar minus one day = 29 Feb 2016. If that date has no DS_Datum,
				// the movement gets datNull.
				dadat = new DateTime(vl3, vl4, 1);
				dadat = dadat.AddMonths(1);
				maxdat = dadat.AddDays(-1);
				if (datumy.TryGetValue(maxdat, out datum))
				{
					collcm.Datum = datum;
				}
				else
				{
					collcm.Datum = datNull;
				}
				lastfirma = (r["ico"] as string).Trim();
				// An ico not yet known creates a company from the row's aggregated firma, ulice,
				// obec, psc and zeme values, with the same country and post fallbacks as the
				// company import.
				if (!firmy.TryGetValue(lastfirma, out firma))
				{
					firma = new DS_Firma(uow);
					firma.Ico = lastfirma;
					firma.Nazev = r["firma"] as String ?? "";
					firma.Ulice = r["ulice"] as string;
					firma.Obec = r["obec"] as string;

					firma.psc = r["psc"] as string;

					lastzeme = r["zeme"] as string;
					if (!String.IsNullOrWhiteSpace(lastzeme) && zemes.TryGetValue(lastzeme, out zeme))
					{
						firma.Zeme = zeme;
					}
					else
					{
						firma.Zeme = zemedef;
					}

					if (!String.IsNullOrWhiteSpace(firma.psc) && psty.TryGetValue(firma.psc, out posta))
					{
						firma.Posta = posta;
					}
					else
					{
						firma.Posta = postaDef;
					}
					firmy.Add(lastfirma, firma);
					firma.Save();
				}
				lastpota = (r["misto"] as string).Trim();
				// An unknown branch is created with a copy of its company's name, address, psc and
				// post, so every movement ends up with a branch.
				if (!pob.TryGetValue(firma.Ico + lastpota, out pobocka))
				{
					pobocka = new DS_PobockaFirmy(uow);
					pobocka.Firma = firma;
					pobocka.Misto = lastpota;
					pobocka.Nazev = firma.Nazev;
					pobocka.Ulice = firma.Ulice;
					pobocka.Obec = firma.Obec;
					pobocka.psc = firma.psc;
					pobocka.Posta = firma.Posta;
					pob.Add(firma.Ico + lastpota, pobocka);
					pobocka.Save();
				}
				collcm.Pobocka = pobocka;
				s = (r["polozka"] as string).Trim();
				// An unknown item is created with text1 as its name and the default type and
				// material group.
				if (!pol.TryGetValue(s, out polozka))
				{
					polozka = new DS_Polozka(uow);
					polozka.Polozka = s;
					polozka.Nazev = r["text1"] as string;
					polozka.Typ1 = uotypdef;
					polozka.MaterialovaSkupina = msdef;
					pol.Add(s, polozka);
					polozka.Save();
				}
				collcm.Polozka = polozka;
				laststredisko = (r["stredisko"] as string).Trim();
				// An unknown centre is not created; the movement gets the default centre. The
				// warehouse below is handled differently.
				if (ss.TryGetValue(laststredisko, out strex))
				{
					collcm.Stredisko = strex;
				}
				else
				{
					collcm.Stredisko = strdef;
				}
				// The rep code is trimmed and upper-cased to match the keys built during the rep
				// import. A blank or unknown code gives ozdef.
				lastpoz = (r["oz"] as string).Trim().ToUpper();
				if (ozs.TryGetValue(lastpoz, out oz))
				{
					collcm.ObchodniZastupce = oz;
				}
				else
				{
					collcm.ObchodniZastupce = ozdef;
				}
				if (typDatabase == TypDatabaseProImportEnum.VFP)
				{
					laststredisko = (r["cinnost"] as string).Trim();
					if (cn.TryGetValue(laststredisko, out col))
					{
						collcm.Cinnost = col;
					}
					else
					{
						collcm.Cinnost = cndef;
					}
				}
				else
				{
					collcm.Cinnost = cndef;
				}
				lastuoz = (r["dp"] as string).Trim();
				// An unknown movement kind falls back to dpdef (Příjem) rather than being created.
				if (dps.TryGetValue(lastuoz, out dp))
				{
					collcm.DruhPohybu = dp;
				}
				else
				{
					collcm.DruhPohybu = dpdef;
				}
				lastuoz = (r["sklad"] as string).Trim();
				// An unknown warehouse code is created on the fly with no name, and the movement
				// always refers to it.
				if (!skl.TryGetValue(lastuoz, out sklad))
				{
					sklad = new DS_Sklad(uow);
					sklad.Kod = lastuoz;
					skl.Add(lastuoz, sklad);
					sklad.Save();
				}
				collcm.Sklad = sklad;

				collcm.Mnozstvi = (double)(decimal)r["mnozstvi"];

				collcm.CastkaSklad = (decimal)r["castka_skl"];
				castkapro = (decimal)r["castka_pro"];
				// dan_skup is read only from the VFP result. A value above 0 turns the aggregated
				// amount into a net amount at the month-end date through oddanitcastku; 0 keeps
				// castka_pro as it is.
				vl5 = typDatabase == TypDatabaseProImportEnum.VFP ? Convert.ToInt16((decimal)r["dan_skup"]) : 0;
				if (vl5 > 0)
				{
					castkapro = oddanitcastku(castkapro, vl5, maxdat);
				}
				collcm.Castka = castkapro;
				collcm.Save();
			}
			// Commits the rows processed since the last 2000-row commit.
			uow.CommitChanges();
		}
		/// <summary>
		/// Rebuilds one year's stock movements in the caller's session from two VFP containers:
		/// alvilia.dbc for code lists and wksklad.dbc for items and the K2M2 movements. Objects are
		/// only constructed and linked; this method calls no Save or commit, so the caller's
		/// handling of session decides what is stored.
		/// </summary>
		public void AktualizujPohybyProduktuPodleWinklasikDatasklad(int zaRok, string cestaAlviliaDbc, string cestaWKSkladDbc, Session session)
		{
			string lastfirma, lastpoz, lastsklad, laststredisko, lastpota, lastDruhPohybu;
			DS_Firma firma;
			DS_PobockaFirmy pobocka;
			DS_Zeme zeme;
			DS_Polozka polozka;
			DS_TypPolozky1 typ;
			DS_Sklad sklad;
			DS_Stredisko strex;
			DS_Cinnost col;
			DS_DruhPohybu dp;
			// Despite their names, both variables hold full VFP connection strings. Every adapter
			// gets a new, closed connection, which Fill opens and closes around its own read.
			string wk_server = string.Format("Provider=VFPOLEDB.1;Data Source={0}\\alvilia.dbc", cestaAlviliaDbc.Trim());
			string wk_db = string.Format("Provider=VFPOLEDB.1;Data Source={0}\\wksklad.dbc", cestaWKSkladDbc.Trim());

			DateTime dtOd = new DateTime(zaRok, 1, 1);
			DateTime dtDo = new DateTime(zaRok, 12, 31);

			var zemes = new Dictionary<string, DS_Zeme>();
			foreach (DS_Zeme z in new XPCollection<DS_Zeme>(session, true))
			{
				if (!zemes.ContainsKey(z.Kod))
				{
					zemes.Add(z.Kod, z);
				}
			}

			System.Data.OleDb.OleDbDataAdapter adap = new System.Data.OleDb.OleDbDataAdapter(new System.Data.OleDb.OleDbCommand("Select a0c4.kod, a0c4.nazev, a0c4.typ from A0C4", new System.Data.OleDb.OleDbConnection(wk_server)));
			System.Data.DataTable dt = new System.Data.DataTable();
			adap.Fill(dt);


			foreach (System.Data.DataRow r in dt.Rows)
			{
				// Here codes are used exactly as read, without Trim, both as dictionary keys and
				// as stored values.
				lastpoz = (string)r["kod"];
				if (!zemes.TryGetValue(lastpoz, out zeme))
				{
					zeme = new DS_Zeme(session);
					zeme.Kod = lastpoz;
					zeme.Nazev = r["nazev"] as string;
					int typZeme = (int)(decimal)r["typ"];
					zeme.Typ = DS_Zeme.TypZemeDSEnum.Tuzemsko;
					if (typZeme == 3)
					{
						zeme.Typ = DS_Zeme.TypZemeDSEnum.TřetíZemě;
					}
					else if (typZeme == 3)
					{
						zeme.Typ = DS_Zeme.TypZemeDSEnum.EvropskáUnie;

					}
					zemes.Add(lastpoz, zeme);
				}


			}
			var firmy = new Dictionary<string, DS_Firma>();
			foreach (DS_Firma f in new XPCollection<DS_Firma>(session, true))
			{
				if (!firmy.ContainsKey(f.Ico))
				{
					firmy.Add(f.Ico, f);
				}
			}

			System.Data.OleDb.OleDbDataAdapter fi = new System.Data.OleDb.OleDbDataAdapter(new System.Data.OleDb.OleDbCommand("Select o0c1.ico, o0c1.nazev, o0c1.nazev1, o0c1.ulice, o0c1.psc, o0c1.obec, left(o0c1.zeme,2) as zeme from O0C1", new System.Data.OleDb.OleDbConnection(wk_server)));
			System.Data.DataTable fidt = new System.Data.DataTable();

			fi.Fill(fidt);


			foreach (System.Data.DataRow r in fidt.Rows)
			{
				lastfirma = (string)r["ico"];
				if (!firmy.TryGetValue(lastfirma, out firma))
				{
					firma = new DS_Firma(session);
					firma.Ico = lastfirma;
					firmy.Add(lastfirma, firma);
				}
				firma.Nazev = r["nazev"] as String ?? "";

				firma.Ulice = r["ulice"] as string;

				firma.Obec = r["obec"] as string;


				firma.psc = r["psc"] as string;

				lastpoz = r["zeme"] as string;
				// The company's country is set only when a match is found; otherwise its existing
				// country is kept. No post is assigned in this method.
				if (!String.IsNullOrWhiteSpace(lastpoz) && zemes.TryGetValue(lastpoz, out zeme))
				{
					firma.Zeme = zeme;
				}
			}

			var pob = new Dictionary<string, DS_PobockaFirmy>();
			foreach (DS_PobockaFirmy f in new XPCollection<DS_PobockaFirmy>(session, true))
			{
				// Branch keys are built from trimmed Ico and Misto here, and the lookups below
				// trim both parts the same way.
				if (!pob.ContainsKey(f.Firma.Ico.Trim() + f.Misto.Trim()))
				{
					pob.Add(f.Firma.Ico.Trim() + f.Misto.Trim(), f);
				}
			}
			System.Data.OleDb.OleDbDataAdapter fipo = new System.Data.OleDb.OleDbDataAdapter(new System.Data.OleDb.OleDbCommand("Select O0C1b.ico, O0C1b.misto, O0C1b.nazev, O0C1b.nazev1, O0C1b.ulice, O0C1b.psc, O0C1b.obec from O0C1b", new System.Data.OleDb.OleDbConnection(wk_server)));
			System.Data.DataTable fipodt = new System.Data.DataTable();

			fipo.Fill(fipodt);


			foreach (System.Data.DataRow r in fipodt.Rows)
			{
				lastfirma = (string)r["ico"];
				if (!firmy.TryGetValue(lastfirma, out firma))
				{
					firma = new DS_Firma(session);
					firma.Ico = lastfirma;
					firma.Nazev = r["nazev"] as String ?? "";
					firma.Ulice = r["ulice"] as string;
					firma.Obec = r["obec"] as string;
					firma.psc = r["psc"] as string;
					firmy.Add(lastfirma, firma);
				}
				lastpoz = (string)r["misto"];
				if (!pob.TryGetValue(lastfirma.Trim() + lastpoz.Trim(), out pobocka))
				{
					pobocka = new DS_PobockaFirmy(session);
					pobocka.Firma = firma;
					pobocka.Misto = lastpoz;
					pob.Add(lastfirma.Trim() + lastpoz.Trim(), pobocka);
				}
				pobocka.Nazev = r["nazev"] as string;
				pobocka.Ulice = r["ulice"] as string;
				pobocka.Obec = r["obec"] as string;
				pobocka.psc = r["psc"] as string;
			}
			var els = new XPCollection<DS_TypPolozky1>(session, true);
			var tp = new Dictionary<string, DS_TypPolozky1>();
			foreach (DS_TypPolozky1 t in els)
			{
				if (!tp.ContainsKey(t.Typ))
				{
					tp.Add(t.Typ, t);
				}
			}
			System.Data.OleDb.OleDbDataAdapter fiu = new System.Data.OleDb.OleDbDataAdapter(new System.Data.OleDb.OleDbCommand("Select o0c9a.typ, o0c9a.nazev from O0C9A", new System.Data.OleDb.OleDbConnection(wk_server)));
			System.Data.DataTable fiudt = new System.Data.DataTable();

			fiu.Fill(fiudt);
			foreach (System.Data.DataRow r in fiudt.Rows)
			{
				lastpoz = (string)r["typ"];
				if (!tp.TryGetValue(lastpoz, out typ))
				{
					typ = new DS_TypPolozky1(session);
					typ.Typ = lastpoz;
					typ.Nazev = r["nazev"] as string;
					tp.Add(lastpoz, typ);
				}
			}

			var pols = new XPCollection<DS_Polozka>(session, true);
			var pol = new Dictionary<string, DS_Polozka>();
			foreach (DS_Polozka p in pols)
			{
				if (!pol.ContainsKey(p.Polozka))
				{
					pol.Add(p.Polozka, p);
				}
			}

			System.Data.OleDb.OleDbDataAdapter fipo2 = new System.Data.OleDb.OleDbDataAdapter(new System.Data.OleDb.OleDbCommand("Select o0c7.polozka,o0c7.nazev,o0c7.typ from O0C7", new System.Data.OleDb.OleDbConnection(wk_server)));
			System.Data.DataTable fipo2dt = new System.Data.DataTable();

			fipo2.Fill(fipo2dt);
			foreach (System.Data.DataRow r in fipo2dt.Rows)
			{
				lastpoz = (string)r["polozka"];
				if (!pol.TryGetValue(lastpoz, out polozka))
				{
					polozka = new DS_Polozka(session);
					polozka.Polozka = lastpoz;
					polozka.Nazev = r["nazev"] as String;
					lastpota = r["typ"] as string;
					if (tp.TryGetValue(lastpota, out typ))
					{
						polozka.Typ1 = typ;
					}
					pol.Add(lastpoz, polozka);

				}
			}
			// A second item source: O2C7 in wksklad.dbc adds only codes that neither the store nor
			// O0C7 already provided.
			System.Data.OleDb.OleDbDataAdapter fiwkp = new System.Data.OleDb.OleDbDataAdapter(new System.Data.OleDb.OleDbCommand("Select o2c7.polozka,o2c7.nazev,o2c7.typ from O2C7", new System.Data.OleDb.OleDbConnection(wk_db)));
			System.Data.DataTable fiwkpdt = new System.Data.DataTable();

			fiwkp.Fill(fiwkpdt);
			foreach (System.Data.DataRow r in fiwkpdt.Rows)
			{
				lastpoz = (string)r["polozka"];
				if (!pol.TryGetValue(lastpoz, out polozka))
				{
					polozka = new DS_Polozka(session);
					polozka.Polozka = lastpoz;
					polozka.Nazev = r["nazev"] as String;
					lastpota = r["typ"] as string;
					if (tp.TryGetValue(lastpota, out typ))
					{
						polozka.Typ1 = typ;
					}
					pol.Add(lastpoz, polozka);
				}
			}

			var sklads = new XPCollection<DS_Sklad>(session, true);
			var skl = new Dictionary<string, DS_Sklad>();
			foreach (DS_Sklad s1 in sklads)
			{
				if (!skl.ContainsKey(s1.Kod))
				{
					skl.Add(s1.Kod, s1);
				}
			}
			System.Data.OleDb.OleDbDataAdapter fik = new System.Data.OleDb.OleDbDataAdapter(new System.Data.OleDb.OleDbCommand("Select k0c3.sklad, k0c3.nazev from k0c3", new System.Data.OleDb.OleDbConnection(wk_server)));
			System.Data.DataTable fikdt = new System.Data.DataTable();

			fik.Fill(fikdt);
			foreach (System.Data.DataRow r in fikdt.Rows)
			{
				lastpoz = (string)r["sklad"];
				if (!skl.TryGetValue(lastpoz, out sklad))
				{
					sklad = new DS_Sklad(session);
					sklad.Kod = lastpoz;
					sklad.Nazev = r["nazev"] as string;
					skl.Add(lastpoz, sklad);
				}
			}
			var dps = new XPCollection<DS_DruhPohybu>(session, true);
			var dpss = new Dictionary<string, DS_DruhPohybu>();
			foreach (DS_DruhPohybu d in dps)
			{
				if (!dpss.ContainsKey(d.Kod))
				{
					dpss.Add(d.Kod, d);
				}
			}
			System.Data.OleDb.OleDbDataAdapter fidp = new System.Data.OleDb.OleDbDataAdapter(new System.Data.OleDb.OleDbCommand("Select k0c1.dp, k0c1.nazev from k0c1", new System.Data.OleDb.OleDbConnection(wk_server)));
			System.Data.DataTable fidpdt = new System.Data.DataTable();

			fidp.Fill(fidpdt);
			foreach (System.Data.DataRow r in fidpdt.Rows)
			{
				lastpota = (string)r["dp"];
				if (!dpss.TryGetValue(lastpota, out dp))
				{
					dp = new DS_DruhPohybu(session);
					dp.Kod = lastpota;
					dp.Nazev = r["nazev"] as string;
					dpss.Add(lastpota, dp);
				}
			}

			var strs = new XPCollection<DS_Stredisko>(session, true);
			var ss = new Dictionary<string, DS_Stredisko>();
			foreach (DS_Stredisko s1 in strs)
			{
				if (!ss.ContainsKey(s1.Kod))
				{
					ss.Add(s1.Kod, s1);
				}
			}

			System.Data.OleDb.OleDbDataAdapter fiss = new System.Data.OleDb.OleDbDataAdapter(new System.Data.OleDb.OleDbCommand("Select u0c1.stredisko, u0c1.nazev from u0c1", new System.Data.OleDb.OleDbConnection(wk_server)));
			System.Data.DataTable fissdt = new System.Data.DataTable();

			fiss.Fill(fissdt);


			foreach (System.Data.DataRow r in fissdt.Rows)
			{
				lastpoz = (string)r["stredisko"];
				if (!ss.TryGetValue(lastpoz, out strex))
				{
					strex = new DS_Stredisko(session);
					strex.Kod = lastpoz;
					ss.Add(lastpoz, strex);
				}
				strex.Nazev = r["nazev"] as string;
			}


			var cn2 = new XPCollection<DS_Cinnost>(session, true);
			var strdef1 = new Dictionary<string, DS_Cinnost>();
			foreach (DS_Cinnost s1 in cn2)
			{
				if (!strdef1.ContainsKey(s1.Kod))
				{
					strdef1.Add(s1.Kod, s1);
				}
			}

			System.Data.OleDb.OleDbDataAdapter fis1 = new System.Data.OleDb.OleDbDataAdapter(new System.Data.OleDb.OleDbCommand("Select u0c2.cinnost, u0c2.nazev from u0c2", new System.Data.OleDb.OleDbConnection(wk_server)));
			System.Data.DataTable fisdt = new System.Data.DataTable();

			fis1.Fill(fisdt);


			foreach (System.Data.DataRow r in fisdt.Rows)
			{
				lastpoz = (string)r["cinnost"];
				if (!strdef1.TryGetValue(lastpoz, out col))
				{
					col = new DS_Cinnost(session);
					col.Kod = lastpoz;
					strdef1.Add(lastpoz, col);
				}
				col.Nazev = r["nazev"] as string;
			}


			// Removes the movements dated within the calendar year and purges them before K2M2
			// rows are added.
			var coll2 = new XPCollection<DS_PohybProduktu>(session, DevExpress.Data.Filtering.CriteriaOperator.Parse("Datum between (?,?)", dtOd, dtDo));
			session.Delete(coll2);
			session.PurgeDeletedObjects();


			// K2M2 already holds per-month aggregates, so rows are taken as they are, filtered by
			// the integer rok parameter.
			var cmd = new System.Data.OleDb.OleDbCommand("Select K2M2.rok, K2M2.mesic, K2M2.polozka,K2M2.ico, K2M2.misto,K2M2.dp,K2M2.sklad,K2M2.stredisko,K2M2.cinnost,K2M2.mnozstvi,K2M2.castka_pro,K2M2.castka_skl from K2M2 WHERE K2M2.rok=? ORDER BY 1,2,3,4,5,6,7,8,9", new System.Data.OleDb.OleDbConnection(wk_db));
			cmd.Parameters.Add("@p1", System.Data.OleDb.OleDbType.Integer).Value = zaRok;


			System.Data.OleDb.OleDbDataAdapter fiwk = new System.Data.OleDb.OleDbDataAdapter(cmd);
			System.Data.DataTable fiwkdt = new System.Data.DataTable();
			fiwk.Fill(fiwkdt);
			foreach (System.Data.DataRow r in fiwkdt.Rows)
			{
				DS_PohybProduktu collcm = new DS_PohybProduktu(session);
				int vl3 = Convert.ToInt32((decimal)r["rok"]);
				int vl4 = (int)(decimal)r["mesic"];
				DateTime dadat = new DateTime(vl3, vl4, 1);
				dadat = dadat.AddMonths(1);
				DateTime maxdat = dadat.AddDays(-1);
				lastfirma = r["ico"] as string;
				// An ico not found among the companies creates a placeholder company named
				// "Nenalezena".
				if (!firmy.TryGetValue(lastfirma, out firma))
				{
					firma = new DS_Firma(session);
					firma.Ico = lastfirma;
					firmy.Add(lastfirma, firma);
					firma.Nazev = "Nenalezena";
				}
				lastpota = r["misto"] as string;
				// A branch is attached only when misto is non-blank and the company-plus-misto key
				// exists. No branch is created here.
				if (!String.IsNullOrWhiteSpace(lastpota) && pob.TryGetValue((firma.Ico.Trim() + lastpota.Trim()), out pobocka))
				{
					collcm.Pobocka = pobocka;
				}
				lastpoz = r["polozka"] as string;
				if (!pol.TryGetValue(lastpoz, out polozka))
				{
					polozka = new DS_Polozka(session);
					polozka.Polozka = lastpoz;
					// The K2M2 query selects no text1 column, so Columns.Contains is false and new
					// items get a null name.
					polozka.Nazev = r.Table.Columns.Contains("text1") ? r["text1"] as string : null;
					pol.Add(lastpoz, polozka);

				}
				collcm.Polozka = polozka;
				laststredisko = r["stredisko"] as string;
				// Centre and activity are set only when the code is non-blank and known; otherwise
				// the movement leaves them unset rather than using a default.
				if (!String.IsNullOrWhiteSpace(laststredisko) && ss.TryGetValue(laststredisko, out strex))
				{
					collcm.Stredisko = strex;
				}
				laststredisko = r["cinnost"] as string;
				if (!String.IsNullOrWhiteSpace(laststredisko) && strdef1.TryGetValue(laststredisko, out col))
				{
					collcm.Cinnost = col;
				}
				lastDruhPohybu = r["dp"] as string;
				// A new movement kind gets its direction by the same string comparison with "50"
				// as in the other movement import.
				if (!dpss.TryGetValue(lastDruhPohybu, out dp))
				{
					dp = new DS_DruhPohybu(session);
					dp.Kod = lastDruhPohybu;
					if (String.Compare(lastDruhPohybu, "50") < 0)
					{
						dp.SmerPohybu = DS_SmerPohybuProduktuEnum.Příjem;
					}
					else
					{
						dp.SmerPohybu = DS_SmerPohybuProduktuEnum.Výdej;

					}
					dpss.Add(lastDruhPohybu, dp);
				}
				collcm.DruhPohybu = dp;
				lastsklad = r["sklad"] as string;
				if (!skl.TryGetValue(lastsklad, out sklad))
				{
					sklad = new DS_Sklad(session);
					sklad.Kod = lastsklad;
					skl.Add(lastsklad, sklad);

				}
				collcm.Sklad = sklad;

				collcm.Mnozstvi = (double)(decimal)r["mnozstvi"];

				collcm.CastkaSklad = (decimal)r["castka_skl"];

				collcm.Castka = (decimal)r["castka_pro"];
			}
		}
		/// <summary>
		/// Marks all warehouse data in the session as deleted. Movements go first, then branches
		/// before companies, and the code lists after that, so dependents are removed before the
		/// objects they reference. No commit is made here.
		/// </summary>
		public void VymazatKompletDatovySklad(Session session)
		{
			var collCm = new XPCollection<DS_PohybProduktu>(session);
			session.Delete(collCm);
			var collPo = new XPCollection<DS_PobockaFirmy>(session, true);
			session.Delete(collPo);
			var collFi = new XPCollection<DS_Firma>(session, true);
			session.Delete(collFi);
			var collZe = new XPCollection<DS_Zeme>(session, true);
			session.Delete(collZe);
			var collPol = new XPCollection<DS_Polozka>(session, true);
			session.Delete(collPol);
			var collUoTyp = new XPCollection<DS_TypPolozky1>(session, true);
			session.Delete(collUoTyp);
			var collMs = new XPCollection<DS_MaterialovaSkupina>(session, true);
			session.Delete(collMs);
			var collSkl = new XPCollection<DS_Sklad>(session, true);
			session.Delete(collSkl);
			var collDp = new XPCollection<DS_DruhPohybu>(session, true);
			session.Delete(collDp);
			var collStr = new XPCollection<DS_Stredisko>(session, true);
			session.Delete(collStr);
			var col3b = new XPCollection<DS_Cinnost>(session, true);
			session.Delete(col3b);
		}
		/// <summary>
		/// Seeds districts, regions and post offices from two embedded resources. The post with an
		/// empty Psc that it ensures at the end is the one both import methods require.
		/// </summary>
		public static void NactiOkresyKrajePosty()
		{
			using (var uow = new DatovyProstor())
			{
				var col = new XPCollection<DS_Okres>(uow);
				var col2 = new XPCollection<DS_Kraj>(uow);
				XElement xDoc = XElement.Parse(Resources.obce);
				int i = 0;
				DS_Okres okres;
				foreach (XElement xElement in xDoc.Elements("oblast"))
				{
					// An oblast with an okres attribute names its district and its kraj. One
					// without it uses its nazev for both district and region, and PRAHA in any
					// letter case becomes "Hlavní město Praha".
					var att = xElement.Attribute("okres");
					string nazev = "";
					string nazevkraj = "";
					if (att != null)
					{
						nazev = att.Value;
						nazevkraj = xElement.Attribute("kraj").Value;
					}
					else
					{
						var nazev2 = xElement.Attribute("nazev").Value;
						if (nazev2.ToUpper() == "PRAHA")
						{
							nazev2 = "Hlavní město Praha";
						}
						nazev = nazev2;
						nazevkraj = nazev2;
					}
					nazev = nazev.ToFirstUpper();
					nazevkraj = nazevkraj.ToFirstUpper();
					// Find-or-create by filtered name. The filter narrows the collection so col[0]
					// is either the existing district or the one just added, and the filter is
					// cleared again before the next element.
					col.Filter = new BinaryOperator("Nazev", nazev);
					if (col.Count == 0)
					{
						col.Add(new DS_Okres(uow) { Nazev = nazev });
						i++;
					}
					okres = col[0];
					// A region is looked up and assigned only for a district that has none yet, so
					// a district keeps the region of its first oblast.
					if (okres.Kraj == null)
					{
						col2.Filter = new BinaryOperator("Nazev", nazevkraj);
						if (col2.Count == 0)
						{
							col2.Add(new DS_Kraj(uow) { Nazev = nazevkraj });
							i++;
						}
						okres.Kraj = col2[0];
					}
					col.Filter = null;
					col2.Filter = null;
					// i counts newly added districts and regions; every 1000 additions are
					// committed.
					if (i >= 1000)
					{
						uow.CommitChanges();
						i = 0;
					}
				}
				// Ensures a region and a district with empty names, links them, and keeps that
				// district in okres as the fallback for posts.
				col2.Filter = new BinaryOperator("Nazev", "");
				if (col2.Count == 0)
				{
					col2.Add(new DS_Kraj(uow) { Nazev = "" });
				}
				col.Filter = new BinaryOperator("Nazev", "");
				if (col.Count == 0)
				{
					col.Add(new DS_Okres(uow) { Nazev = "" });
				}
				col[0].Kraj = col2[0];
				okres = col[0];
				col.Filter = null;
				col2.Filter = null;
				uow.CommitChanges();
				var psrrs = Resources.psc;
				// Each line of the psc resource is tab-separated. Field 1 becomes Psc, field 2 the
				// name, field 5 the municipality, and field 4 is the district name used for the
				// lookup.
				foreach (var polozkaRadky in psrrs.Split(new string[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries))
				{
					var dadrp = polozkaRadky.Split(new string[] { "\t" }, StringSplitOptions.None);
					i++;
					var psk = new DS_Posta(uow);
					psk.Psc = dadrp[1];
					psk.Nazev = dadrp[2];
					psk.Obec = dadrp[5];
					col.Filter = new BinaryOperator("Nazev", dadrp[4]);
					// A district is linked only when exactly one has that name; no match, or
					// several, gives the blank district.
					if (col.Count == 1)
					{
						psk.Okres = col[0];
					}
					else
					{
						psk.Okres = okres;
					}
					col.Filter = null;
					if (i >= 1000)
					{
						uow.CommitChanges();
						i = 0;
					}
					uow.CommitChanges();
				}
				// Adds the empty-Psc post only if the resource did not already supply one.
				if (uow.Query<DS_Posta>().FirstOrDefault(p => p.Psc == "") == null)
				{
					var psk = new DS_Posta(uow);
					psk.Psc = "";
					psk.Okres = okres;
					uow.CommitChanges();
				}

			}
		}
		/// <summary>
		/// Inserts the account classes 0–9 and their two-digit groups, each group linked to its
		/// class. No existing rows are checked, so every call adds another full set. The account
		/// import matches groups by Kod.
		/// </summary>
		[GodFunction]
		public static void NaplnUctoveTridySkupinyDS()
		{

			using (var uow = new DatovyProstor<DS_UctovaSkupina>(null, true))
			{
				DS_UctovaTrida t0 = new DS_UctovaTrida(uow) { Kod = "0", Nazev = "Dlouhodobý majetek" };
				DS_UctovaSkupina t01 = new DS_UctovaSkupina(uow);
				t01.Kod = "01";
				t01.Nazev = "Dlouhodobý nehmotný majetek";
				t01.Trida = t0;
				DS_UctovaSkupina t02 = new DS_UctovaSkupina(uow);
				t02.Kod = "02";
				t02.Nazev = "Dlouhodobý hmotný majetek odepisovaný";
				t02.Trida = t0;
				DS_UctovaSkupina t03 = new DS_UctovaSkupina(uow);
				t03.Kod = "03";
				t03.Nazev = "Dlouhodobý hmotný majetek neodepisovaný";
				t03.Trida = t0;
				DS_UctovaSkupina t04 = new DS_UctovaSkupina(uow);
				t04.Kod = "04";
				t04.Nazev = "Nedokončený dlouhodobý majetek";
				t04.Trida = t0;
				DS_UctovaSkupina t05 = new DS_UctovaSkupina(uow);
				t05.Kod = "05";
				t05.Nazev = "Poskytnuté zálohy na dlouhodobý hmotný majetek";
				t05.Trida = t0;
				DS_UctovaSkupina t06 = new DS_UctovaSkupina(uow);
				t06.Kod = "06";
				t06.Nazev = "Dlouhodobý finanční majetek";
				t06.Trida = t0;
				DS_UctovaSkupina t07 = new DS_UctovaSkupina(uow);
				t07.Kod = "07";
				t07.Nazev = "Oprávky k dlouhodobému nehmotnému majetku";
				t07.Trida = t0;
				DS_UctovaSkupina t08 = new DS_UctovaSkupina(uow);
				t08.Kod = "08";
				t08.Nazev = "Oprávky k dlouhodobému hmotnému majetku";
				t08.Trida = t0;
				DS_UctovaSkupina t09 = new DS_UctovaSkupina(uow);
				t09.Kod = "09";
				t09.Nazev = "Opravné položky k dlouhodobému majetku";
				t09.Trida = t0;


				DS_UctovaTrida t1 = new DS_UctovaTrida(uow) { Kod = "1", Nazev = "Zásoby" };
				DS_UctovaSkupina t11 = new DS_UctovaSkupina(uow);
				t11.Kod = "11";
				t11.Nazev = "Materiál";
				t11.Trida = t1;
				DS_UctovaSkupina t12 = new DS_UctovaSkupina(uow);
				t12.Kod = "12";
				t12.Nazev = "Zásoby vlastní výroby";
				t12.Trida = t1;
				DS_UctovaSkupina t13 = new DS_UctovaSkupina(uow);
				t13.Kod = "13";
				t13.Nazev = "Zboží";
				t13.Trida = t1;
				DS_UctovaSkupina t15 = new DS_UctovaSkupina(uow);
				t15.Kod = "15";
				t15.Nazev = "Poskytnuté zálohy na zásoby";
				t15.Trida = t1;
				DS_UctovaSkupina t19 = new DS_UctovaSkupina(uow);
				t19.Kod = "19";
				t19.Nazev = "Opravné položky k zásobám";
				t19.Trida = t1;


				DS_UctovaTrida t2 = new DS_UctovaTrida(uow) { Kod = "2", Nazev = "Krátkodobý fianační majetek" };
				DS_UctovaSkupina t21 = new DS_UctovaSkupina(uow);
				t21.Kod = "21";
				t21.Nazev = "Peníze";
				t21.Trida = t2;
				DS_UctovaSkupina t22 = new DS_UctovaSkupina(uow);
				t22.Kod = "22";
				t22.Nazev = "Účty v bankách";
				t22.Trida = t2;
				DS_UctovaSkupina t23 = new DS_UctovaSkupina(uow);
				t23.Kod = "23";
				t23.Nazev = "Krátkodobé bankovní úvěry";
				t23.Trida = t2;
				DS_UctovaSkupina t24 = new DS_UctovaSkupina(uow);
				t24.Kod = "24";
				t24.Nazev = "Krátkodobé finanční výpomoci";
				t24.Trida = t2;
				DS_UctovaSkupina t25 = new DS_UctovaSkupina(uow);
				t25.Kod = "25";
				t25.Nazev = "Krátkodobé cenné papíry a podíly a pořízovaný krátkodobý finanční majetek";
				t25.Trida = t2;
				DS_UctovaSkupina t26 = new DS_UctovaSkupina(uow);
				t26.Kod = "26";
				t26.Nazev = "Převod mezi finančními účty";
				t26.Trida = t2;
				DS_UctovaSkupina t29 = new DS_UctovaSkupina(uow);
				t29.Kod = "29";
				t29.Nazev = "Opravné položky ke krátkodobému finančnímu majetku";
				t29.Trida = t2;


				DS_UctovaTrida t3 = new DS_UctovaTrida(uow) { Kod = "3", Nazev = "Zúčtovací vztahy" };
				DS_UctovaSkupina t31 = new DS_UctovaSkupina(uow);
				t31.Kod = "31";
				t31.Nazev = "Pohledávky";
				t31.Trida = t3;
				DS_UctovaSkupina t32 = new DS_UctovaSkupina(uow);
				t32.Kod = "32";
				t32.Nazev = "Závazky krátkodobé";
				t32.Trida = t3;
				DS_UctovaSkupina t33 = new DS_UctovaSkupina(uow);
				t33.Kod = "33";
				t33.Nazev = "Zúčtování se zaměstnanci a institucemi";
				t33.Trida = t3;
				DS_UctovaSkupina t34 = new DS_UctovaSkupina(uow);
				t34.Kod = "34";
				t34.Nazev = "Zúčtování daní a dotací";
				t34.Trida = t3;
				DS_UctovaSkupina t35 = new DS_UctovaSkupina(uow);
				t35.Kod = "35";
				t35.Nazev = "Pohledávky za společníky, za účastníky sdružení a za členy družstva";
				t35.Trida = t3;
				DS_UctovaSkupina t36 = new DS_UctovaSkupina(uow);
				t36.Kod = "36";
				t36.Nazev = "Závazky ke společníkům, k účastníkům sdružení a ke členům družstva";
				t36.Trida = t3;
				DS_UctovaSkupina t37 = new DS_UctovaSkupina(uow);
				t37.Kod = "37";
				t37.Nazev = "Jiné pohledávky a závazky";
				t37.Trida = t3;
				DS_UctovaSkupina t38 = new DS_UctovaSkupina(uow);
				t38.Kod = "38";
				t38.Nazev = "Přechodné účty aktiv a pasiv";
				t38.Trida = t3;
				DS_UctovaSkupina t39 = new DS_UctovaSkupina(uow);
				t39.Kod = "39";
				t39.Nazev = "Opravná položka k zúčtovacím vztahům a vnitřní zúčtování ";
				t39.Trida = t3;

				DS_UctovaTrida t4 = new DS_UctovaTrida(uow) { Kod = "4", Nazev = "Kapitálové účty a dlouhodobé závazky" };
				DS_UctovaSkupina t41 = new DS_UctovaSkupina(uow);
				t41.Kod = "41";
				t41.Nazev = "Základní kapitál a kapitálové fondy";
				t41.Trida = t4;
				DS_UctovaSkupina t42 = new DS_UctovaSkupina(uow);
				t42.Kod = "42";
				t42.Nazev = "Rezervní fondy, nedělitelný fond a ostatní fondy ze zisku a převedené výsledky hospodaření";
				t42.Trida = t4;
				DS_UctovaSkupina t43 = new DS_UctovaSkupina(uow);
				t43.Kod = "43";
				t43.Nazev = "Výsledek hospodaření";
				t43.Trida = t4;
				DS_UctovaSkupina t45 = new DS_UctovaSkupina(uow);
				t45.Kod = "45";
				t45.Nazev = "Rezervy";
				t45.Trida = t4;
				DS_UctovaSkupina t46 = new DS_UctovaSkupina(uow);
				t46.Kod = "46";
				t46.Nazev = "Dlouhodobé bankovní úvěry";
				t46.Trida = t4;
				DS_UctovaSkupina t47 = new DS_UctovaSkupina(uow);
				t47.Kod = "47";
				t47.Nazev = "Dlouhodobé závazky ";
				t47.Trida = t4;
				DS_UctovaSkupina t48 = new DS_UctovaSkupina(uow);
				t48.Kod = "48";
				t48.Nazev = "Odložený daňový závazek a pohledávka";
				t48.Trida = t4;
				DS_UctovaSkupina t49 = new DS_UctovaSkupina(uow);
				t49.Kod = "49";
				t49.Nazev = "Individuální podnikatel";
				t49.Trida = t4;


				DS_UctovaTrida t5 = new DS_UctovaTrida(uow) { Kod = "5", Nazev = "Náklady" };
				DS_UctovaSkupina t50 = new DS_UctovaSkupina(uow);
				t50.Kod = "50";
				t50.Nazev = "Spotřebované nákupy";
				t50.Trida = t5;
				DS_UctovaSkupina t51 = new DS_UctovaSkupina(uow);
				t51.Kod = "51";
				t51.Nazev = "Služby";
				t51.Trida = t5;
				DS_UctovaSkupina t52 = new DS_UctovaSkupina(uow);
				t52.Kod = "52";
				t52.Nazev = "Osobní náklady";
				t52.Trida = t5;
				DS_UctovaSkupina t53 = new DS_UctovaSkupina(uow);
				t53.Kod = "53";
				t53.Nazev = "Daně a poplatky";
				t53.Trida = t5;
				DS_UctovaSkupina t54 = new DS_UctovaSkupina(uow);
				t54.Kod = "54";
				t54.Nazev = "Jiné provozní náklady";
				t54.Trida = t5;
				DS_UctovaSkupina t55 = new DS_UctovaSkupina(uow);
				t55.Kod = "55";
				t55.Nazev = "Odpisy, rezervy, komplexní náklady příštích období a opravné položky v provozní oblasti";
				t55.Trida = t5;
				DS_UctovaSkupina t56 = new DS_UctovaSkupina(uow);
				t56.Kod = "56";
				t56.Nazev = "Finanční náklady";
				t56.Trida = t5;
				DS_UctovaSkupina t57 = new DS_UctovaSkupina(uow);
				t57.Kod = "57";
				t57.Nazev = "Rezervy a opravné položky ve finanční oblasti";
				t57.Trida = t5;
				DS_UctovaSkupina t58 = new DS_UctovaSkupina(uow);
				t58.Kod = "58";
				t58.Nazev = "Mimořádné náklady";
				t58.Trida = t5;
				DS_UctovaSkupina t59 = new DS_UctovaSkupina(uow);
				t59.Kod = "59";
				t59.Nazev = "Daně z příjmů, převodové účty a rezerva na daň z příjmů";
				t59.Trida = t5;

				DS_UctovaTrida t6 = new DS_UctovaTrida(uow) { Kod = "6", Nazev = "Výnosy" };
				DS_UctovaSkupina t60 = new DS_UctovaSkupina(uow);
				t60.Kod = "60";
				t60.Nazev = "Tržby za vlastní výkony a zboží";
				t60.Trida = t6;
				DS_UctovaSkupina t61 = new DS_UctovaSkupina(uow);
				t61.Kod = "61";
				t61.Nazev = "Změny stavu zásob vlastní činnosti";
				t61.Trida = t6;
				DS_UctovaSkupina t62 = new DS_UctovaSkupina(uow);
				t62.Kod = "62";
				t62.Nazev = "Aktivace";
				t62.Trida = t6;
				DS_UctovaSkupina t64 = new DS_UctovaSkupina(uow);
				t64.Kod = "64";
				t64.Nazev = "Jiné provozní výnosy";
				t64.Trida = t6;
				DS_UctovaSkupina t66 = new DS_UctovaSkupina(uow);
				t66.Kod = "66";
				t66.Nazev = "Finanční výnosy";
				t66.Trida = t6;
				DS_UctovaSkupina t68 = new DS_UctovaSkupina(uow);
				t68.Kod = "68";
				t68.Nazev = "Mimořádné výnosy";
				t68.Trida = t6;
				DS_UctovaSkupina t69 = new DS_UctovaSkupina(uow);
				t69.Kod = "69";
				t69.Nazev = "Převodové účty";
				t69.Trida = t6;



				DS_UctovaTrida t7 = new DS_UctovaTrida(uow) { Kod = "7", Nazev = "Závěrkové a podrozvahové účty" };
				DS_UctovaSkupina t70 = new DS_UctovaSkupina(uow);
				t70.Kod = "70";
				t70.Nazev = "Účty rozvažné";
				t70.Trida = t7;
				DS_UctovaSkupina t71 = new DS_UctovaSkupina(uow);
				t71.Kod = "71";
				t71.Nazev = "Účet zisků a ztrát";
				t71.Trida = t7;
				DS_UctovaSkupina t75 = new DS_UctovaSkupina(uow);
				t75.Kod = "75";
				t75.Nazev = "Podrozvahové účty";
				t75.Trida = t7;
				DS_UctovaSkupina t76 = new DS_UctovaSkupina(uow);
				t76.Kod = "76";
				t76.Nazev = "Podrozvahové účty";
				t76.Trida = t7;
				DS_UctovaSkupina t77 = new DS_UctovaSkupina(uow);
				t77.Kod = "77";
				t77.Nazev = "Podrozvahové účty";
				t77.Trida = t7;
				DS_UctovaSkupina t78 = new DS_UctovaSkupina(uow);
				t78.Kod = "78";
				t78.Nazev = "Podrozvahové účty";
				t78.Trida = t7;
				DS_UctovaSkupina t79 = new DS_UctovaSkupina(uow);
				t79.Kod = "79";
				t79.Nazev = "Podrozvahové účty";
				t79.Trida = t7;

				// Classes 8 and 9 are created with no groups.
				DS_UctovaTrida t8 = new DS_UctovaTrida(uow);
				t8.Kod = "8";
				t8.Nazev = "Vnitropodnikové náklady";
				DS_UctovaTrida t9 = new DS_UctovaTrida(uow);
				t9.Kod = "9";
				t9.Nazev = "Vnitropodnikové výnosy";
				// All objects are stored by one save. On failure the exception, if any, is logged
				// as Critical and not thrown.
				if (!uow.Save(true))
				{
					if (uow.Exception != null) SupervisorCore.LogException(uow.Exception, LogSeverityEnum.Critical);
				}
			}
		}
		/// <summary>
		/// Fills the calendar tables day by day and links each DS_Datum to its day, month and year.
		/// The quarter is reached through the month.
		/// </summary>
		public static void NaplnDatumoveCiselniky()
		{
			using (var uow = new DatovyProstor())
			{
				var colDen = new XPCollection<DS_KalendarniDen>(uow);
				var colMesic = new XPCollection<DS_KalendarniMesic>(uow);
				var collCtvrtleti = new XPCollection<DS_KalendarniCtvrtleti>(uow);
				var colRok = new XPCollection<DS_KalendarniRok>(uow);
				var collDatum = new XPCollection<DS_Datum>(uow);
				DateTime ds = DateTime.MinValue;
				int ltrok, ltmesic, ltden, cislo;
				int nth = 0;
				// The bound is tested before the step. The first pass turns MinValue into 1 Jan
				// 1990, and the pass that starts at 1 Jan 2020 still adds a day, so the last date
				// created is 2 Jan 2020.
				while (ds <= new DateTime(2020, 1, 1))
				{
					if (ds == DateTime.MinValue)
					{
						ds = new DateTime(1990, 1, 1);
					}
					else
					{
						ds = ds.AddDays(1);
					}
					ltrok = ds.Year;
					ltmesic = ds.Month;
					ltden = ds.Day;
					// The quarter comes from the month: 1–3 give 1, 4–6 give 2, 7–9 give 3, and
					// 10–12 give 4. For example, August gives 3.
					if (ltmesic <= 3)
					{
						cislo = 1;
					}
					else if (ltmesic <= 6)
					{
						cislo = 2;
					}
					else if (ltmesic <= 9)
					{
						cislo = 3;
					}
					else
					{
						cislo = 4;
					}
					// Years are found or created by number, and the filter leaves the matching
					// year at colRok[0] for the date below.
					colRok.Filter = new BinaryOperator("Rok", ltrok);
					if (colRok.Count == 0)
					{
						colRok.Add(new DS_KalendarniRok(uow) { Rok = ltrok });
						nth++;
					}
					// Quarters and months are stored once by number, not per year. A month keeps
					// the quarter object it was linked to when first created.
					collCtvrtleti.Filter = new BinaryOperator("Ctvrtleti", cislo);
					if (collCtvrtleti.Count == 0)
					{
						collCtvrtleti.Add(new DS_KalendarniCtvrtleti(uow) { Ctvrtleti = cislo });
						nth++;
					}
					colMesic.Filter = new BinaryOperator("Mesic", ltmesic);
					if (colMesic.Count == 0)
					{
						DS_KalendarniMesic kalendarniMesic = new DS_KalendarniMesic(uow) { Mesic = ltmesic, Ctvrtleti = collCtvrtleti[0] };
						if (ltmesic >= 1 && ltmesic <= 12)
						{
							// The month name comes from the current culture of the machine running
							// the fill, so the stored names follow that culture.
							kalendarniMesic.Nazev = CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(ltmesic);
						}
						colMesic.Add(kalendarniMesic);
						nth++;
					}
					colDen.Filter = new BinaryOperator("Den", ltden);
					if (colDen.Count == 0)
					{
						colDen.Add(new DS_KalendarniDen(uow) { Den = ltden });
						nth++;
					}
					// A date is created only once. Re-running the fill adds just the days that are
					// missing and links them to the objects found above.
					collDatum.Filter = new BinaryOperator("Datum", ds);
					if (collDatum.Count == 0)
					{
						DS_Datum datumDS = new DS_Datum(uow);
						datumDS.Datum = ds;
						datumDS.KalendarniDen = colDen[0];
						datumDS.KalendarniMesic = colMesic[0];
						datumDS.KalendarniRok = colRok[0];
						collDatum.Add(datumDS);
						nth++;
					}
					// nth counts newly added objects of every kind; every 100 are committed, and
					// the final commit stores the remainder.
					if (nth >= 100)
					{
						uow.CommitChanges();
						nth = 0;
					}
				}
				uow.CommitChanges();
				
			}
		}
		/// <summary>
		/// Turns an amount that includes tax into a net amount by dividing it by 1 + rate/100. The
		/// rate depends on the skupina and the date; any skupina other than 2 or 7 gets rate 0, and
		/// then only rounding is applied.
		/// </summary>
		public static decimal oddanitcastku(decimal castkasdph, int skupina, DateTime datum)
		{
			decimal result = castkasdph;
			float sazba = 0;
			if (skupina == 2)
			{
				// For skupina 2, each date range maps to one rate. For example, a date in 2011
				// falls in the 2010–2011 range and gives 10.
				if (datum >= new DateTime(2013, 1, 1))
				{
					sazba = 15;
				}
				else if (datum >= new DateTime(2012, 1, 1) && datum < new DateTime(2013, 1, 1))
				{
					sazba = (float)14;
				}
				else if (datum >= new DateTime(2010, 1, 1) && datum < new DateTime(2012, 1, 1))
				{
					sazba = (float)10;
				}
				else if (datum >= new DateTime(2008, 1, 1) && datum < new DateTime(2010, 1, 1))
				{
					sazba = (float)9;
				}
				else if (datum < new DateTime(2008, 1, 1))
				{
					sazba = 5;
				}
			}
			else if (skupina == 7)
			{
				// For skupina 7, each date range maps to its own rate. For example, 30 Jun 2014 is
				// on or after 1 Jan 2013 and gives 21.
				if (datum >= new DateTime(2013, 1, 1))
				{
					sazba = 21;
				}

				else if (datum >= new DateTime(2010, 1, 1) && datum < new DateTime(2013, 1, 1))
				{
					sazba = (float)20;
				}
				else if (datum >= new DateTime(2004, 5, 1) && datum < new DateTime(2010, 1, 1))
				{
					sazba = (float)19;
				}
				else if (datum >= new DateTime(1995, 1, 1) && datum < new DateTime(2004, 5, 1))
				{
					sazba = (float)22;
				}
				else if (datum < new DateTime(1995, 1, 1))
				{
					sazba = (float)23;
				}
			}
			if (sazba > 0)
			{
				// The factor is computed in float before conversion to decimal. For example,
				// 121.00 at rate 21 becomes 121 × 100/121 ≈ 100.00, and 110.00 at rate 10 becomes
				// 100.00.
				result = castkasdph * (decimal)((100 / ((float)100 + sazba)));
			}

			// The result is rounded to 2 decimals by AXMath.Round, which also applies when the
			// rate is 0.
			return AXMath.Round(result, 2);
		}
		/// <summary>
		/// Selects the source provider: VFP uses the VFPOLEDB provider with the given container
		/// path, and MSSQL builds an SQLOLEDB connection string from the wk_ values.
		/// </summary>
		public enum TypDatabaseProImportEnum
		{
			VFP,
			MSSQL
		}
	}
}
