/*
 * Rule attached to Soubor that reacts when a file's child collection or subobject changes. It
 * marks the owning object's last change. If the file has unsaved changes, it also refreshes the
 * gallery picture for each folder the file is linked to. The base handler runs afterwards.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System.Linq;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(Soubor))]
    public class ValidaceSouboru : Validace<Soubor>
    {
		public ValidaceSouboru(Torravio.Framework.AXSpace dataSpace) : base(dataSpace) {}

        public override void OnChanged(Soubor data, Torravio.Framework.IAXObjectChangedEventArgs e)
        {
            if (e.Reason == Torravio.Framework.IAXObjectChangedReasonEnum.ObechPotomkovChanged || e.Reason == Torravio.Framework.IAXObjectChangedReasonEnum.PodobjektZmenen)
            {
                data.ObjektBase?.Objekt?.PoznamenatPosledniZmenu(null, true);
                if (data.IsChanged)
                {
                    if (data.Slozky.Any(x => x.Slozka != null))
                    {
                        // Distinct keeps a folder with several links to the file from being
                        // refreshed twice. A null folder can still pass through here, but
                        // AktualizujFotogaleriiObjektu ignores it.
                        foreach (var s in data.Slozky.Select(x => x.Slozka).Distinct())
                        {
                            SouborVeSlozce.AktualizujFotogaleriiObjektu(s);
                        }
                    }
                }
            }
            base.OnChanged(data, e);
        }
    }
}
