/*
 * Applies the PravaAktivit activity rights to Poznamka without changing any rule.
 */
using Torravio.Framework;
namespace Alvilia.Aplikace;

[AXProxy(typeof(Poznamka))]
public class PoznamkaPrava : PravaAktivit
{

    #region Konstruktory
    public PoznamkaPrava(AXSpace dataSpace) : base(dataSpace)
    {
    }
    #endregion

}
