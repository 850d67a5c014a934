/*
 * A task that sets only its caption and returns a new FormDorovnaniNeuplatnenychZaloh, built with
 * a null task.
 */
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
  public class UlohaDorovnaniNeuplatnenychZaloh : Uloha
  {
    public UlohaDorovnaniNeuplatnenychZaloh()
    {
      Caption = "Dorovnání neuplatněných záloh";
    }

    protected override object GetFormInternal()
    {
      return new FormDorovnaniNeuplatnenychZaloh(null);
    }
  }
}
