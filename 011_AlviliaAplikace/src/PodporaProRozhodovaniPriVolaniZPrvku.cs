/*
 * Wraps an interactive element in InformaceOInteraktivnimPrvku and exposes its data, its form's
 * data space when that is a DatovyProstor, and that space's editing state, which is
 * TypPraceSDatyEnum.Zadny when there is no such space.
 */
using Torravio.Framework;
namespace Alvilia.Aplikace;

public class PodporaProRozhodovaniPriVolaniZPrvku
{
    public InformaceOInteraktivnimPrvku Prvek { get; set; }

    /// <summary>
    /// Unlike Prostor, this does not check Prvek for null.
    /// </summary>
    public DataStruct Data
    {
        get
        {
            return this.Prvek.Data;
        }
    }

    public DatovyProstor Prostor
    {
        get
        {
            var datovyProstor = Prvek?.Form.DataSpace as DatovyProstor;
            return datovyProstor;
        }
    }

    public TypPraceSDatyEnum RezimEditace
    {
        get
        {
            if(this.Prostor != null)
                return this.Prostor.StavEditace;
            return TypPraceSDatyEnum.Zadny;
        }
    }

    public PodporaProRozhodovaniPriVolaniZPrvku(IAXInteractive proPrvek)
    {
        this.Prvek = new InformaceOInteraktivnimPrvku(proPrvek);
    }
}
