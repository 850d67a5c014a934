/*
 * Defines a task captioned "DP banky" whose form is a code-list form over DruhPohybuBanky records,
 * created without a task.
 */
using System.Collections.Concurrent;
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
	public class CiselnikDPBanky : Uloha
	{
		public CiselnikDPBanky()
    {
			Caption = "DP banky";
    }

    protected override object GetFormInternal()
    {
      return new FormCiselnik<DruhPohybuBanky>(null);
		}
	}
}
