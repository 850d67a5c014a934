using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.AXForm;
using Torravio.Framework.AXPlugins;
using Alvilia.Aplikace.Core.Forms;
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
    /// <summary>
    /// Uses the dedicated form, which adds the bank export menu.
    /// </summary>
    protected override object GetFormInternal()
    {
      return new KnihaSaldokontaForm();
    }
  }
}
