/*
 * Defines the task named "KartaKurzovniListek", captioned "Kurzovní lístek", whose form is
 * FormKartaKurzovniListek created without a task.
 */
using System.Collections.Concurrent;
using Torravio.Framework;

using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
	public class KartaKurzovniListek : Uloha
	{
		public KartaKurzovniListek()
		{
			Name = "KartaKurzovniListek";
			Caption = "Kurzovní lístek";
		}

		protected override object GetFormInternal()
		{
			return new FormKartaKurzovniListek(null);
		}
	}
}
