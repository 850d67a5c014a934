/*
 * Defines the task "Závazky", which lists a filtered subset of PolozkaSaldokonta items.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.AXForm;
using Alvilia.Aplikace.Core;
using Alvilia.Aplikace.Core.Katalog;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
  public class KnihaZavazku : Uloha
  {
    public KnihaZavazku()
    {
      Name = nameof(KnihaZavazku);
      Caption = "Závazky";

    }
    protected override object GetFormInternal()
    {
      // Only items whose Druh casts to 10 through 19 pass the filter; values of 9 or 20 are
      // excluded.
      return new FormKniha<PolozkaSaldokonta>(x => (int)x.Druh >= 10 && (int)x.Druh < 20);
    }

  }
}
