/*
 * Template record for incoming orders that extends SablonaDokladu with text codes for several
 * document kinds and a set of boolean switches. Every property follows one pattern. A private
 * backing field is passed by ref to GetMemberValue or SetMemberValue together with nameof of the
 * property, so the base class handles the stored value. The class holds no logic of its own and
 * never reads its own settings.
 */
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using Alvilia.Aplikace.Core;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("Šablona objednávky došlé")]
    public class SablonaObjednavkaDosla : SablonaDokladu
    {
        /// <summary>
        /// This is the XPO construction path. The given Session goes unchanged to the base
        /// constructor, and no further setup happens, so string fields start as null and flags
        /// start as false.
        /// </summary>
        public SablonaObjednavkaDosla(Session session) : base(session) { }
        /// <summary>
        /// A second entry point that takes an AXSpace. It is passed straight to the base, with the
        /// same untouched field defaults as the Session overload.
        /// </summary>
        public SablonaObjednavkaDosla(AXSpace dataSpace) : base(dataSpace) { }

        /// <summary>
        /// Backing fields are only touched through their own property. Each accessor pairs the
        /// field with nameof(property), so renaming a property also changes the name string that
        /// the base helpers receive.
        /// </summary>
        string _KodRadyDLHodnota;
        [AXBindable("Kód řady DL")]
        public string KodRadyDLHodnota
        {
            get => GetMemberValue(nameof(KodRadyDLHodnota), ref _KodRadyDLHodnota);
            set => SetMemberValue(nameof(KodRadyDLHodnota), value, ref _KodRadyDLHodnota);
        }

        /// <summary>
        /// The code properties are free text. This class applies no format check, so null, empty
        /// and any other string are handed to SetMemberValue as they are.
        /// </summary>
        string _KodRadyZVHodnota;
        [AXBindable("Kód řady záloh")]
        public string KodRadyZVHodnota
        {
            get => GetMemberValue(nameof(KodRadyZVHodnota), ref _KodRadyZVHodnota);
            set => SetMemberValue(nameof(KodRadyZVHodnota), value, ref _KodRadyZVHodnota);
        }

        string _KodRadyVPHodnota;
        [AXBindable("Kód řady VP")]
        public string KodRadyVPHodnota
        {
            get => GetMemberValue(nameof(KodRadyVPHodnota), ref _KodRadyVPHodnota);
            set => SetMemberValue(nameof(KodRadyVPHodnota), value, ref _KodRadyVPHodnota);
        }

        string _KodRadyPEHodnota;
        [AXBindable("Kód řady PE")]
        public string KodRadyPEHodnota
        {
            get => GetMemberValue(nameof(KodRadyPEHodnota), ref _KodRadyPEHodnota);
            set => SetMemberValue(nameof(KodRadyPEHodnota), value, ref _KodRadyPEHodnota);
        }

        string _KodRadyPRHodnota;
        [AXBindable("Kód řady PR")]
        public string KodRadyPRHodnota
        {
            get => GetMemberValue(nameof(KodRadyPRHodnota), ref _KodRadyPRHodnota);
            set => SetMemberValue(nameof(KodRadyPRHodnota), value, ref _KodRadyPRHodnota);
        }

        string _KodRadyVYHodnota;
        [AXBindable("Kód řady VY")]
        public string KodRadyVYHodnota
        {
            get => GetMemberValue(nameof(KodRadyVYHodnota), ref _KodRadyVYHodnota);
            set => SetMemberValue(nameof(KodRadyVYHodnota), value, ref _KodRadyVYHodnota);
        }

        bool _RezervovatObjednaneMnozstvi;
        [AXBindable("Rezervovat potvrzené množství")]
        public bool RezervovatPotvrzeneMnozstvi
        {
            get => GetMemberValue(nameof(RezervovatPotvrzeneMnozstvi), ref _RezervovatPotvrzeneMnozstvi);
            set => SetMemberValue(nameof(RezervovatPotvrzeneMnozstvi), value, ref _RezervovatPotvrzeneMnozstvi);
        }

        bool _RezervovatPotvrzeneMnozstvi;
        [AXBindable("Rezervovat objednané množství")]
        public bool RezervovatObjednaneMnozstvi
        {
            get => GetMemberValue(nameof(RezervovatObjednaneMnozstvi), ref _RezervovatObjednaneMnozstvi);
            set => SetMemberValue(nameof(RezervovatObjednaneMnozstvi), value, ref _RezervovatObjednaneMnozstvi);
        }

        /// <summary>
        /// A plain bool with no column attributes, so a missing value reads as false.
        /// </summary>
        bool _SchvalenoHodnota;
        [AXBindable("Schváleno hodnota")]
        public bool SchvalenoHodnota
        {
            get => GetMemberValue(nameof(SchvalenoHodnota), ref _SchvalenoHodnota);
            set => SetMemberValue(nameof(SchvalenoHodnota), value, ref _SchvalenoHodnota);
        }

        /// <summary>
        /// Nullable(false) together with ColumnDefaultValue(false) makes XPO create a NOT NULL
        /// column with a database default of false. Rows written without this column therefore get
        /// false instead of breaking the constraint.
        /// </summary>
        bool _AutomatickySchvalitSPoznamkou;
        [AXBindable("Automaticky schválit objednávku s poznámkou")]

        [Nullable(false)]
        [ColumnDefaultValue(false)]
        public bool AutomatickySchvalitSPoznamkou
        {
            get => GetMemberValue(nameof(AutomatickySchvalitSPoznamkou), ref _AutomatickySchvalitSPoznamkou);
            set => SetMemberValue(nameof(AutomatickySchvalitSPoznamkou), value, ref _AutomatickySchvalitSPoznamkou);
        }

        /// <summary>
        /// The caption refers to a quantity of 0. The property only stores the flag, and nothing in
        /// this class rejects such lines.
        /// </summary>
        bool _NepovolitRadekBezMnozstvi;
        [AXBindable("Nepovolit mnozstvi=0")]
        public bool NepovolitRadekBezMnozstvi
        {
            get => GetMemberValue(nameof(NepovolitRadekBezMnozstvi), ref _NepovolitRadekBezMnozstvi);
            set => SetMemberValue(nameof(NepovolitRadekBezMnozstvi), value, ref _NepovolitRadekBezMnozstvi);
        }

        bool _NepovolitRadekBezProduktu;
        [AXBindable("Nepovolit řádek bez produktu")]
        public bool NepovolitRadekBezProduktu
        {
            get => GetMemberValue(nameof(NepovolitRadekBezProduktu), ref _NepovolitRadekBezProduktu);
            set => SetMemberValue(nameof(NepovolitRadekBezProduktu), value, ref _NepovolitRadekBezProduktu);
        }

        /// <summary>
        /// This is a stored switch only; no logic in this class consults it.
        /// </summary>
        bool _NeprepisovatNenulovySkladPodleProduktu;
        [AXBindable("Nepřepisovat sklad podle produktu")]
        public bool NeprepisovatNenulovySkladPodleProduktu
        {
            get => GetMemberValue(nameof(NeprepisovatNenulovySkladPodleProduktu), ref _NeprepisovatNenulovySkladPodleProduktu);
            set => SetMemberValue(nameof(NeprepisovatNenulovySkladPodleProduktu), value, ref _NeprepisovatNenulovySkladPodleProduktu);
        }

        bool _FakturaceAzPoDoruceni;
        [AXBindable("FV až po doručení?")]
        public bool FakturaceAzPoDoruceni
        {
            get => GetMemberValue(nameof(FakturaceAzPoDoruceni), ref _FakturaceAzPoDoruceni);
            set => SetMemberValue(nameof(FakturaceAzPoDoruceni), value, ref _FakturaceAzPoDoruceni);
        }

        /// <summary>
        /// This uses the same NOT NULL, default-false column setup as
        /// AutomatickySchvalitSPoznamkou, so existing rows get false when the column is added.
        /// </summary>
        bool _PouzitSablonuRadku;
        [AXBindable("Pořízení šablonou?")]

        [Nullable(false)]
        [ColumnDefaultValue(false)]
        public bool PouzitSablonuRadku
        {
            get => GetMemberValue(nameof(PouzitSablonuRadku), ref _PouzitSablonuRadku);
            set => SetMemberValue(nameof(PouzitSablonuRadku), value, ref _PouzitSablonuRadku);
        }
    }
}
