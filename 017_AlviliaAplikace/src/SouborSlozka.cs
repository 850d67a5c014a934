/*
 * Shared base for files and folders, holding the name, the privacy flag and the user list.
 * ObjektBase finds the owning data object: a folder uses its own Objekt or climbs its parents
 * until one has it set, and a file uses the first of its folders that yields an object.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System.Linq;

namespace Alvilia.Aplikace
{
	[DataInfo("Soubor složka")]
	public class SouborSlozka : DatovyObjekt
	{
		private string _Nazev;

		public SouborSlozka(Session session) : base(session)
		{
		}

		[AXBindable("Nazev")]
		[DevExpress.Xpo.Size(SizeAttribute.Unlimited)]
		public string Nazev
		{
			get => GetMemberValue(ref _Nazev);
			set => SetMemberValue(ref _Nazev, value);
		}

		[NonPersistent]
		public AXGUID ObjektBase => this is Slozka
			? ((Slozka)this).Objekt ?? ((Slozka)this).Nadslozka?.ObjektBase
			: ((Soubor)this).Slozky.FirstOrDefault(x => x.Slozka?.ObjektBase != null)
			?.Slozka?.ObjektBase;

		public override string DejKratkyPopis()
		{
			return Nazev;
		}

		[AXBindable("Uživatelé"), Association("SouborSlozka-Uzivatele"), PevnaVazba, Aggregated]
		public XPCollection<UzivatelSlozky> Uzivatele =>
			GetCollection<UzivatelSlozky>();

		[AXBindable("Soukromy")]
		public bool Soukromy
		{
			get => GetMemberValue<bool>();
			set => SetMemberValue(value);
		}
	}
}
