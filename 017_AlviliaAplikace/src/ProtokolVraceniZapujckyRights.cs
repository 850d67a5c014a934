/*
 * Adjusts field rights on return protocols. The customer and loan fields are returned as Visible
 * once either of them is set; every other property, and every other case, keeps the base right.
 */
using Torravio.Framework;
using DevExpress.Xpo;
 
namespace Alvilia.Aplikace
{
    [AXProxyAttribute(typeof(ProtokolVraceniZapujcky))]
    public class ProtokolVraceniZapujckyRights : PravaKDatum
    {
        public ProtokolVraceniZapujckyRights(AXSpace dataSpace) : base(dataSpace) { }
 
 
        protected override RightEnum GetDataRightEnum(string propertyName = null, object data = null)
        {
            RightEnum right = base.GetDataRightEnum(propertyName, data);
            // Data of another type, or null, falls through to the base right.
            if (data is ProtokolVraceniZapujcky prot)
            {
                // For example, a protocol with a loan but no customer still gets Visible for
                // Odberatel.
                if (propertyName == "Odberatel")
                {
                    if ((prot.Zapujcka != null) || (prot.Odberatel != null))
                    {
                        return RightEnum.Visible;
                    }
                }
 
                if (propertyName == "Zapujcka")
                {
                    if ((prot.Zapujcka != null) || (prot.Odberatel != null))
                    {
                        return RightEnum.Visible;
                    }
                }
            }
 
            return right;
        }
 
 
    }    
}
