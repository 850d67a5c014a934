/*
 * Task whose form is a FormKarta of Role, created with this task passed in.
 */
using Torravio.Framework;

namespace Alvilia.Aplikace
{
	public class KartaRole : Uloha
	{
		public KartaRole()
		{
			base.Name = "KartaRole";
			base.Caption = "Role";
		}

		protected override object GetFormInternal()
		{
			return new Alvilia.Aplikace.Forms.FormKarta<Role>(this);
		}
	}
}
