/*
 * Builds a monthly attendance report over work shifts for the month in the month field, in two
 * variants. The first variant lists the month's shifts with day totals, joins each employee's
 * carry-over hours for this month and the previous one, and adds a remaining balance per employee.
 * The second variant works for the one employee picked in the lookup condition. It rewrites that
 * employee's past shifts with generated attendance records and work movements, validates each
 * shift and lists the month. NastavSubjekt lets a caller preselect employee and month and open the
 * preview, and DejObjektPopisu supplies header values.
 */
namespace Alvilia.Aplikace.Katalog.Ulohy;

using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using Torravio.Framework;

public class FormSestavaVykazDochazkySmen : FormSestavaTyp2<PracovniSmena>
{
	public string vuciCene = "";
	/// <summary>
	/// Reporting month; DejData and NastavSubjekt use only its year and month.
	/// </summary>
	private Torravio.Framework.Application.AXDateTimeDataField datetimeEditControlMesic;

	public FormSestavaVykazDochazkySmen() : base(null)
	{
	}

	/// <summary>
	/// Employee condition; index 0 holds the chosen Subjekt, which the second variant needs and
	/// NastavSubjekt fills.
	/// </summary>
	private PodminkaSestavy<Subjekt> podminkazam;
	private Torravio.Framework.Application.AXCheckBoxControl checkeditupravena;

	protected override void Init()
	{
		base.Init();
		// Defaults to today, so a new form reports the current month; the mask shows month and
		// year only.
		datetimeEditControlMesic = new Torravio.Framework.Application.AXDateTimeDataField(this, "datetimeEditControlMesic")
		{
			Caption = "Měsíc",
			Data = DateTime.Today,
			Enabled = true
		};
		datetimeEditControlMesic.Mask = "MMMM yyyy";
		Add(datetimeEditControlMesic);
		podminkazam = Podminky.PridejPodminku<Subjekt>("Zamestnanec", "Subjekt", "Zaměstnanec");
		// Limits the employee lookup to subjects that record attendance.
		podminkazam.CustomLookupCriteria += Podminkazam_CustomCriteria;
		checkeditupravena = new Torravio.Framework.Application.AXCheckBoxControl(this, "checkeditupravena");
		Add(checkeditupravena);
	}

	private void Podminkazam_CustomCriteria(object sender, CustomCriteriaEventArgs e)
	{
		// Replaces the incoming criteria instead of combining with it, so the lookup offers
		// exactly the subjects with PorizujeDochazku set to true.
		e.Criteria = new DevExpress.Data.Filtering.BinaryOperator("PorizujeDochazku", true);	
	}

	public void NastavSubjekt(int? oid, DateTime mesic)
	{
		// A null or non-positive oid leaves the form untouched, because comparing a null int? with
		// 0 yields false.
		if (oid > 0)
		{
			podminkazam.Vybrana = true;
			// If no Subjekt matches, FirstOrDefault puts null into the condition while the
			// condition stays selected.
			podminkazam[0] = DataSpace.Session.Query<Subjekt>().Where(x => x.Oid == oid).FirstOrDefault();
			// Normalized to the first of the month, e.g. 17 March 2024 becomes 1 March 2024.
			datetimeEditControlMesic.Data = new DateTime(mesic.Year, mesic.Month, 1);
			VybratData(true);
			UkazNahled();
		}
	}

	public override List<string> DejVarianty()
	{
		// These strings must match the case labels in DejData exactly; any other chosen variant
		// makes DejData return null.
		return new List<string>() { "Za zaměstnance, směnu", "Za zaměstnance, směnu 2" };
	}

