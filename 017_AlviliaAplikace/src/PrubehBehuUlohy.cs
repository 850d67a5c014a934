using Torravio.Framework;
using System;

namespace Alvilia.Aplikace
{
	/// <summary>
	/// Outcome of one background task run, passed to logging.
	/// </summary>
	public class PrubehBehuUlohy
	{
		/// <summary>
		/// Úroveň poplachu pro zařazení zprávy.
		/// </summary>
		public LogSeverityEnum DulezitostLogu { get; set; }

		/// <summary>
		/// Název úlohy ke které je tato zpráva z logu.
		/// </summary>
		public string Nazev { get; set; }

		/// <summary>
		/// Informační zpráva.
		/// </summary>
		public string TextLogu { get; set; }

		/// <summary>
		/// Informace o evenutiální chybě.
		/// </summary>
		public Exception Chyba { get; set; }

		/// <summary>
		/// Došlo při provádění úlohy k nějaké chybě?
		/// </summary>
		public bool UlohaProbehlaVPoradku { get; set; }

		/// <summary>
		/// Čas zahájení úlohy.
		/// </summary>
		public DateTime StartUlohy { get; set; }

		/// <summary>
		/// Čas ukončení úlohy.
		/// </summary>
		public DateTime KonecUlohy { get; set; }

		/// <summary>
		/// Nastavení, jestli se mají uchovávat záznamy vztažené k této úloze.
		/// </summary>
		public bool Logovat { get; set; } = true;
	}
}
