/*
 * Task named CiselnikZpusobyUhrady whose form is a new FormCiselnik of ZpusobUhrady on each
 * GetFormInternal call.
 */
using Torravio.Framework;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
	public class CiselnikZpusobyUhrady : Uloha
	{
		public CiselnikZpusobyUhrady()
		{
			base.Name = "CiselnikZpusobyUhrady";
			base.Caption = "Způsoby úhrady";
		}

		protected override object GetFormInternal()
		{
			return new FormCiselnik<ZpusobUhrady>();
		}
	}
}
