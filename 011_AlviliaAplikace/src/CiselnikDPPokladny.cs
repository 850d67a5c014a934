/*
 * Defines the task named "CiselnikDPPokladny" and captioned "DP pokladny". Its form is a code-list
 * form over DruhPohybuPokladny records, created without a task.
 */
using System.Collections.Concurrent;
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
	public class CiselnikDPPokladny : Uloha
	{
    
		public CiselnikDPPokladny()
    {
      base.Name = "CiselnikDPPokladny";
			Caption = "DP pokladny";
    }

    protected override object GetFormInternal()
    {
      return new FormCiselnik<DruhPohybuPokladny>(null);
		}
	}
}
