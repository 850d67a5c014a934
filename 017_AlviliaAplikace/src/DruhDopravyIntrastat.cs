/*
 * Persistent code-list record bound to an XPO session, storing a code, a name and the dates
 * between which it applies. Its two overrides show the record as code then name, as a short
 * description and as the keyword values for search.
 */
using System;
using Torravio.Framework;
using System.Collections.Generic;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// Třída reprezentující druh dopravy intrastat v aplikaci.
	/// </summary>
	[DataInfo("Druh dopravy intrastat")]
	[Ciselnik]
	public class DruhDopravyIntrastat : DatovyObjekt
	{
		#region Konstruktory

		public DruhDopravyIntrastat(Session session) : base(session) { }
		#endregion

		#region Počítané/výrazové členy

		#endregion

		#region Obyčejné členy

		private System.DateTime _PlatnyOd;

		[AXBindable("Platný Od")]
		public System.DateTime PlatnyOd
		{
			get { return GetMemberValue(ref _PlatnyOd); }
			set { SetMemberValue(ref _PlatnyOd, value); }
		}
		private System.DateTime _PlatnyDo;

		[AXBindable("Platný Do")]
		public System.DateTime PlatnyDo
		{
			get { return GetMemberValue(ref _PlatnyDo); }
			set { SetMemberValue(ref _PlatnyDo, value); }
		}
		private string _Nazev;

		[AXBindable("Název"), Size(240)]
		public string Nazev
		{
			get { return GetMemberValue(ref _Nazev); }
			set { SetMemberValue(ref _Nazev, value); }
		}
		private string _Kod;

		/// <summary>
		/// No Size attribute, so the column gets XPO's default string length rather than the 240
		/// set for Nazev.
		/// </summary>
		[AXBindable("Kód")]
		public string Kod
		{
			get { return GetMemberValue(ref _Kod); }
			set { SetMemberValue(ref _Kod, value); }
		}

		#endregion

		#region Přepsané metody
		/// <summary>
		/// A null Kod or Nazev formats as empty text, so Kod "B2" with a blank name yields "B2 ".
		/// </summary>
		public override string DejKratkyPopis()
		{
			return string.Format("{0} {1}", Kod, Nazev);
		}

		/// <summary>
		/// Always two entries, code then name, nulls included.
		/// </summary>
		public override List<object> DejObjektyKlicovychSlov(bool detailni = true)
		{
			var list = new List<object>();
			list.Add(Kod);
			list.Add(Nazev);
			return list;
		}
		#endregion
	}
}
