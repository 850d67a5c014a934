/*
 * Applies the generic PravaKDatum rights to VazbaAktivityNaGUID, adding no rules of its own.
 */
using Torravio.Framework;
namespace Alvilia.Aplikace;

[AXProxy(typeof(VazbaAktivityNaGUID))]
public class PravaKVazbeAktivitaSubjekt : PravaKDatum
{
    public PravaKVazbeAktivitaSubjekt(AXSpace dataSpace) : base(dataSpace)
    {
    }
}
