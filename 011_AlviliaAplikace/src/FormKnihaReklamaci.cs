/*
 * Declares a book form for Reklamace records that adds nothing to the behaviour inherited from
 * FormKniha.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System.Security.Claims;
using System.Windows.Forms;
using static Alvilia.Aplikace.SupervisorKlasikCore;

namespace Alvilia.Aplikace
{
    public class FormKnihaReklamaci : FormKniha<Reklamace>
    {
        public FormKnihaReklamaci(AXFormTask task = null) : base(task)
        {
        }
    }
}
