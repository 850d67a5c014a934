/*
 * Keeps only Jizda records whose Vykaz.Stroj key is among the keys of the data selected in the
 * calling element.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Graphics;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
  public class AkceJizdStroje : PojmenovanaAkceVazby<Jizda>
  {
    public override CriteriaOperator DejFiltrVazby()
    {
      return new InOperator("Vykaz.Stroj.Oid", DejKliceVybranychDatVolajicihoPrvku());
    }
  }
}
