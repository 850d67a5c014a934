using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    public partial class KontrolniHlaseniDPH :
        DatovyObjekt
    {
    }
}
