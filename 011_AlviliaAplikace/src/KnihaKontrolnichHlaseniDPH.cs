/*
 * Defines the task named after its class, with the caption "Kniha kontrolních hlášení". Its form
 * is a generic FormKniha listing KontrolniHlaseniDPH objects.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.AXForm;
using Alvilia.Aplikace.Core.Katalog;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
  public class KnihaKontrolnichHlaseniDPH : Uloha
  {
    public KnihaKontrolnichHlaseniDPH()
    {
      Name = nameof(KnihaKontrolnichHlaseniDPH);
      Caption = "Kniha kontrolních hlášení";
    }
    protected override object GetFormInternal()
    {
      return new FormKniha<KontrolniHlaseniDPH>();
    }

  }
}
