using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Jakost produktu (číselník jakostí).
    /// </summary>
    [DataInfo("Jakost")]
    [Ciselnik]
    public class Jakost : DatovyObjekt
    {
        public Jakost(Session session) : base(session)
        {
        }
    }
}
