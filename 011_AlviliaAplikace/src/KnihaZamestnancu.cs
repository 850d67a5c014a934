/*
 * Registers a task that opens the generic FormKniha list of Zamestnanec records; unlike its
 * siblings it sets only the caption, not Name.
 */
using System.Windows.Forms;

using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;

using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;


namespace Alvilia.Aplikace
{
  
  public class KnihaZamestnancu : Uloha
  {
    public KnihaZamestnancu()
    {
      Caption = "Zaměstnanci";
    }

    protected override object GetFormInternal()
    {
      return new FormKniha<Zamestnanec>();

    }

  }
} 
