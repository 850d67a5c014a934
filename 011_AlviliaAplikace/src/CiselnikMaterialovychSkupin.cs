/*
 * Defines a task deriving from Uloha that sets its Name and Caption and overrides GetFormInternal
 * to return a new FormCiselnik of MaterialovaSkupina, captioned as product groups.
 */
namespace Alvilia.Aplikace
{
    using Alvilia.Aplikace.Forms;

    public class CiselnikMaterialovychSkupin : Uloha
    {
        public CiselnikMaterialovychSkupin()
            : base()
        { 
            this.Name = "CiselnikMaterialovychSkupin";
            this.Caption = "Skupiny produktů";
        }

        protected override object GetFormInternal()
        {
            return new FormCiselnik<MaterialovaSkupina>();
        }
    }
}
