/*
 * Defines the task named "KnihaKurzovniListky", captioned "Kurzovní lístky", whose form is
 * KnihaKurzovniListkyForm created without a task.
 */
using System.Collections.Concurrent;
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
	public class KnihaKurzovniListky : Uloha
	{
		public KnihaKurzovniListky()
		{
			Name = "KnihaKurzovniListky";
			Caption = "Kurzovní lístky";
		}

		protected override object GetFormInternal()
		{
			return new KnihaKurzovniListkyForm(null);
		}
	}
}
