using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Kontrolní hlášení DPH")]
    public partial class KontrolniHlaseniDPH :
        DatovyObjekt
    {
    }
}
