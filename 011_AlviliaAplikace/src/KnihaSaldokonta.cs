/*
 * Defines the task named after its class, with the caption "Saldokonto". Its form is
 * KnihaSaldokontaForm, which adds an export menu for receivables.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.AXForm;
using Alvilia.Aplikace.Core.Katalog;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
  public class KnihaSaldokonta : Uloha
  {
    public KnihaSaldokonta()
    {
      Name = nameof(KnihaSaldokonta);
      Caption = "Saldokonto";
    }
    protected override object GetFormInternal()
    {
      return new KnihaSaldokontaForm();
    }
  }
}
