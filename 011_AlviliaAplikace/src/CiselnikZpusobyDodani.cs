/*
 * Task named CiselnikZpusobyDodani whose form is a new FormCiselnik of ZpusobDodani on each
 * GetFormInternal call.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
	public class CiselnikZpusobyDodani : Uloha
	{
		public CiselnikZpusobyDodani()
		{
			base.Name = "CiselnikZpusobyDodani";
			base.Caption = "Způsoby dodání";
		}

		protected override object GetFormInternal()
		{
			return new FormCiselnik<ZpusobDodani>();
		}
	}
}
