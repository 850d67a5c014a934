/*
 * Rejects a discount whose date window does not run forward. On a Changed event for an object that
 * is neither deleted nor marked for deletion, it sets e.Error when both dates are set and DatumOd
 * is not earlier than DatumDo. DatumOd and DatumDo are listed for validation.
 */
using System.Collections.ObjectModel;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(SlevaNaProduktAkce))]
    public class SlevaNaProduktAkceValidace : Validace<SlevaNaProduktAkce>
    {
        public SlevaNaProduktAkceValidace(AXSpace dataSpace) : base(dataSpace) { }

        public override void OnChanged(SlevaNaProduktAkce data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            switch (e.Reason)
            {
                case IAXObjectChangedReasonEnum.Changed:
                    // Deleted objects and objects marked for deletion are not checked.
                    if (!data.IsDeleted && !data.ToBeDeleted)
                    {
                        // Equal dates also fail. A window with only one bound always passes.
                        if (data.DatumOd != null && data.DatumDo != null && data.DatumOd >= data.DatumDo)
                            e.Error = "Datum od musí být menší než datum do.";
                    }
                    break;
            }
        }

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                Collection<string> result = new Collection<string>();

                result.Add(nameof(SlevaNaProduktAkce.DatumOd));
                result.Add(nameof(SlevaNaProduktAkce.DatumDo));

                return result;
            }
        }
    }
}
