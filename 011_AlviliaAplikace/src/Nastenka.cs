/*
 * Defines the task captioned "Nástěnka", whose form is FormNastenka created without a task.
 */
using System.Collections.Concurrent;
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
	public class Nastenka : Uloha
	{
		public Nastenka()
    {
			Caption = "Nástěnka";
    }

    protected override object GetFormInternal()
    {
      return new FormNastenka(null);
		}
	}
}
