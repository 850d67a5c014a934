/*
 * Defines the task named after its class, with the caption "Kniha DPH". Its form is a plain
 * FormKniha listing RadekDPH objects.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.AXForm;
using Alvilia.Aplikace.Core.Katalog;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
  public class KnihaDPH : Uloha
  {
    public KnihaDPH()
    {
      Name = nameof(KnihaDPH);
      Caption = "Kniha DPH";
    }
    protected override object GetFormInternal()
    {
      return new FormKniha<RadekDPH>();
    }

  }
}
