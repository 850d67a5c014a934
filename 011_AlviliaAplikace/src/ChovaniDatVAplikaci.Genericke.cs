using Torravio.Framework;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Vrací chování pro datové objekty zdejší aplikace.
    /// </summary>
    public class ChovaniDatVAplikaci<T> : ChovaniDatVAplikaci where T : DatovyObjekt
    {
    }
}
