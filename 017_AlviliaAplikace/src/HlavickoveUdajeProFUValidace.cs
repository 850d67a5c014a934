/*
 * Applies the same change handling to HlavickoveUdajeProFU for two properties, Email and
 * SestaviEmail: the base OnChanged runs first, then each property whose name
 * ValidaceEmailu.MaOrezat accepts for the event is overwritten with ValidaceEmailu.Orez of its
 * value.
 */
using System.Collections.ObjectModel;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(HlavickoveUdajeProFU))]
    public class HlavickoveUdajeProFUValidace : Validace<HlavickoveUdajeProFU>
    {
        public HlavickoveUdajeProFUValidace(AXSpace dataSpace)
            : base(dataSpace)
        {
        }

        public override void OnChanged(HlavickoveUdajeProFU data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            if (ValidaceEmailu.MaOrezat(e, nameof(data.Email)))
            {
                data.Email = ValidaceEmailu.Orez(data.Email);
            }

            if (ValidaceEmailu.MaOrezat(e, nameof(data.SestaviEmail)))
            {
                data.SestaviEmail = ValidaceEmailu.Orez(data.SestaviEmail);
            }
        }

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                // The two names returned here match the two checks in OnChanged; a new collection
                // is built on each read.
                return new Collection<string>() {
                    nameof(HlavickoveUdajeProFU.Email),
                    nameof(HlavickoveUdajeProFU.SestaviEmail)
                };
            }
        }
    }
}
