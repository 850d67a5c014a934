/*
 * Defines the task named after its class, with the caption "Kniha přiznání DPH". Its form is a
 * generic FormKniha over PriznaniKDPH objects.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.AXForm;
using Alvilia.Aplikace.Core.Katalog;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
  public class KnihaPriznaniDPH : Uloha
  {
    public KnihaPriznaniDPH()
    {
      Name = nameof(KnihaPriznaniDPH);
      Caption = "Kniha přiznání DPH";
    }
    protected override object GetFormInternal()
    {
      return new FormKniha<PriznaniKDPH>();
    }

  }
}
