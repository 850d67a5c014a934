/*
 * Supplies today's date and the current time to reports, read fresh from the clock on every
 * access.
 */
using System;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
	public class CasoveKonstanty
	{
		public CasoveKonstanty()
		{
		}

		[DisplayName("Dnes")]
		public DateTime Dnes
		{
			get { return DateTime.Today; }
		}

		[DisplayName("Nyní")]
		public DateTime Nyni
		{
			get { return DateTime.Now; }
		}
	}
}
