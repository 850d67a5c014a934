/*
 * Defines the task named after its class, with the caption "Pohyby saldokontní položky". Its form
 * is a generic FormKniha listing PohybSaldokonta objects.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.AXForm;
using Alvilia.Aplikace.Core.Katalog;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
  public class KnihaPohybuSaldokonta : Uloha
  {
    public KnihaPohybuSaldokonta()
    {
      Name = nameof(KnihaPohybuSaldokonta);
      Caption = "Pohyby saldokontní položky";
    }
    protected override object GetFormInternal()
    {
      return new FormKniha<PohybSaldokonta>();
    }

  }
}
