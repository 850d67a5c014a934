using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// A district that points to its region through Kraj.
	/// </summary>
	[DataInfo("Okres")]
	public class Okres : DatovyObjekt
	{
		public Okres(Session session) : base(session) { }
		/// <summary>
		///  Název okresu
		/// </summary>
		[AXBindable("Název")]
		[Size(50)]
		[Torravio.Framework.AuditTrail]public string Nazev
		{
			get { return GetMemberValue<string>("Nazev", ref _Nazev); }
			set { SetMemberValue<string>("Nazev", value, ref _Nazev); }
		}
		private string _Nazev;
		/// <summary>
		///  Odkaz na záznam kraje, ve kterém se nachází konkrétní okres
		/// </summary>
		[AXBindable("Kraj")]
		[Torravio.Framework.AuditTrail]public Kraj Kraj
		{
			get { return GetMemberValue<Kraj>("Kraj", ref _Kraj); }
			set { SetMemberValue<Kraj>("Kraj", value, ref _Kraj); }
		}
		private Kraj _Kraj;
		/// <summary>
		/// Only the name is shown; the region is not part of the short description.
		/// </summary>
		public override string DejKratkyPopis()
		{
			return Nazev;
		}
	}
}
