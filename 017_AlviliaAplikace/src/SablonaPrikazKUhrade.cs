/*
 * Payment order template derived from SablonaDokladu. It holds a description value with its
 * VariantaDoplneniZSablonyEnum setting, a BankovniUcet reference and an owned collection of
 * SablonaRadekPrikazuKUhrade lines linked by an XPO association.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using Alvilia.Aplikace.Core;

namespace Alvilia.Aplikace
{
    [DataInfo("Šablona příkazu k úhradě")]
    public class SablonaPrikazKUhrade : SablonaDokladu
    {
        public SablonaPrikazKUhrade(Session session) : base(session) { }

        /// <summary>
        /// PopisHodnota and PopisVarianta are separate stored fields, and nothing here ties the
        /// variant to the text.
        /// </summary>
        string _PopisHodnota;

        [AXBindable("PopisHodnota")]
        public string PopisHodnota
        {
            get => GetMemberValue(nameof(PopisHodnota), ref _PopisHodnota);
            set => SetMemberValue(nameof(PopisHodnota), value, ref _PopisHodnota);
        }

        VariantaDoplneniZSablonyEnum _PopisVarianta;

        [AXBindable("PopisVarianta")]
        public VariantaDoplneniZSablonyEnum PopisVarianta
        {
            get => GetMemberValue(nameof(PopisVarianta), ref _PopisVarianta);
            set => SetMemberValue(nameof(PopisVarianta), value, ref _PopisVarianta);
        }

        BankovniUcet _BankovniUcet;
        [AXBindable("Bankovní účet")]
        public BankovniUcet BankovniUcet
        {
            get => GetMemberValue(nameof(BankovniUcet), ref _BankovniUcet);
            set => SetMemberValue(nameof(BankovniUcet), value, ref _BankovniUcet);
        }

        /// <summary>
        /// The collection end of SablonaPU-RadkySablonyPU. It has no setter, and GetCollection
        /// finds it by nameof(Radky), so both the property name and the association string on
        /// SablonaRadekPrikazuKUhrade must match.
        /// </summary>
        [Association("SablonaPU-RadkySablonyPU")]
        [AXBindable("Řádky")]
        [PevnaVazba]
        public XPCollection<SablonaRadekPrikazuKUhrade> Radky { get => GetCollection<SablonaRadekPrikazuKUhrade>(nameof(Radky)); }

    }
}
