/*
 * Template record for issued orders that adds two boolean settings to SablonaDokladu. Each setting
 * is kept in a private field that goes through GetMemberValue or SetMemberValue under the
 * property's own name.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using Alvilia.Aplikace.Core;

namespace Alvilia.Aplikace
{
    [DataInfo("Šablona objednávky vystavené")]
    public class SablonaObjednavkaVystavena : SablonaDokladu
    {
        /// <summary>
        /// Only a Session constructor exists, and C# does not inherit constructors, so this type
        /// cannot be built from an AXSpace directly.
        /// </summary>
        public SablonaObjednavkaVystavena(Session session) : base(session) { }

        bool _SchvalenoHodnota;
        [AXBindable("Schváleno hodnota")]
        public bool SchvalenoHodnota
        {
            get => GetMemberValue(nameof(SchvalenoHodnota), ref _SchvalenoHodnota);
            set => SetMemberValue(nameof(SchvalenoHodnota), value, ref _SchvalenoHodnota);
        }

        /// <summary>
        /// Defaults to false until set, and the class only stores it.
        /// </summary>
        bool _PotvrzovatObjednaneMnozstvi;
        [AXBindable("Automaticky potvrzovat objednané množství")]
        public bool PotvrzovatObjednaneMnozstvi
        {
            get => GetMemberValue(nameof(PotvrzovatObjednaneMnozstvi), ref _PotvrzovatObjednaneMnozstvi);
            set => SetMemberValue(nameof(PotvrzovatObjednaneMnozstvi), value, ref _PotvrzovatObjednaneMnozstvi);
        }
    }
}
