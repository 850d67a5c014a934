/*
 * Declares the document type ZmenaMajetekDlouhodoby and the internal ZkratkaAttribute, whose Text
 * field holds a short code, here "MD".
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
	internal class ZkratkaAttribute:Attribute
	{
		internal string Text;
		public ZkratkaAttribute(string text) { Text = text; }
	}

	[DataInfoAttribute("Změna majetek dlouhodobý"),Zkratka("MD")]
	public class ZmenaMajetekDlouhodoby:Doklad
	{
		public ZmenaMajetekDlouhodoby(Session session):base(session){}
	}
}
