/*
 * Root object handed to reports. It wraps the report rows in Data and a single descriptions object
 * in Jine, both as AXReportDataList, and exposes the logged-in user, the application company and
 * current date values, each read when accessed.
 */
using System.Collections;
using System.Collections.Generic;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
	public class AXReportDataStructure
	{
		public AXReportDataStructure(IList data, object descriptions)
		{
			Data = new AXReportDataList(data);
			// Jine starts with exactly one element even when descriptions is null; in that case
			// its first item and item type resolve to null.
			Jine = new AXReportDataList(new ArrayList() { descriptions });
			CasoveKonstany = new CasoveKonstanty();
		}

		[DisplayName("Přihašený uživatel")]
		public Uzivatel Uzivatel
		{
			get { return Uzivatel.PrihlasenehyUzivatel; }
		}

		[DisplayName("Firma aplikace")]
		public Firma Firma
		{
			get { return SupervisorKlasikCore.FirmaMajiteleLicence; }
		}

		[DisplayName("Časové konstanty")]
		public CasoveKonstanty CasoveKonstany { get; set; }

		[AXBindable("Elektronický podpis")]
		public string ElektronickyPodpis { get; set; }

		public IList Data { get; set; }
		public IList Jine { get; set; } = new List<object>();

		public string Filtr { get; set; }
	}
}
