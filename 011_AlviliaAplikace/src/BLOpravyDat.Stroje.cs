/*
 * Static batch routines on a partial class that repair persisted data in place: each queries
 * objects, rewrites fields, saves them and reports the outcome in a dialog. Two working styles
 * appear. One uses a Session from SupervisorCore.GetSession() and calls Save on each object. The
 * other collects changes in a DatovyProstor and writes them once, through CommitChanges() or
 * Save(true), rethrowing ax.Exception when the save fails. Most routines maintain the link between
 * Serie and Stroj: they create or flag machines for series, write back-references, and copy serial
 * number, product, code and price across the link.
 */
using Torravio.Framework;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace Alvilia.Aplikace
{
	public partial class BLOpravyDat
	{
		[GodFunction]
		public static void NorlaZaDoplnitEanEshopy()
		{
			using (Session session = SupervisorCore.GetSession())
			{
				try
				{
					Eshop? eshopMall = session.Query<Eshop>().Where(x => x.Typ == EshopyEnum.Mall).FirstOrDefault();
					if (eshopMall == null)
					{
						SupervisorCore.ShowDialogMessage("Nenalezen eshop MALL");
						return;
					}
					Eshop? eshopKasa = session.Query<Eshop>().Where(x => x.Typ == EshopyEnum.Kasa).FirstOrDefault();
					if (eshopKasa == null)
					{
						SupervisorCore.ShowDialogMessage("Nenalezen eshop KASA");
						return;
					}

					foreach (Produkt p in session.Query<Produkt>().Where(x => x.Text2 != null && x.Text2.Trim() != ""))
					{
						p.EAN = p.Text2!.Trim();
						// Reuses the product's existing code row for this eshop, so running the
						// routine again flips Exportovat without adding duplicates.
						KodProduktuEshop? k = p.KodyEshop.FirstOrDefault(x =>
							x.Eshop!.Oid == eshopMall!.Oid
						);
						if (k == null)
						{
							k = new KodProduktuEshop(session) { Produkt = p, Eshop = eshopMall };
						}
						k.Exportovat = true;

						k.Save();
						p.Save();
					}

					foreach (Produkt p in session.Query<Produkt>().Where(x => x.KodDodavatele != null && x.KodDodavatele.Trim() != ""))
					{
						p.EAN = p.KodDodavatele!.Trim();
						KodProduktuEshop? k = p.KodyEshop.FirstOrDefault(x =>
							x.Eshop!.Oid == eshopKasa!.Oid
						);
						if (k == null)
						{
							k = new KodProduktuEshop(session) { Produkt = p, Eshop = eshopKasa };
						}
						k.Exportovat = true;

						k.Save();
						p.Save();
					}

				}
				catch (Exception ex)
				{
					SupervisorCore.ShowDialogMessage(ex.Message);
				}
			}
		}

		[GodFunction]
		public static void DoplnitJeSubjektGDPR()
		{
			using (Session session = SupervisorCore.GetSession())
			{
				string msg = "";
				int n = 0;

				try
				{
					// Picks firms with an Ico whose Dic is either empty or null, or CZ-prefixed
					// with a remainder different from Ico; && binds tighter than ||. For example,
					// Ico "12345678" with Dic "CZ12345678" is skipped, while Dic "CZ8001011234" or
					// no Dic is marked.
					foreach (Firma f in session.Query<Firma>().Where(p =>
						p.Ico != null && (p.Dic != null && p.Dic.Length > 0 && p.Dic.Substring(0, 2) == "CZ" && p.Ico.Length > 0 && p.Dic.Substring(2).Trim() != p.Ico.Trim() ||
						(p.Dic ?? "") == "")))
					{
						n++;
						f.GDPR = true;
						f.Rezerva1 = "GDPR";
						f.Save();
					}
				}
				catch (Exception ex)
				{
					// An exception ends the loop, but the message still reports n, the count
					// marked before the failure.
					msg += ex.Message;
				}

				msg += $"Doplněn příznak GDPR u {n} firem";
				SupervisorCore.ShowDialogMessage(msg);
			}
		}

		/// <summary>
		/// Vytvoří na stroji podle viditelné série, ... zatím bez zaúčtování
		/// </summary>
		[GodFunction]
		public static void DoplnStrojePodleSerii()
		{
			using (Session session = SupervisorCore.GetSession())
			{
				// řešení pro rychlé založení, zatím bez zaúčtování

				string msg = "";
				int n = 0;

				try
				{
					foreach (Serie s in session.Query<Serie>().Where(s =>
						s.Stroj == null))
					{
						if (s.Produkt != null && s.Stroj == null)
						{
							Stroj stroj = new Stroj(session);
							stroj.VyrobniCislo = s.VyrobniCislo;
							stroj.PorizovaciCena = s.Produkt.PosledniNakupCena;
							// Skips an unset or default purchase date; DateTime.MinValue has year
							// 1, so DatumKoupe keeps its own value.
							if (s.Produkt.PosledniNakupDatum.Year >= 1900)
							{
								stroj.DatumKoupe = s.Produkt.PosledniNakupDatum;
							}
							stroj.Nazev = s.Produkt.Nazev;
							stroj.CiziStroj = false;
							stroj.Save();

							// The new machine is saved before the series points to it.
							s.Stroj = stroj;
							s.Save();
							n++;
						}
					}
				}
				catch (Exception ex)
				{
					msg += ex.Message;
				}

				msg += $"Založeno {n} strojů";
				SupervisorCore.ShowDialogMessage(msg);
			}
		}

		[GodFunction]
		public static void DoplnSeriiKeStroji()
		{
			using (Session session = SupervisorCore.GetSession())
			{
				string msg = "";
				int n = 0;

				try
				{
					// Writes the reverse reference from machine to series; if several series share
					// one machine, the last one enumerated wins.
					foreach (Serie s in session.Query<Serie>().Where(s =>
						s.Stroj != null))
					{
						Stroj? stroj = s.Stroj;
						if (stroj != null)
						{
							stroj.Serie = s;
							stroj.Save();
							n++;
						}
					}
				}
				catch (Exception ex)
				{
					msg += ex.Message;
				}

				msg += $"Doplněna série k {n} strojům";
				SupervisorCore.ShowDialogMessage(msg);
			}
		}

		[GodFunction]
		public static void DoplnProduktuPodleSeriiNaStroji()
		{
			// Changes are gathered in the data space and committed once after the catch, so rows
			// changed before an exception are still committed.
			using (DatovyProstor ax = new DatovyProstor())
			{
				string msg = "";
				int n = 0;

				try
				{
					foreach (Stroj s in ax.Query<Stroj>().Where(s =>
						s.Serie != null && s.Produkt == null))
					{
						s.Produkt = s.Serie.Produkt;
						s.Save();
						n++;
					}
				}
				catch (Exception ex)
				{
					msg += ex.Message;
				}
				ax.CommitChanges();

				msg += $"Doplněn produkt u {n} strojů";
				SupervisorCore.ShowDialogMessage(msg);
			}
		}

		[GodFunction]
		public static void VytvorStrojeKSeriim()
		{
			string msg = null;

			using (DatovyProstor ax = new DatovyProstor<Serie>(null, true))
			{
				try
				{
					// Only flags series that have a real serial number; the query drops null ones,
					// and the loop also drops blank or whitespace ones.
					foreach (Serie stroj in ax.Query<Serie>().Where(x =>
					x.Stroj == null &&
					x.VyrobniCislo != null))
					{
						if (!string.IsNullOrWhiteSpace(stroj.VyrobniCislo))
						{
							stroj.ExistujeVazbaNaStroj = true;
						}
					}

					// Save(true) reports failure by returning false; rethrowing its exception
					// routes it into the dialog, which appears only when something failed.
					if (!ax.Save(true))
					{
						throw ax.Exception;
					}
				}
				catch (Exception ex)
				{
					msg = ex.Message;
				}
			}
			if (!string.IsNullOrWhiteSpace(msg))
			{
				SupervisorCore.ShowDialogMessage(msg);
			}
		}

		[GodFunction]
		public static void DoplnVVCstrojeDleSerie()
		{
			string msg = null;

			using (DatovyProstor ax = new DatovyProstor<Serie>(null, true))
			{
				try
				{
					// Fills a machine's empty serial number from its series; a series whose serial
					// is whitespace only leaves the machine as it is.
					foreach (Serie stroj in ax.Query<Serie>().Where(x =>
						x.Stroj != null && (x.Stroj.VyrobniCislo == null ||  x.Stroj.VyrobniCislo == "")))
					{
						if (!string.IsNullOrWhiteSpace(stroj.VyrobniCislo))
						{
							stroj.Stroj!.VyrobniCislo	 = stroj.VyrobniCislo;
						}
					}

					if (!ax.Save(true))
					{
						throw ax.Exception;
					}
				}
				catch (Exception ex)
				{
					msg = ex.Message;
				}
			}
			if (!string.IsNullOrWhiteSpace(msg))
			{
				SupervisorCore.ShowDialogMessage(msg);
			}
		}

		[GodFunction]
		public static void DoplnKodStrojePodleVC()
		{
			string msg = null;

			using (Session session = SupervisorCore.GetSession())
			{
				try
				{
					// Only a null or exactly empty Kod qualifies. A machine without a serial
					// number gets a fallback built from its Oid, e.g. Oid 42 gives "OID42".
					foreach (Stroj s in session.Query<Stroj>().Where(x =>
						x.Kod == null || x.Kod == ""))
					{
						if (!string.IsNullOrWhiteSpace(s.VyrobniCislo))
						{
							s.Kod = s.VyrobniCislo;
						} else
						{
							s.Kod = $"OID{s.Oid}";
						}
						s.Save();
					}
					
				}
				catch (Exception ex)
				{
					msg = ex.Message;
				}
			}

			if (!string.IsNullOrWhiteSpace(msg))
			{
				SupervisorCore.ShowDialogMessage(msg);
			}
		}

		[GodFunction]
		public static void DoplnStrojNaPohybProduktu()
		{
			string msg = null;

			using (DatovyProstor ax = new DatovyProstor())
			{
				try
				{
					// Sets the machine on every movement whose series has one, including movements
					// that already carry it.
					foreach (PohybProduktu p in ax.Query<PohybProduktu>().Where(x =>
						x.Serie!=null && x.Serie.Stroj!=null))
					{
						p.Stroj = p.Serie?.Stroj;
					}
					ax.CommitChanges();
				}
				catch (Exception ex)
				{
					msg = ex.Message;
				}
			}

			if (!string.IsNullOrWhiteSpace(msg))
			{
				SupervisorCore.ShowDialogMessage(msg);
			}
		}

		[GodFunction]
		public static void DoplnCenuStrojeDleSerie()
		{
			string msg = null;
			int n = 0;

			using (DatovyProstor ax = new DatovyProstor<Serie>(null, true))
			{
				try
				{
					// Only machines with a price of exactly 0 are repaired. The price comes from
					// the product's last purchase price, falling back to the rental parent's, e.g.
					// product 0 and parent 12500 gives 12500 through AXMath.Round; if both are 0
					// the machine stays unchanged and is not counted.
					foreach (Serie s in ax.Query<Serie>().Where(x =>
						x.Produkt != null && x.Stroj!=null && x.Stroj.PorizovaciCena == 0))
					{
						decimal cena = 0;
						if (s.Produkt.PosledniNakupCena > 0)
						{
							// cena platna
							cena = s.Produkt.PosledniNakupCena;
						}
						else if (s.Produkt.RodicPujcovny != null &&
							s.Produkt.RodicPujcovny.PosledniNakupCena > 0)
						{
							// cena nosice
							cena = s.Produkt.RodicPujcovny.PosledniNakupCena;
						}
						if (cena > 0)
						{
							s.Stroj.PorizovaciCena = AXMath.Round(cena);
							n++;
						}
					}

					if (!ax.Save(true))
					{
						throw ax.Exception;
					}
				}
				catch (Exception ex)
				{
					msg = ex.Message;
				}
			}

			if (!string.IsNullOrWhiteSpace(msg))
			{
				SupervisorCore.ShowDialogMessage(msg);
			} else
			{
				// The OK count is shown only when no error message was collected.
				SupervisorCore.ShowDialogMessage($"OK - doplněno {n} strojů");
			}
		}


		[GodFunction]
		public static void FendevanOpravaOddeleniPrijem()
		{
			// Works on a fixed receipt-number range, 195437 to 195510. Movements with DP code "01"
			// get revenue equal to cost, and unit prices are recomputed to three decimals: cost
			// 100 for quantity 3 gives 33.333 for both. A zero quantity leaves the unit prices as
			// they were. The matching receipts get KurzMeny 1. CommitChanges sits inside the try,
			// so an exception means the commit is never reached.
			using (DatovyProstor ax = new DatovyProstor())
			{
				try
				{
					foreach (PohybProduktu p in ax.Query<PohybProduktu>().Where(x =>
						x.DP!=null && x.DP.Kod == "01" && x.Doklad.Cislo>=195437 && x.Doklad.Cislo<=195510))
					{
						p.CastkaVynos = p.CastkaNaklad;
						if (p.Mnozstvi != 0)
						{
							p.CenaVynos = AXMath.Round(p.CastkaVynos / Convert.ToDecimal(p.Mnozstvi), 3);
							p.CenaNaklad = AXMath.Round(p.CastkaNaklad / Convert.ToDecimal(p.Mnozstvi), 3);
						}
					}
					foreach (Prijemka p in ax.Query<Prijemka>().Where(x =>
						x.Cislo >= 195437 && x.Cislo <= 195510))
					{
						p.KurzMeny = 1;
					}
					ax.CommitChanges();
				}
				catch (Exception ex)
				{
					SupervisorCore.ShowDialogMessage(ex.Message);
				}
			}
		}
	}
}
