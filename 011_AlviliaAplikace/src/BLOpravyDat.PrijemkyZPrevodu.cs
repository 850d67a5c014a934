/*
 * Three static data-repair routines of the partial class BLOpravyDat. Each opens its own session
 * from SupervisorCore, changes persistent objects through XPO queries and Save calls, and shows
 * any exception's message in a dialog instead of rethrowing. The first copies the heat value of
 * alcohol-taxed products into per-product records. The second copies role rights on 2017 document
 * series to the matching 2018 series. The third links receipts from transfers to a delivery note.
 * They share no state and need no call order.
 */
using System;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
	public partial class BLOpravyDat
	{
		[GodFunction()]
		public static void ZmenaEvidenceSpalneTeplo()
		{
			using (Session session = SupervisorCore.GetSession())
			{
				try
				{
					// Only products whose excise tax kind is alcohol are processed; the others
					// keep no SpalneTeploProduktu changes.
					var list = (from x in session.Query<Produkt>() where (x.DruhSpotrebniDane == SpotrebniDanEnum.Spotřební_daň_alkohol) select x);
					foreach(var item in list)
					{
						// The record is matched by product Oid, and only the first match is
						// updated, so any further records for the same product stay as they are.
						SpalneTeploProduktu spalneTeplo = (from x in session.Query<SpalneTeploProduktu>() where x.Produkt.Oid == item.Oid select x).FirstOrDefault();
						// A new record gets the fixed period 1 Jan 2017 to 31 Dec 2017, while an
						// existing record keeps whatever period it already has.
						if(spalneTeplo == null)
						{
							spalneTeplo = new SpalneTeploProduktu(session);
							spalneTeplo.Produkt = item;
							spalneTeplo.ObdobiOd = new DateTime(2017, 1, 1);
							spalneTeplo.ObdobiDo = new DateTime(2017, 12, 31);
						}
						// The value is overwritten on every run, so running again brings the
						// records back in line with the product's current SpalneTeplo.
						spalneTeplo.SpalneTeplo = item.SpalneTeplo;
						spalneTeplo.Save();
					}
				}
				catch (Exception e)
				{
					// An exception ends the loop at the failing product and only its message is
					// shown.
					SupervisorCore.ShowDialogMessage(e.Message);
				}
			}
		}


        /// <summary>
        /// Doplní pro všechna šetřená data nová práva která se k tomu pro daný rok přidají.
        /// </summary>
		[GodFunction()]
        public static void DoplnPravaKRadam2018()
        {
            using (Session session = SupervisorCore.GetSession())
            {
                try
                {
                    // Each year is the accounting year whose DatumOd to DatumDo range contains 31
                    // December. If several ranges overlap, FirstOrDefault takes just one of them.
                    UcetniRok rok17 = (from x in session.Query<UcetniRok>() where x.DatumOd <= new DateTime(2017, 12, 31) && x.DatumDo >= new DateTime(2017, 12, 31) select x).FirstOrDefault();
                    UcetniRok rok18 = (from x in session.Query<UcetniRok>() where x.DatumOd <= new DateTime(2018, 12, 31) && x.DatumDo >= new DateTime(2018, 12, 31) select x).FirstOrDefault();

                    if (rok17 == null)
                        SupervisorCore.ShowDialogMessage("Nenalezena řada 2017");
                    else if (rok18 == null)
                        SupervisorCore.ShowDialogMessage("Nenalezena řada 2018");
                    else
                    {
                        // A 2017 series is paired with a 2018 series of the same document type and
                        // series code. A 2017 series with no such pair is skipped without any
                        // message.
                        foreach(var staraRada in session.Query<RadaDokladu>().Where(x => x.UcetniRok.Oid == rok17.Oid))
                        {
                            RadaDokladu novarada = (from x in session.Query<RadaDokladu>() where x.UcetniRok.Oid == rok18.Oid && x.TypDokladu == staraRada.TypDokladu && x.Rada == staraRada.Rada select x).FirstOrDefault();
                            if (novarada != null)
                            {
                                // hledám práva
                                foreach(var starePravo in session.Query<UzivatelskePravoKDatum>().Where(y => y.Rada.Oid == staraRada.Oid))
                                {
                                    // Rights are copied per role, data and data member: if the role
                                    // already has a right for the same data and member on the 2018
                                    // series, that right is skipped, so a rerun adds no duplicates.
                                    if(!session.Query<UzivatelskePravoKDatum>()
                                                                .Where(y => y.Rada.Oid == novarada.Oid && y.Role.Oid == starePravo.Role.Oid && y.Data == starePravo.Data && y.ClenDat == starePravo.ClenDat)
                                                                .Any())
                                    {
                                        // The new right takes Criteria and Prava unchanged from
                                        // the 2017 right and differs only in pointing at the 2018
                                        // series.
                                        UzivatelskePravoKDatum pravonove = new UzivatelskePravoKDatum(session)
                                        {
                                            Rada = novarada,
                                            Role = starePravo.Role,
                                            Data = starePravo.Data,
                                            ClenDat = starePravo.ClenDat,
                                            Criteria = starePravo.Criteria,
                                            Prava = starePravo.Prava
                                        };
                                        pravonove.Save();
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    SupervisorCore.ShowDialogMessage(e.Message);
                }
            }
        }


        /// <summary>
        /// Doplní vazbu na dodací list u příjemek převodky
        /// </summary>
		[GodFunction()]
        public static void DoplnDLdoPrijemkyzPrevodu()
        {
            using (Session session = SupervisorCore.GetSession())
            {
                try
                {
                    int nalezenoUzPrijemky = 0;
                    int pocetBHS = 0;
                    // Candidates are receipts dated 1 Sep 2017 or later that have at least one
                    // product movement with DP code 40 or 42.
                    foreach (Prijemka prijemka in session.Query<Prijemka>().Where(x => x.Datum >= new DateTime(2017, 9, 1) && x.PohybyProduktu.Any(y => y.DP.Kod == "40" || y.DP.Kod == "42")))
                    {
                        // Step one uses the transfer link whose receipt line belongs to this
                        // receipt. The issue side's document is taken only when it is a
                        // DodaciList.
                        VazbaRadkuPrevodky vazbaprijmu = session.Query<VazbaRadkuPrevodky>().Where(x => x.Prijem.Doklad.Oid == prijemka.Oid).FirstOrDefault();
                        DodaciList dl = null;
                        if (vazbaprijmu != null)
                        {
                            if(vazbaprijmu.Vydej?.Doklad is DodaciList)
                            {
                                dl = (DodaciList)vazbaprijmu.Vydej.Doklad;
                            }
                        }

                        // Step two runs only if step one found nothing. It matches HS_Obj against
                        // a note's CiziID and accepts the note only if it has a movement coded 80
                        // or 82.
                        if (dl == null && !string.IsNullOrWhiteSpace(prijemka.HS_Obj))
                        {
                            DodaciList db = session.Query<DodaciList>().Where(x => x.CiziID == prijemka.HS_Obj).FirstOrDefault();
                            if (db != null)
                            {
                                if (((Doklad)db).PohybyProduktu.Any(x => (x.DP.Kod == "80" || x.DP.Kod == "82")))
                                {
                                    dl = db;
                                }
                            }
                        }

                        // Step three parses HS_Obj as a number and matches it to Cislo. For
                        // example, "1234" gives 1234, while text such as "A12" throws, the empty
                        // catch leaves 0, and the step is skipped, as it is for zero or negative
                        // numbers.
                        if (dl == null && !string.IsNullOrWhiteSpace(prijemka.HS_Obj))
                        {
                            int cisloDL = 0;
                            try
                            {
                                cisloDL = Convert.ToInt32(prijemka.HS_Obj);
                            }
                            catch
                            {
                            }

                            if (cisloDL > 0)
                            {
                                DodaciList db = session.Query<DodaciList>().Where(x => x.Cislo == cisloDL).FirstOrDefault();
                                if (db != null)
                                {
                                    if (((Doklad)db).PohybyProduktu.Any(x => (x.DP.Kod == "80" || x.DP.Kod == "82")))
                                    {
                                        dl = db;
                                    }
                                }
                            }
                        }

                        // pocetBHS counts receipts that got a note and nalezenoUzPrijemky counts
                        // receipts for which all three steps found none.
                        if (dl != null)
                        {
                            // Any existing DLprevod is overwritten, so a rerun relinks every
                            // receipt that still resolves to a note.
                            prijemka.DLprevod = dl;
                            prijemka.Save();
                            pocetBHS++;
                        }
                        else
                            nalezenoUzPrijemky++;
                    }


                    // The summary appears only if the whole loop completes. An exception shows the
                    // Chyba message instead.
                    SupervisorCore.ShowDialogMessage($"Doplněn do {pocetBHS} příjemek, nenalezen u {nalezenoUzPrijemky} příjemek");
                }
                catch (Exception e)
                {
                    SupervisorCore.ShowDialogMessage($"Chyba {e.Message}");
                }
            }
        }

    }
}
