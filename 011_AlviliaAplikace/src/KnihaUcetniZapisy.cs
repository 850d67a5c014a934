/*
 * Defines the task named after its class, with the caption "Účetní zápisy". Its form is a generic
 * FormKniha listing UcetniZapis objects.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.AXForm;
using Alvilia.Aplikace.Core;
using Alvilia.Aplikace.Core.Katalog;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
  public class KnihaUcetniZapisy : Uloha
  {
    public KnihaUcetniZapisy()
    {
      Name = nameof(KnihaUcetniZapisy);
      Caption = "Účetní zápisy";

    }
    protected override object GetFormInternal()
    {
      return new FormKniha<UcetniZapis>();
    }

  }
}
