using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Framework.AXForm;
using Torravio.Framework.AXPlugins;
using Alvilia.Aplikace.Core;
using Alvilia.Aplikace.Core.Forms;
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
    /// <summary>
    /// Opens the ledger form over accounting entries.
    /// </summary>
    protected override object GetFormInternal()
    {
      return new FormKniha<UcetniZapis>();
    }

  }
}
