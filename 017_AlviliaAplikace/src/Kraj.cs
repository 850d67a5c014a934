/*
 * Persisted region record holding an audited name of at most 50 characters, which DejKratkyPopis
 * returns as its short description.
 */
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
	[DataInfo("Kraj")]
	public class Kraj : DatovyObjekt
	{
		public Kraj(Session session) : base(session) { }
	/// <summary>
	///  Název kraje
	/// </summary>
	[AXBindable("Název")]
	[Size(50)]
		[Torravio.Framework.AuditTrail]public string Nazev
		{
			get { return GetMemberValue<string>("Nazev", ref _Nazev); }
			set { SetMemberValue<string>("Nazev", value, ref _Nazev); }
		}
		private string _Nazev;
		public override string DejKratkyPopis()
		{
			return Nazev;
		}
	}
}
