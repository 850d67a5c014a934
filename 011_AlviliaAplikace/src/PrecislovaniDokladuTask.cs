/*
 * Defines the task with the caption "Přečíslování dokladů", which opens PrecislovaniDokladuForm.
 * Unlike the ledger tasks, its constructor sets no Name.
 */
using Torravio.Framework;
using static Torravio.Framework.AXForm;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
  public class PrecislovaniDokladuTask : Uloha
  {
    public PrecislovaniDokladuTask()
    {
      Caption = "Přečíslování dokladů";
    }

    protected override object GetFormInternal()
    {
      return new PrecislovaniDokladuForm();
    }
  }
}
