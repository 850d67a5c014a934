/*
 * Handles changes to a HlavickaHlaseniMzdy: after the base OnChanged runs, KontaktniEmail is
 * replaced by ValidaceEmailu.Orez of its value whenever ValidaceEmailu.MaOrezat accepts the event
 * for that property name, and PropertiesToValidate names only that property.
 */
using System.Collections.ObjectModel;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(HlavickaHlaseniMzdy))]
    public class HlavickaHlaseniMzdyValidace : Validace<HlavickaHlaseniMzdy>
    {
        public HlavickaHlaseniMzdyValidace(AXSpace dataSpace)
            : base(dataSpace)
        {
        }

        public override void OnChanged(HlavickaHlaseniMzdy data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            if (ValidaceEmailu.MaOrezat(e, nameof(data.KontaktniEmail)))
            {
                data.KontaktniEmail = ValidaceEmailu.Orez(data.KontaktniEmail);
            }
        }

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                // A new one-item collection is returned on each read.
                return new Collection<string>() {
                    nameof(HlavickaHlaseniMzdy.KontaktniEmail)
                };
            }
        }
    }
}
