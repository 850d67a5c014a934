/*
 * Registers the monthly attendance task, setting its caption in the constructor and returning a
 * new FormSestavaVykazDochazkySmen whenever the form is requested.
 */
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using static Alvilia.Aplikace.SupervisorKlasikCore;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;

using Alvilia.Aplikace.Properties;

namespace Alvilia.Aplikace.Katalog.Ulohy
{
    public class SestavaVykazDochazkySmen : Uloha
    {

		public SestavaVykazDochazkySmen()
		{
			Caption = "Měsíční docházka";
		}

		protected override object GetFormInternal()
        {
            return new FormSestavaVykazDochazkySmen();
        }
    }
}
