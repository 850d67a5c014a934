/*
 * Defines a named group of payroll-sheet rows, with a sort position and a unit taken from
 * JednotkaMzdovehoListuEnum, stored as a catalogue record with no computed members.
 */
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
	[DataInfo("Skupina řádků mzdového listu")]
	[Ciselnik]
	public class SkupinaRadkuMzdovehoListu : DatovyObjekt
	{
		private int _Poradi;
		private string _Nazev;
		private JednotkaMzdovehoListuEnum _Jednotka;


		public SkupinaRadkuMzdovehoListu(Session session) : base(session)
		{

		}

		[AXBindable("Pořadí")]
		public int Poradi
		{
			get { return GetMemberValue<int>(nameof(Poradi), ref _Poradi); }
			set { SetMemberValue(nameof(Poradi), value, ref _Poradi); }
		}

		[AXBindable("Název")]
		public string Nazev
		{
			get { return GetMemberValue<string>(nameof(Nazev), ref _Nazev); }
			set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
		}

		[AXBindable("Jednotka")]
		public JednotkaMzdovehoListuEnum Jednotka
		{
			get { return GetMemberValue<JednotkaMzdovehoListuEnum>(nameof(Jednotka), ref _Jednotka); }
			set { SetMemberValue(nameof(Jednotka), value, ref _Jednotka); }
		}


		public override string DejKratkyPopis()
		{
			// The enum is rendered by its member name, so Poradi 3, Nazev "Odvody" and a unit
			// member U give "3 Odvody - U".
			return string.Empty + Poradi + " " + Nazev + " - " + Jednotka;
		}
	}
}
