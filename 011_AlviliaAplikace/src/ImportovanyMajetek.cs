/*
 * Holds one imported asset as settable properties, grouped into register data, posting accounts
 * and location. Several values appear twice: once as imported text (OdpisSkupinaStr, StrediskoKod,
 * CinnostKod, MistoKod) and once as a typed object (OdpisovaSkupina, Stredisko, Cinnost,
 * Umisteni). Nothing in this class links the two forms, so setting one leaves the other unchanged.
 */
using System;

namespace Alvilia.Aplikace
{
	public class ImportovanyMajetek
	{
		#region Tabulka EvidencniCislaMajetku

		public string EvidCislo { get; set; }
		public string Nazev { get; set; }
		public string Popis { get; set; }
		public string Text1 { get; set; }
		public string Text2 { get; set; }
		public string Poznamka { get; set; }
		public string OdpisSkupinaStr { get; set; }
		public OdpisovaSkupinaMajetku OdpisovaSkupina { get; set; }
		public string VyrobniCislo { get; set; }
		public string Stroj { get; set; }
		/// <summary>
		/// Not nullable, so it reads DateTime.MinValue until set. The revaluation and retirement
		/// dates stay null when absent.
		/// </summary>
		public DateTime DatumZarazeni { get; set; }
		public DateTime? DatumZhodnoceni { get; set; }
		public DateTime? DatumVyrazeni { get; set; }
		/// <summary>
		/// The explicit 0 initializers match the decimal default, so unset prices read as zero.
		/// </summary>
		public decimal PorizovaciCenaUcetni { get; set; } = 0;
		public decimal PorizovaciCenaDanova { get; set; } = 0;
		public decimal CenaZhodnoceni { get; set; } = 0;
		public decimal ZustatkovaCenaUcetni { get; set; } = 0;
		public decimal ZustatkovaCenaDanova { get; set; } = 0;
		public bool JeDrobny { get; set; }
		public ZpusobDanovehoOdpisuMajetkuEnum ZpusobDanovychOdpisu { get; set; }
		public ZpusobUcetnihoOdpisuMajetkuEnum ZpusobUcetnichOdpisu { get; set; }
		/// <summary>
		/// When not set, this flag stays false.
		/// </summary>
		public bool OpravkyvMesiciZarazeni { get; set; } = false;
		public int OdpisPocetMesicu { get; set; }
		public decimal OdpisProcentoZaRok { get; set; }
		public decimal OdpisProcentoZaMesic { get; set; }

		#endregion

		#region Predkontace

		public string UcetMajetku { get; set; }
		public string UcetPorizeni { get; set; }
		public string UcetOpravky { get; set; }
		public string UcetOdpisy { get; set; }
		public string UcetProdej { get; set; }

		#endregion

		#region Umisteni

		/// <summary>
		/// Plain codes as read. ZakazkaKod has no typed counterpart among this class's properties.
		/// </summary>
		public string StrediskoKod { get; set; }
		public string CinnostKod { get; set; }
		public string MistoKod { get; set; }
		public string ZakazkaKod { get; set; }

		#endregion

		public Stredisko Stredisko { get; set; }
		public Cinnost Cinnost { get; set; }
		public UmisteniMajetku Umisteni { get; set; }

	}
}
