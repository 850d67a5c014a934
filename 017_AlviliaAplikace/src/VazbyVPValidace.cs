/*
 * Change handler for production-order request links. When Vydej is cleared, it deletes the request
 * that was there before. Changes to Prijem pass straight through to the base handler.
 */
using Torravio.Framework;
using System.Collections.ObjectModel;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(VazbaRadkuVP))]
    public class VazbyVPValidace : Validace<VazbaRadkuVP>
    {
        public VazbyVPValidace(AXSpace dataSpace) : base(dataSpace)
        {
        }

        public override void OnChanged(VazbaRadkuVP data, IAXObjectChangedEventArgs e)
        {
            if(e.PropertyName == nameof(data.Vydej))
            {
                if(e.OldValue is PozadavekNaProdukt)
                {
                    // Replacing Vydej with another request keeps the old one; only setting it to
                    // null deletes the old one.
                    if (e.NewValue == null)
                    {
                        PozadavekNaProdukt pnpOld = (e.OldValue as PozadavekNaProdukt);
                        pnpOld.Delete();
                    }
                }
            }

            base.OnChanged(data, e);
        }

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                return new Collection<string>() { "Prijem", "Vydej" };
            }
        }
    }
} 
