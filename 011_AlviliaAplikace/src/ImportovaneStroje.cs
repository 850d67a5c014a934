/*
 * Carries one imported machine as settable properties: identifying texts, the owning firm by name
 * and ICO, optional dates, a purchase price and the Stredisko as text.
 */
using System;

namespace Alvilia.Aplikace
{
	public class ImportovaneStroje
	{
		public string Kod { get; set; }
		public string Nazev { get; set; }
		public string Popis { get; set; }
		public string RegZnacka { get; set; }
		public string VyrobniCislo { get; set; }
		public string Text1 { get; set; }
		public string Text2 { get; set; }
		public string FirmaNazev { get; set; }
		public string FirmaICO { get; set; }
		/// <summary>
		/// The dates are nullable so that a missing value stays null. PorizovaciCena is not
		/// nullable and reads 0 when never set.
		/// </summary>
		public DateTime? DatumKoupe { get; set; }
		public DateTime? DatumVyroby { get; set; }
		public DateTime? ZarukaDo { get; set; }
		public DateTime? DatumPristiServisniProhlidky { get; set; }
		public decimal PorizovaciCena { get; set; }
		public string Stredisko { get; set; }
	}
}
