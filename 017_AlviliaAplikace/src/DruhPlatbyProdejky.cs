/*
 * Defines a stored record for one kind of payment on a sales receipt. It ties the payment kind to
 * receipt and cash-desk document series, a currency with an exchange rate, a cash movement kind,
 * receivable settings, a payment terminal and an EET flag. Each property reads and writes its
 * backing field through GetMemberValue and SetMemberValue, passing its own name. A static property
 * finds the cash payment in the national currency once and caches that record's Oid for later
 * calls.
 */
using System.Linq;
using System.Linq.Expressions;
using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using FluentFTP.Helpers;
using Torravio.Framework.Core;

namespace Alvilia.Aplikace
{
    [DataInfo(nazev: "Druh platby prodejky")]
	 [Ciselnik]
    public class DruhPlatbyProdejky : DatovyObjekt
    {
        /// <summary>
        /// Backing fields for the properties below; assigning them directly skips SetMemberValue.
        /// </summary>
        private DruhPohybuPokladny _DruhPohybuPokladny;
        private Ucet _UcetPohledavky;
        private string _TextPohledavky;
        private VariantaPohledavkyZProdejky _VariantaPohledávky;
        private string _KodPohledavky;
        private RadaDokladu _RadaPokladny;
        private RadaDokladu _RadaProdejek;
        private float _KurzMeny;
        private Mena _Mena;
        private SystemoveDruhyPlatbyEnum _Platidlo;
        private string _Nazev;
        private PlatebniTerminal _PlatebniTerminal;
        private bool _JeEET;

        public DruhPlatbyProdejky(Session session) : base(session)
        {

        }

        /// <summary>
        /// Short description is just the name, so it is null when Nazev has not been set.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return Nazev;
        }

        [AXBindable(caption: "Řada prodejek")]
        public RadaDokladu RadaProdejek { get => GetMemberValue(nameof(RadaProdejek), ref _RadaProdejek); set => SetMemberValue(nameof(RadaProdejek), value, ref _RadaProdejek); }

        [AXBindable(caption: "Název")]
        public string Nazev { get => GetMemberValue(nameof(Nazev), ref _Nazev); set => SetMemberValue(nameof(Nazev), value, ref _Nazev); }

        [AXBindable(caption: "Platidlo")]
        public SystemoveDruhyPlatbyEnum Platidlo { get => GetMemberValue(nameof(Platidlo), ref _Platidlo); set => SetMemberValue(nameof(Platidlo), value, ref _Platidlo); }

        [AXBindable(caption: "Měna")]
        public Mena Mena { get => GetMemberValue(nameof(Mena), ref _Mena); set => SetMemberValue(nameof(Mena), value, ref _Mena); }

        [AXBindable(caption: "Kurz")]
        public float KurzMeny { get => GetMemberValue(nameof(KurzMeny), ref _KurzMeny); set => SetMemberValue(nameof(KurzMeny), value, ref _KurzMeny); }

        [AXBindable(caption: "Řada pokladny")]
        public RadaDokladu RadaPokladny { get => GetMemberValue(nameof(RadaPokladny), ref _RadaPokladny); set => SetMemberValue(nameof(RadaPokladny), value, ref _RadaPokladny); }

        [AXBindable(caption: "DP pokladny")]
        public DruhPohybuPokladny DruhPohybuPokladny { get => GetMemberValue(nameof(DruhPohybuPokladny), ref _DruhPohybuPokladny); set => SetMemberValue(nameof(DruhPohybuPokladny), value, ref _DruhPohybuPokladny); }

        [AXBindable(caption: "KodPohledavky")]
        public string KodPohledavky { get => GetMemberValue(nameof(KodPohledavky), ref _KodPohledavky); set => SetMemberValue(nameof(KodPohledavky), value, ref _KodPohledavky); }

        [AXBindable(caption: "PlatebniTerminal")]
        public PlatebniTerminal PlatebniTerminal { get => GetMemberValue(nameof(PlatebniTerminal), ref _PlatebniTerminal); set => SetMemberValue(nameof(PlatebniTerminal), value, ref _PlatebniTerminal); }

        [AXBindable(caption: "Varianta VariantaPohledávky")]
        public VariantaPohledavkyZProdejky VariantaPohledávky { get => GetMemberValue(nameof(VariantaPohledávky), ref _VariantaPohledávky); set => SetMemberValue(nameof(VariantaPohledávky), value, ref _VariantaPohledávky); }

        [AXBindable(caption: "Text do pohledávky")]
        public string TextPohledavky { get => GetMemberValue(nameof(TextPohledavky), ref _TextPohledavky); set => SetMemberValue(nameof(TextPohledavky), value, ref _TextPohledavky); }

        [AXBindable(caption: "Účet pohledávky")]
        public Ucet UcetPohledavky { get => GetMemberValue(nameof(UcetPohledavky), ref _UcetPohledavky); set => SetMemberValue(nameof(UcetPohledavky), value, ref _UcetPohledavky); }

        [AXBindable(caption: "JeEET")]
        public bool JeEET { get => GetMemberValue(nameof(JeEET), ref _JeEET); set => SetMemberValue(nameof(JeEET), value, ref _JeEET); }

        /// <summary>
        /// The value -1 means the lookup has not run yet, and 0 means it ran and found no matching
        /// record. Because 0 is not negative, a missing record is never searched for again. The
        /// cached value then stays for the rest of the process, even if records are added or
        /// changed later.
        /// </summary>
        private static int _OidPlatbaHotovostiNarodniMena = -1;
        public static int OidPlatbaHotovostiNarodniMena
        {
            get
            {
                if (_OidPlatbaHotovostiNarodniMena < 0)
                {
                    // Opens its own session and disposes of it after the query, so the lookup
                    // never uses a caller's session or its unsaved changes.
                    using (var session = SupervisorCore.GetSession())
                    {
                        // The query has no ordering, so if several records match the national
                        // currency and the cash payment kind, this code does not fix which one is
                        // returned.
                        var druhPlatbyProdejky = session.Query<DruhPlatbyProdejky>().FirstOrDefault(x => x.Mena.Oid == Mena.OidNarodniMeny && x.Platidlo == SystemoveDruhyPlatbyEnum.Hotovost);
                        _OidPlatbaHotovostiNarodniMena = druhPlatbyProdejky != null ? druhPlatbyProdejky.Oid : 0;
                    }
                }
                // Callers receive 0 rather than an exception when no cash payment exists in the
                // national currency.
                return _OidPlatbaHotovostiNarodniMena;
            }
        }
    }
}
