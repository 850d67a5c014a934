/*
 * Defines a Uloha subclass whose form is a new FormSestavaCerpaniDovolene.
 */
using Alvilia.Komunikace;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
	public class SestavaCerpaniDovolene : Uloha
	{
		/// <summary>
		/// Each call builds a fresh form instance.
		/// </summary>
		protected override object GetFormInternal() => new FormSestavaCerpaniDovolene();

		public SestavaCerpaniDovolene()
		{

		}
	}
}
