/*
 * Tightens the inherited data-rights check for ServisniZakazka objects by refusing an Update when
 * SystemovyStav is Uzavřeno. Every other right, every other data type and every base refusal come
 * back as the base result.
 */
using System.ServiceModel;
using Torravio.Model;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Drawing.Imaging;
using Torravio.Framework;
using System.Xml.Serialization;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(ServisniZakazka))]
    public class ServisniZakazkaRights : PravaKZakazkam
    {
        public ServisniZakazkaRights(AXSpace dataSpace) : base(dataSpace) { }

        protected override ActionResult HasCustomDataRight(RightEnum rightType, object data)
        {
            ActionResult zaklad = base.HasCustomDataRight(rightType, data);
            ServisniZakazka zakMnu = data as ServisniZakazka;
            if (zakMnu != null)
            {
                // Only a granted result is replaced, so a base refusal keeps its own reason
                // instead of this message.
                if (zaklad.Result && rightType == RightEnum.Update && zakMnu.SystemovyStav == SystemovyStavServisniZakazkyEnum.Uzavřeno) return new ActionResult(false, "Zakázka je již uzavřena");
            }
            return zaklad;
        }
    }
}
