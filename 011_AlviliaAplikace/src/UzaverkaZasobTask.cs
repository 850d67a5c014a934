/*
 * Task named UzavreniZasobTask whose GetFormInternal returns a new UzaverkaZasobForm.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System.Data.Common;

namespace Alvilia.Aplikace
{
	public class UzaverkaZasobTask : Uloha
	{
		public UzaverkaZasobTask()
		{
			base.Name = "UzavreniZasobTask";
			base.Caption = "Uzávěrka evidence zásob";
		}

		protected override object GetFormInternal()
		{
			return new UzaverkaZasobForm();
		}
	}
}
