/*
 * Postal message activities list only their own type as creatable, so a new item started here is
 * always a PostovniZprava.
 */
using Torravio.Framework.Application;
using MimeKit;
using System.Net.Http;
using System.Net.Mail;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(PostovniZprava))]
    public class ChovaniPostovniZprav: ChovaniAktivitVAplikaci
    {
        public override IList<System.Type> DejTypyDatZalozitelnych(IAXInteractive zPrvku)
        {
            return new List<System.Type>() { typeof(PostovniZprava) };
        }
    }
}
