/*
 * Row model for label printing. Plain auto-properties hold the label texts, codes, stock and
 * purchase details. Only Cena and Cena2 raise PropertyChanged, so bound controls refresh when a
 * price is edited but not when other values change.
 */
using System;
using System.ComponentModel;

namespace Alvilia.Aplikace
{
	public class DataProStitky : INotifyPropertyChanged
	{
		/// <summary>
		/// Defaults to 1 rather than 0.
		/// </summary>
		public int Pocet { get; set; } = 1;
		public string Nazev { get; set; }
		public string Nazev2 { get; set; }
		public string Kod { get; set; }
		public string CarovyKod { get; set; }
		decimal? cena;
		public decimal? Cena
		{
			get { return cena; }
			set
			{
				// An equal value, including null replacing null, returns early so that no event
				// fires for an assignment that changes nothing.
				if (cena == value)
					return;
				cena = value;
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Cena)));
			}
		}
		decimal? cenaAkcni;
		public decimal? Cena2
		{
			get { return cenaAkcni; }
			set
			{
				if (cenaAkcni == value)
					return;
				cenaAkcni = value;
				// The event carries the public property name Cena2, not the backing field's name,
				// because listeners match on property names.
				PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Cena2"));
			}
		}
		public string MS { get; set; }
		public string Text1 { get; set; }
		public string Text2 { get; set; }
		public string Text3 { get; set; }
		public string KatalogoveCislo { get; set; }
		public string Lokace { get; set; }
		public string Stav { get; set; }
		public DateTime? Expirace { get; set; }
		public DateTime? PosledniNakupDatum { get; set; }
		public decimal? PosledniNakupCena { get; set; }
		public string Poznamka { get; set; }
		public string Sklad { get; set; }
		public string SkladSubjekt { get; set; }
		public bool NeucetniSklad { get; set; }
		public string Dodavatel { get; set; }
		public string SerioveCislo { get; set; }
		public string VyrobniCislo { get; set; }
		public string EAN { get; set; }
		public string Zakazka { get; set; }
		public event PropertyChangedEventHandler PropertyChanged;
	}
}