	public override System.Collections.IList DejData()
	{
		System.Collections.IList data = null;
		DateTime datum = (DateTime)datetimeEditControlMesic.Data;
		DateTime datumOd = new DateTime(datum.Year, datum.Month, 1);
		// Last day of the month is the first of the next month minus one day, e.g. February 2024
		// gives 1.2. to 29.2.
		DateTime datumDo = datumOd.AddMonths(1).AddDays(-1);

		switch (ZvolenaVarianta)
		{
			case "Za zaměstnance, směnu":
				{
					// Shifts with a subject whose planned start date falls in the month are
					// loaded, then projected in memory. The sums run over work movements by code
					// DOV, NVO and SVA, and the null-conditional comparison skips movements
					// without Prace.
					var smeny = DejQuery().Where(p => p.Subjekt != null && p.ZakladniDobaOd.Date >= datumOd.Date && p.ZakladniDobaOd.Date <= datumDo.Date).ToList().Select(p => new
					{
						ZamestnanecOid = p.Zamestnanec.Oid,
						ZamestnanecCislo = p.Zamestnanec.OsobniCislo,
						ZamestnanecJmeno = p.Zamestnanec.ThisString,
						Datum = p.ZakladniDobaOd.Date,
						p.PopisDne,
						p.DenniFond,
						p.DenniDochazkaCelkem,
						p.DenniDochazkaPrace,
						p.DenniDochazkaPrestavka,
						p.DenniVykazanaPrace,
						p.DenniVykazanaAbsence,
						p.VykaznoBezNV,
						HodinyDovolene = p.PohybyPrace.Where(x => x.Prace?.Kod == "DOV").Sum(x => x.Doba.TotalHours),
						DnyDovolene = p.PohybyPrace.Where(x => x.Prace?.Kod == "DOV").Sum(x => x.Dny),
						DnyNV = p.PohybyPrace.Where(x => x.Prace?.Kod == "NVO").Sum(x => x.Dny),
						DnySvatek = p.PohybyPrace.Where(x => x.Prace?.Kod == "SVA").Sum(x => x.Dny)
					});

					// Carry-over hours of the selected month, summed per employee by adding ticks,
					// so several ZamestnanecMesic rows of one employee give one total.
					var aktualni = DatovyProstor.Query<ZamestnanecMesic>().Where(p => p.Rok == datum.Year && p.Mesic == datum.Month).ToList().Where(p => p.Rok == datum.Year && p.Mesic == datum.Month).GroupBy(p => new
					{
						ZamestnanecOid = p.Zamestnanec.Oid
					}).Select(g => new
					{
						ZamestnanecOid = g.Key.ZamestnanecOid,
						PrevodHodinAkt = new TimeSpan(g.Sum(x => x.PrevodHodin.Ticks))
					});

					int rokMin;
					int mesMin;

					// The previous month wraps the year: January 2024 gives December 2023.
					if (datum.Month == 1)
					{
						rokMin = datum.Year - 1;
						mesMin = 12;
					}
					else
					{
						rokMin = datum.Year;
						mesMin = datum.Month - 1;
					}

					var minule = DatovyProstor.Query<ZamestnanecMesic>().Where(p => p.Rok == rokMin && p.Mesic == mesMin).ToList().Where(p => p.Rok == rokMin && p.Mesic == mesMin).GroupBy(p => new
					{
						ZamestnanecOid = p.Zamestnanec.Oid
					}).Select(g => new
					{
						ZamestnanecOid = g.Key.ZamestnanecOid,
						PrevodHodinMin = new TimeSpan(g.Sum(x => x.PrevodHodin.Ticks))
					});

					// Both joins are inner, so a shift stays only if its employee has month rows
					// in both the selected and the previous month; other employees drop out of the
					// report.
					var radky = smeny.ToList()
						.Join(aktualni.ToList(), p => p.ZamestnanecOid, akt => akt.ZamestnanecOid, (p, akt) => new { p, akt })
						.Join(minule.ToList(), a => a.p.ZamestnanecOid, min => min.ZamestnanecOid, (a, min) => new
						{
							a.p.ZamestnanecCislo,
							a.p.ZamestnanecJmeno,
							a.p.Datum,
							a.p.PopisDne,
							a.p.DenniFond,
							a.p.DenniDochazkaCelkem,
							a.p.DenniDochazkaPrace,
							a.p.DenniDochazkaPrestavka,
							a.p.DenniVykazanaPrace,
							a.p.DenniVykazanaAbsence,
							a.p.VykaznoBezNV,
							a.p.HodinyDovolene,
							a.p.DnyDovolene,
							a.p.DnyNV,
							a.p.DnySvatek,
							a.akt.PrevodHodinAkt,
							min.PrevodHodinMin
						}).ToList();

					// Per employee number this is previous carry-over minus current carry-over,
					// plus summed VykaznoBezNV hours minus summed DenniFond. For example 3 h − 1 h
					// + (170 − 168) h = 4 h. Max picks the carry-over because it repeats on every
					// row of an employee.
					var dict = radky.GroupBy(x => x.ZamestnanecCislo).ToDictionary(x => x.Key, x =>
						x.Max(y => y.PrevodHodinMin) - x.Max(y => y.PrevodHodinAkt)
						+ TimeSpan.FromHours(x.Sum(y => y.VykaznoBezNV.TotalHours) - x.Sum(y => y.DenniFond)));

					data = radky.Select(p => new
					{
						p.ZamestnanecCislo,
						p.ZamestnanecJmeno,
						p.Datum,
						p.PopisDne,
						p.DenniFond,
						p.DenniDochazkaCelkem,
						p.DenniDochazkaPrace,
						p.DenniDochazkaPrestavka,
						p.DenniVykazanaPrace,
						p.DenniVykazanaAbsence,
						p.VykaznoBezNV,
						p.HodinyDovolene,
						p.DnyDovolene,
						p.DnyNV,
						p.DnySvatek,
						p.PrevodHodinAkt,
						p.PrevodHodinMin,
						Zbyva = dict.TryGetValue(p.ZamestnanecCislo, out var zbyva) ? zbyva : TimeSpan.Zero
					}).ToList();

					break;
				}
			
			case "Za zaměstnance, směnu 2":
				{
					// Already loaded shifts, attendance records and work reports are dropped from
					// the data space before this variant reads and changes them.
					DataSpace.DropObjects(DataSpace.GetLoadedObjects<PracovniSmena>(), true);
					DataSpace.DropObjects(DataSpace.GetLoadedObjects<ZaznamDochazky>(), true);
					DataSpace.DropObjects(DataSpace.GetLoadedObjects<VykazPrace>(), true);

					DateTime prvniho = new DateTime(datum.Year, datum.Month, 1);
					int mesic = prvniho.Month;
					int rok = prvniho.Year;
					// Without a selected Subjekt, zamoid stays 0, nothing is rewritten and the
					// variant returns null.
					int zamoid = podminkazam[0] is Subjekt subjekt ? subjekt.Oid : 0;

					if (zamoid != 0)
					{
						var zmz = DataSpace.Session.Query<ZamestnanecMesic>().Where(p => p.Mesic == mesic && p.Rok == rok && p.Zamestnanec.Oid == zamoid).FirstOrDefault();
						var zm = DataSpace.Session.Query<ZamestnanecMesic>().Where(p => p.Mesic == prvniho.AddMonths(-1).Month && p.Rok == prvniho.AddMonths(-1).Year && p.Zamestnanec.Oid == zamoid).FirstOrDefault();
						// The sum is reduced to one value; FirstOrDefault yields null when the
						// employee has no row, which the output maps to zero.
						var aktualni = DatovyProstor.Query<ZamestnanecMesic>().Where(p => p.Rok == datum.Year && p.Mesic == datum.Month && p.Zamestnanec.Oid == zamoid).ToList().Where(p => p.Rok == datum.Year && p.Mesic == datum.Month).GroupBy(p => new
						{
							ZamestnanecOid = p.Zamestnanec.Oid
						}).Select(g => new
						{
							PrevodHodinAkt = new TimeSpan(g.Sum(x => x.PrevodHodin.Ticks))
						}).FirstOrDefault();

						int rokMin = 0;
						int mesMin = 0;

						if (datum.Month == 1)
						{
							rokMin = datum.Year - 1;
							mesMin = 12;
						}
						else
						{
							rokMin = datum.Year;
							mesMin = datum.Month - 1;
						}

						var minuly = DatovyProstor.Query<ZamestnanecMesic>().Where(p => p.Rok == rokMin && p.Mesic == mesMin && p.Zamestnanec.Oid == zamoid).ToList().Where(p => p.Rok == rokMin && p.Mesic == mesMin).GroupBy(p => new
						{
							ZamestnanecOid = p.Zamestnanec.Oid
						}).Select(g => new
						{
							ZamestnanecOid = g.Key.ZamestnanecOid,
							PrevodHodinMin = new TimeSpan(g.Sum(x => x.PrevodHodin.Ticks))
						}).FirstOrDefault();
					
						// Reference data used below: the DOV work item, the default work item, and
						// attendance types SM, set on arrivals, and OB, set on the lunch
						// departure. A missing code gives null.
						var dat = DataSpace.Session.Query<PolozkaPrace>().Where(p => p.Kod == "DOV").FirstOrDefault();
						var q = DataSpace.Session.Query<PolozkaPrace>().Where(p => p.Vychozi).FirstOrDefault();
						var ppr = DataSpace.Session.Query<TypPrichodOdchod>().Where(p => p.Kod == "SM").FirstOrDefault();
						var obe = DataSpace.Session.Query<TypPrichodOdchod>().Where(p => p.Kod == "OB").FirstOrDefault();
						Random rand = new Random();

						// Shifts whose planned start lies from the first of the month up to, but
						// not including, the first of the next month; the same list is rewritten
						// and reported.
						var tmp2 = DejQuery().Where(x => prvniho <= x.ZakladniDobaOd && x.ZakladniDobaOd < prvniho.AddMonths(1)).ToList();

						foreach (var p in tmp2)
						{
							// The rule object is fetched for each shift and its lunch restriction
							// switched off before that shift is validated.
							var valid = DataSpace.GetIAXObjectRules(typeof(PracovniSmena));

							if (valid is PracovniSmenaValidace validace)
							{
								validace.LogikaDochazky.OmezitObed = false;
							}

							// Only shifts with a positive fund that started before today are
							// rewritten; the others are reported unchanged.
							if (p.DenniFond > 0)
							{
								var zacatek = p.ZakladniDobaOd;

								if (zacatek.Date < DateTime.Today)
								{
									var absence = p.PohybyPrace.Where(v => v.Prace != null && v.Prace.Absence && v.Prace.Kod != "NVO" && v.Prace.Kod != "LEP").FirstOrDefault();
									// Worked time to generate is 8:30 by default, 4:00 for an
									// absence of at most half a day, and none for a longer
									// absence. The absence is the first absence movement other
									// than NVO and LEP.
									TimeSpan cas = new TimeSpan(8, 30, 0);

									if (absence != null)
									{
										// An absence longer than half a day removes the attendance
										// records and every other work movement, keeps the absence
										// at 8 hours and generates nothing new.
										if (absence.Dny > 0.5)
										{
											absence.Doba = new TimeSpan(8, 0, 0);

											DataSpace.Session.Delete(p.Dochazka);

											foreach (var d in p.PohybyPrace.ToList())
											{
												if (d != absence)
												{
													d.Delete();
												}
											}

											absence.Doba = new TimeSpan(8, 0, 0);
											cas = TimeSpan.Zero;
										}

										if (absence.Dny > 0 && absence.Dny <= 0.5)
										{
											cas = new TimeSpan(4, 0, 0);
										}
									}

									// All work movements go, a half-day absence included, and are
									// replaced below.
									if (cas > TimeSpan.Zero)
									{
										DataSpace.Session.Delete(p.PohybyPrace);

										var obed = p.Dochazka.Where(z => z.TypDochazky != null && z.TypDochazky.Kod == "OB").FirstOrDefault();
										var od = p.Dochazka.Where(z => z.JeZacatekSmeny).FirstOrDefault();

										double min = 60 * rand.NextDouble();
										// Start is the time of an existing shift-start record,
										// else the planned start moved by a random −30 to +30
										// minutes. Any start before 6:00 becomes 6:00 of that day.
										DateTime odkdyd = (od == null) ? (p.ZakladniDobaOd.AddMinutes(min - 30)) : od.Cas;

										if (odkdyd.Hour < 6)
										{
											odkdyd = p.ZakladniDobaOd.Date.AddHours(6);
										}

										// Lunch departure is 4.5 hours after start plus under one
										// minute. An existing OB record less than 5.5 hours after
										// start keeps its own time instead.
										DateTime odkdyo = odkdyd.AddHours(4.5).AddMinutes(rand.NextDouble());

										if (obed != null && obed.Cas - odkdyd < new TimeSpan(5, 30, 0))
										{
											odkdyo = obed.Cas;
										}

										// The old records are read above, before they are deleted
										// here.
										DataSpace.Session.Delete(p.Dochazka);

										ZaznamDochazky zd = new ZaznamDochazky(DataSpace);
										zd.Smena = p;
										zd.TypDochazky = ppr;
										zd.Cas = odkdyd;
										zd.JeZacatekSmeny = true;

										zd.JePrichod = true;

										// Full day: arrival, lunch departure, return 30 minutes
										// later and end of shift, with 8 hours of the default work
										// item.
										if (cas.TotalHours > 5.5)
										{
											ZaznamDochazky odo = new ZaznamDochazky(DataSpace);
											odo.Smena = p;
											odo.TypDochazky = obe;
											odo.Cas = odkdyo;

											odo.JeOdchod = true;

											ZaznamDochazky odp = new ZaznamDochazky(DataSpace);
											odp.Smena = p;
											odp.TypDochazky = ppr;
											odp.Cas = odkdyo.AddMinutes(30);
											odp.JePrichod = true;

											// End is the return plus cas minus the time already
											// elapsed between start and return. Start 7:10, lunch
											// 11:40, return 12:10 gives 5:00 elapsed and an end of
											// 12:10 + 3:30 = 15:40, which is 8:30 after start.
											ZaznamDochazky odk = new ZaznamDochazky(DataSpace)
											{
												Smena = p,
												Cas = odkdyo.AddMinutes(30) + (cas - (odkdyo.AddMinutes(30) - (odkdyd < p.ZakladniDobaOd.Date.AddHours(6) ? p.ZakladniDobaOd.Date.AddHours(6) : odkdyd))),
												JeOdchod = true,
												JeKonecSmeny = true,
											};

											p.PohybyPrace.Add(new PohybPrace(DataSpace) { Prace = q, Zamestnanec = p.Zamestnanec, Doba = new TimeSpan(8, 0, 0) });
										}
										else
										{
											// Half day: arrival and end 4 hours later, with 4
											// hours of the default work item and 4 hours of DOV.
											ZaznamDochazky odk = new ZaznamDochazky(DataSpace)
											{
												Smena = p,
												Cas = odkdyd + cas,
												JeOdchod = true,
												JeKonecSmeny = true,
											};

											p.PohybyPrace.Add(new PohybPrace(DataSpace) { Prace = q, Zamestnanec = p.Zamestnanec, Doba = new TimeSpan(4, 0, 0) });
											p.PohybyPrace.Add(new PohybPrace(DataSpace) { Prace = dat, Zamestnanec = p.Zamestnanec, Doba = new TimeSpan(4, 0, 0) });
										}
									}

									// Both recompute flags are set before Validate for every
									// rewritten shift, including full-day absences.
									p.PrepocistDochazku = true;
									p.PrepocistVykazanouPraci = true;
									p.Validate();
								}
							}
						}

						// Shifts with zero fund show an empty description and zero times, and DOV
						// hours here come from Hodin. Carry-overs are zero when no month row was
						// found.
						data = tmp2.Select(p => new
						{
							ZamestnanecCislo = p.Zamestnanec.OsobniCislo,
							ZamestnanecJmeno = p.Zamestnanec.ThisString,
							Datum = p.ZakladniDobaOd,
							PopisDne = (p.DenniFond == 0 ? "" : p.PopisDne),
							DenniFond = p.DenniFond,
							DenniDochazkaCelkem = (p.DenniFond == 0 ? TimeSpan.Zero : p.DenniDochazkaCelkem),
							DenniDochazkaPrace = (p.DenniFond == 0 ? TimeSpan.Zero : p.DenniDochazkaPrace),
							DenniDochazkaPrestavka = (p.DenniFond == 0 ? TimeSpan.Zero : p.DenniDochazkaPrestavka),
							DenniVykazanaPrace = (p.DenniFond == 0 ? TimeSpan.Zero : p.DenniVykazanaPrace),
							DenniVykazanaAbsence = (p.DenniFond == 0 ? TimeSpan.Zero : p.DenniVykazanaAbsence),
							VykaznoBezNV = (p.DenniFond == 0 ? TimeSpan.Zero : p.VykaznoBezNV),
							HodinyDovolene = p.PohybyPrace.Where(x => x.Prace?.Kod == "DOV").Sum(x => x.Hodin),
							DnyDovolene = p.PohybyPrace.Where(x => x.Prace?.Kod == "DOV").Sum(x => x.Dny),
							DnyNV = p.PohybyPrace.Where(x => x.Prace?.Kod == "NVO").Sum(x => x.Dny),
							DnySvatek = p.PohybyPrace.Where(x => x.Prace?.Kod == "SVA").Sum(x => x.Dny),
							PrevodHodinAkt = aktualni?.PrevodHodinAkt ?? TimeSpan.Zero,
							PrevodHodinMin = minuly?.PrevodHodinMin ?? TimeSpan.Zero
						}).ToList();
					}

					break;
				}	
		}

		return data;
	}

	/// <summary>
	/// Handed to the report header through DejObjektPopisu.
	/// </summary>
	private List<(int, TimeSpan)> Zbyva { get; set; }

	public override object DejObjektPopisu()
	{
		// Predchozi and Nasledujici move the raw field value by one month; .NET clamps the day, so
		// 31 January 2024 gives 29 February 2024.
		return new
		{
			Popis = DejPopisCriteria(),
			Datum = datetimeEditControlMesic.Data,
			Predchozi = ((DateTime)datetimeEditControlMesic.Data).AddMonths(-1),
			Nasledujici = ((DateTime)datetimeEditControlMesic.Data).AddMonths(+1),
			Zbyva = Zbyva
		};
	}

	private double HodinyDovolena(PracovniSmena smena) 
	{
		// Sums the hours of DOV work movements of one shift from their Doba.
		var hodinyDovolena = smena.PohybyPrace
	    .Where(x => x.Prace.Kod == "DOV")
	    .Sum(x => x.Doba.TotalHours);

		return hodinyDovolena;
	}
}
