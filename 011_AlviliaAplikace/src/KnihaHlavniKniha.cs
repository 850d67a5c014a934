/*
 * Defines a task named after its class, with the caption "Hlavní kniha". Unlike the plain ledger
 * tasks, its form is KnihaHlavniKnihaForm, which adds a report action for account turnovers.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.AXForm;
using Alvilia.Aplikace.Katalog.Ulohy;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
  public class KnihaHlavniKniha : Uloha
  {
    /// <summary>
    /// Konstruktor pro <see cref="KnihaHlavniKniha"/>
    /// </summary>
    public KnihaHlavniKniha()
    {
      this.Name = nameof(KnihaHlavniKniha);
      this.Caption = "Hlavní kniha";
    }
    protected override object GetFormInternal()
    {
      return new KnihaHlavniKnihaForm();
    }
  }
}
