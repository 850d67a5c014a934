/*
 * Behaviour for Pobocka data, registered through AXProxy. The create, edit and view actions each
 * return an AkceKartySubjektu for this behaviour's DataType, differing only in VeStavu. Pobocka is
 * the only type offered for creation.
 */
using Torravio.Framework;
namespace Alvilia.Aplikace;

[AXProxy(typeof(Pobocka))]
public class ChovaniPobocek : ChovaniSubjektu
{
    public ChovaniPobocek() : base()
    {
    }


    public override Akce DejAkciZalozeniDat()
    {
        return new AkceKartySubjektu() { TypDat = this.DataType, VeStavu = TypPraceSDatyEnum.Zalozeni };
    }

    public override IList<Type> DejTypyDatZalozitelnych(IAXInteractive zPrvku)
    {
        return new List<Type>() { typeof(Pobocka) };
    }

    public override Akce DejAkciOpravyDat(IAXInteractive zPrvku)
    {
        return new AkceKartySubjektu() { TypDat = this.DataType, VeStavu = TypPraceSDatyEnum.Oprava };
    }

    public override Akce DejAkciZobrazeniDat(IAXInteractive zPrvku)
    {
        return new AkceKartySubjektu() { TypDat = this.DataType, VeStavu = TypPraceSDatyEnum.Zobrazeni };
    }
}
