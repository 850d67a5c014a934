/*
 * A task that sets its name and caption and returns a new RocniUzaverkaForm, built with a null
 * task, as its form.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
  public class RocniUzaverkaTask : Uloha
  {
    public RocniUzaverkaTask()
    {
      Name = "RocniUzaverkaTask";
      Caption = "Roční účetní uzávěrka";
    }

    protected override object GetFormInternal()
    {
      return new RocniUzaverkaForm(null);
    }
  }
}
