/*
 * Builds a payroll document's day-by-day groups for one employee over the document's month. It
 * keeps one DenSichtovnice per calendar day and gives each day a code in a fixed order of
 * precedence: sickness records, then leave records, then weekday public holidays, then weekends,
 * then ordinary workdays. Each day then becomes one SkupinaMzdovehoDokladu whose Formular is
 * picked by that code. Errors come back through the ref chyba parameter, and the document is left
 * unchanged in those cases.
 */
using Torravio;
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.XtraRichEdit;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
namespace Alvilia.Aplikace
{
	public partial class MzdovyDokladValidace : DokladValidace<MzdovyDoklad>
	{
		/// <summary>
		/// Returns early with a message in chyba, before anything is suspended or assigned, when
		/// the data space is read-only or the employee has no current monthly data.
		/// </summary>
		public virtual void NactiZakladniMzduPoDNech(MzdovyDoklad doklad, Zamestnanec zamestnanec, ref string chyba)
		{
			if (doklad.DatovyProstor.ReadOnly)
			{
				chyba = "Doklad není ve stavu editace";
				return;
			}
			// Reloads the employee through the document's own Session, so that the object assigned
			// to the document and its groups belongs to that session.
			Zamestnanec objectByKey = doklad.Session.GetObjectByKey<Zamestnanec>(zamestnanec.Oid);
			if (objectByKey.AktualniMesicniUdaje == null)
			{
				chyba = "Chybí mzdové údaje zaměstnance";
				return;
			}
			// Change events on Skupiny stay suspended while one group per day is added, and are
			// resumed at the end of the method.
			doklad.Skupiny.SuspendChangedEvents();
			doklad.Zamestnanec = objectByKey;
			// Forms are looked up by Kod without regard to case, and the first code tried is
			// preferred. For example, "H_D" is used if it exists, otherwise "H".
			UniqueCaseInsensitiveIndex<MzdovyFormular> uniqueCaseInsensitiveIndex = new UniqueCaseInsensitiveIndex<MzdovyFormular>(doklad.Session, (MzdovyFormular x) => x.Kod);
			MzdovyFormular mzdovyFormular = uniqueCaseInsensitiveIndex.Find("H_D");
			if (mzdovyFormular == null)
			{
				mzdovyFormular = uniqueCaseInsensitiveIndex.Find("H");
			}
			MzdovyFormular mzdovyFormular2 = uniqueCaseInsensitiveIndex.Find("D_D");
			if (mzdovyFormular2 == null)
			{
				mzdovyFormular2 = uniqueCaseInsensitiveIndex.Find("D");
			}
			MzdovyFormular mzdovyFormular3 = uniqueCaseInsensitiveIndex.Find("N");
			MzdovyFormular mzdovyFormular4 = uniqueCaseInsensitiveIndex.Find("M_D");
			if (mzdovyFormular4 == null)
			{
				mzdovyFormular4 = uniqueCaseInsensitiveIndex.Find("M");
			}
			MzdovyFormular mzdovyFormular5 = uniqueCaseInsensitiveIndex.Find("S");
			MzdovyFormular mzdovyFormular6 = uniqueCaseInsensitiveIndex.Find("PK");
			if (mzdovyFormular6 == null)
			{
				mzdovyFormular6 = uniqueCaseInsensitiveIndex.Find("KD");
			}
			uniqueCaseInsensitiveIndex.Find("DO");
			DateTime datumOd = new DateTime(doklad.Rok, doklad.Mesic, 1);
			DateTime datumDo = datumOd.AddMonths(1).AddDays(-1.0);
			SkupinaMzdovehoDokladu skupinaMzdovehoDokladu = null;
			// For a 30-day month, datumDo - datumOd is 29 days, so num is 30 and the array holds
			// one entry per day starting at datumOd.
			int num = (datumDo - datumOd).Days + 1;
			DenSichtovnice[] array = new DenSichtovnice[num];
			for (int i = 0; i < num; i++)
			{
				array[i] = new DenSichtovnice();
				array[i].Datum = datumOd.AddDays(i);
			}
			// A record overlaps the month if it starts by datumDo and either ends on or after
			// datumOd or has no end. It is then clipped to the month, and a null DatumDo counts as
			// running to datumDo.
			foreach (ZamestnanecNemocenska item in doklad.Session.Query<ZamestnanecNemocenska>().Where((ZamestnanecNemocenska x) => x.Datum <= datumDo && (x.DatumDo >= datumOd || x.DatumDo == null) && x.Zamestnanec.Oid == zamestnanec.Oid))
			{
				DateTime dateTime = item.Datum;
				if (dateTime < datumOd)
				{
					dateTime = datumOd;
				}
				DateTime value = item.DatumDo.GetValueOrDefault(datumDo);
				if (value > datumDo)
				{
					value = datumDo;
				}
				dateTime = dateTime.Date;
				for (DateTime date = value.Date; dateTime <= date; dateTime = dateTime.AddDays(1.0))
				{
					DenSichtovnice denSichtovnice = array.Where((DenSichtovnice x) => x.Datum == dateTime).First();
					if (denSichtovnice != null)
					{
						// Sickness claims a day only if the day is still empty. A second
						// overlapping record leaves the code as it is and records a message in
						// chyba for that day.
						if (string.IsNullOrWhiteSpace(denSichtovnice.Kod))
						{
							denSichtovnice.Kod = "N";
							denSichtovnice.Nemocenska = item;
						}
						else
						{
							denSichtovnice.chyba = string.Format("Rovněž nemocenská {0}", item.Listek);
						}
						continue;
					}
					throw new Exception("Neočekávaná chyba");
				}
			}
			// Leave is applied after sickness, so it never replaces "N". Records are taken in
			// order of DatumOd, so where two overlap, the earlier one keeps the day.
			foreach (ZamestnanecDovolena item2 in from x in doklad.Session.Query<ZamestnanecDovolena>()
				where x.DatumOd <= datumDo && x.DatumDo >= datumOd && x.Zamestnanec.Oid == zamestnanec.Oid
				orderby x.DatumOd
				select x)
			{
				DateTime dateTime2 = item2.DatumOd;
				if (dateTime2 < datumOd)
				{
					dateTime2 = datumOd;
				}
				DateTime datumDo2 = item2.DatumDo;
				if (datumDo2 > datumDo)
				{
					datumDo2 = datumDo;
				}
				dateTime2 = dateTime2.Date;
				for (DateTime date2 = datumDo2.Date; dateTime2 <= date2; dateTime2 = dateTime2.AddDays(1.0))
				{
					DenSichtovnice denSichtovnice = array.Where((DenSichtovnice x) => x.Datum.Date == dateTime2.Date).First();
					if (denSichtovnice != null)
					{
						if (string.IsNullOrWhiteSpace(denSichtovnice.Kod))
						{
							denSichtovnice.Kod = "D";
							denSichtovnice.Dovolena = item2;
						}
						else
						{
							denSichtovnice.chyba = string.Format("Rovněž dovolená {0} - {1}", item2.DatumOd, item2.DatumDo);
						}
						continue;
					}
					throw new Exception("Neočekávaná chyba");
				}
			}
			DateTime[] array2 = doklad.Session.Query<StatniSvatek>().Where((StatniSvatek x) => x.Datum >= datumOd && x.Datum <= datumDo).Select((StatniSvatek x) => x.Datum)
				.ToArray();
			for (int num2 = 0; num2 < array2.Length; num2++)
			{
				DateTime dateSvatek = array2[num2];
				// Only public holidays on weekdays are marked. An empty or "D" day becomes "S", an
				// "N" day is left alone, and any other code gets a message in chyba.
				if (dateSvatek.DayOfWeek != DayOfWeek.Saturday && dateSvatek.DayOfWeek != DayOfWeek.Sunday)
				{
					DenSichtovnice denSichtovnice = array.Where((DenSichtovnice x) => x.Datum == dateSvatek).First();
					if (denSichtovnice != null)
					{
						if (string.IsNullOrWhiteSpace(denSichtovnice.Kod) || denSichtovnice.Kod == "D")
						{
							denSichtovnice.Kod = "S";
						}
						else if (denSichtovnice.Kod != "N")
						{
							denSichtovnice.chyba = string.Format("Rovněž svátek {0}", dateSvatek);
						}
						continue;
					}
					throw new Exception("Neočekávaná chyba");
				}
			}
			for (DateTime den = datumOd; den <= datumDo; den = den.AddDays(1.0))
			{
				DenSichtovnice denSichtovnice = array.Where((DenSichtovnice x) => x.Datum == den).First();
				if (denSichtovnice != null)
				{
					// Weekend days become "V" unless they are "N", so leave on a weekend is
					// replaced by "V".
					if (den.DayOfWeek == DayOfWeek.Saturday || den.DayOfWeek == DayOfWeek.Sunday)
					{
						if (string.IsNullOrWhiteSpace(denSichtovnice.Kod) || denSichtovnice.Kod != "N")
						{
							denSichtovnice.Kod = "V";
						}
						continue;
					}
					if (string.IsNullOrWhiteSpace(denSichtovnice.Kod))
					{
						// A remaining weekday gets "M" when the monthly wage is positive and "H"
						// otherwise.
						if (zamestnanec.AktualniMesicniUdaje.MesicniMzda > 0m)
						{
							denSichtovnice.Kod = "M";
						}
						else
						{
							denSichtovnice.Kod = "H";
						}
					}
					continue;
				}
				throw new Exception("Neočekávaná chyba");
			}
			// Each day gets its own group with DatumOD equal to DatumDO. Leave and sickness days
			// also carry their source record.
			foreach (DenSichtovnice item4 in array)
			{
				SkupinaMzdovehoDokladu skupinaMzdovehoDokladu2 = new SkupinaMzdovehoDokladu(doklad.Session);
				doklad.Skupiny.Add(skupinaMzdovehoDokladu2);
				skupinaMzdovehoDokladu2.Zamestnanec = objectByKey;
				skupinaMzdovehoDokladu2.DatumOD = item4.Datum;
				skupinaMzdovehoDokladu2.DatumDO = item4.Datum;
				skupinaMzdovehoDokladu = skupinaMzdovehoDokladu2;
				if (item4.Kod == "H")
				{
					skupinaMzdovehoDokladu.Formular = mzdovyFormular;
				}
				else if (item4.Kod == "M")
				{
					skupinaMzdovehoDokladu.Formular = mzdovyFormular4;
				}
				else if (item4.Kod == "D")
				{
					skupinaMzdovehoDokladu.Formular = mzdovyFormular2;
					skupinaMzdovehoDokladu.Dovolena = item4.Dovolena;
				}
				else if (item4.Kod == "N")
				{
					skupinaMzdovehoDokladu.Formular = mzdovyFormular3;
					skupinaMzdovehoDokladu.Nemocenska = item4.Nemocenska;
				}
				else if (item4.Kod == "S")
				{
					skupinaMzdovehoDokladu.Formular = mzdovyFormular5;
				}
				else if (item4.Kod == "V")
				{
					skupinaMzdovehoDokladu.Formular = mzdovyFormular6;
				}
			}
			SupervisorCore.HideWaitForm();
			doklad.Skupiny.ResumeChangedEvents();
		}
	}
}
