/*
 * Stores a public holiday as a date and a name.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace {
	[DataInfo("Státní svátek")]
	public class StatniSvatek : DatovyObjekt {

		string _Nazev;

		DateTime _Datum;

		public StatniSvatek(Session session) : base(session)
		{
		}

		[AXBindable("Datum")]
		[Indexed(Unique = true)]
		public DateTime Datum
		{
			get { return GetMemberValue<DateTime>("Datum", ref _Datum); }
			set { SetMemberValue("Datum", value, ref _Datum); }
		}

		[AXBindable("Název")]
		public string Nazev
		{
			get { return GetMemberValue<string>("Nazev", ref _Nazev); }
			set { SetMemberValue("Nazev", value, ref _Nazev); }
		}

		public override string DejKratkyPopis()
		{
			// Datum is formatted with the current culture's default pattern, which includes the
			// time of day.
			return String.Format("{0} {1}", Datum, Nazev);
		}

	}

}
