/*
 * Persistent record holding a code, a name and an optional integer Barva value; every property
 * reads and writes through the base class's GetMemberValue and SetMemberValue, keyed by the
 * property name and a private backing field.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
	[DataInfo("Barva produktu"), Ciselnik()]
	
	public class BarvaProduktu : DatovyObjekt
	{
        public BarvaProduktu(DevExpress.Xpo.Session session) : base(session)
        {
        }

		private string _Kod;
		[AXBindable("Kód")]
		public string Kod
		{
			get { return GetMemberValue<string>("Kod", ref _Kod); }
			set { SetMemberValue("Kod", value, ref _Kod); }
		}

			private string _Nazev;
			[AXBindable("Název")]
			public string Nazev
			{
				get { return GetMemberValue<string>("Nazev", ref _Nazev); }
				set { SetMemberValue("Nazev", value, ref _Nazev); }
			}

				/// <summary>
				/// Nullable, so a record can exist with no Barva value at all.
				/// </summary>
				private int? _Barva;
				[AXBindable("Barva")]
				public int? Barva
				{
					get { return GetMemberValue<int?>("Barva", ref _Barva); }
					set { SetMemberValue("Barva", value, ref _Barva); }
				}

		public override bool GenerujeGUID => false;

	}

}
