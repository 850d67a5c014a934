/*
 * For SablonaFakturaVystavena, the base OnChanged runs first. Then FakturoidEmail, the only
 * property listed in PropertiesToValidate, is replaced by ValidaceEmailu.Orez of its value
 * whenever ValidaceEmailu.MaOrezat accepts the change event for that name.
 */
using System.Collections.ObjectModel;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [AXProxy(typeof(SablonaFakturaVystavena))]
    public class SablonaFakturaVystavenaEmailValidace : Validace<SablonaFakturaVystavena>
    {
        public SablonaFakturaVystavenaEmailValidace(AXSpace dataSpace)
            : base(dataSpace)
        {
        }

        public override void OnChanged(SablonaFakturaVystavena data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            // Other properties of the template are left to the base handling.
            if (ValidaceEmailu.MaOrezat(e, nameof(data.FakturoidEmail)))
            {
                data.FakturoidEmail = ValidaceEmailu.Orez(data.FakturoidEmail);
            }
        }

        #region Validace objektu

        public override Collection<string> PropertiesToValidate
        {
            get
            {
                return new Collection<string>() {
                    nameof(SablonaFakturaVystavena.FakturoidEmail)
                };
            }
        }

        #endregion
    }
}
