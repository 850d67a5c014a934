/*
 * Declares the document type ZmenaMajetekKratkodoby, tagged with a DataInfoAttribute caption and
 * the short code "MK".
 */
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
	[DataInfoAttribute("Změna majetek krátkodobý"),Zkratka("MK")]
	public class ZmenaMajetekKratkodoby:Doklad
	{
        public ZmenaMajetekKratkodoby(Session session) : base(session) { }
	}
}
