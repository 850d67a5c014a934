/*
 * Holds one VAT return as a persisted XPO object: period and version settings, header data, a set
 * of decimal line values and a collection of row copies. sestavitVykaz reads approved RadekDPH
 * records of Rok between MesicOd and MesicDo and copies them into Radky. It sums them per return
 * line taken from each row's SkupinaDPH, writes the sums into the r-fields and, for the two
 * supplementary types, subtracts an earlier version through RozdilVerzi. The build does not call
 * PrepocistVykaz, which derives r46, r52o and r62 to r66, so that has to run before
 * ExporovatVykazDoXML, which only reads stored fields into an XElement tree.
 * porovnaniNaAktualniRadkyDPH and dejCursorZuctovani both work from the copies in Radky.
 */
using DevExpress.Data.Filtering;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using System.Linq;
using System.Xml.Linq;
using Torravio.Framework;
using Torravio.Shared;
using DevExpress.Xpo;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace {
    /// <summary>
    /// Each r-property holds one amount keyed by its return line. In the build, a z suffix receives
    /// a summed base (ZakladKC), d and dp receive summed tax, and dk receives the deduction of rows
    /// flagged Kratit. Fields without a suffix take the base.
    /// </summary>
    [DataInfo("Přiznání k DPH")]
    public class PriznaniKDPH : DatovyObjekt {
        /// <summary>
        /// In-memory row returned by dejCursorZuctovani, one per return line and account; it
        /// derives from no XPO class and is never saved here. Druh is "Povinnost" with the amount
        /// in ZuctovatMd, or "Odpočet" with the amount in ZuctovatDal, and the other amount stays
        /// at its default 0.
        /// </summary>
        public class CursorRadekZuctovaniDPH {
            public string Druh { get; set; }
            public Ucet Ucet { get; set; }
            public int RadekPriznani { get; set; }
            public decimal ZuctovatMd { get; set; }
            public decimal ZuctovatDal { get; set; }
            public string Poznamka { get; set; }
        }
        /// <summary>
        /// The session passed here becomes the Session that sestavitVykaz,
        /// porovnaniNaAktualniRadkyDPH and RozdilVerzi query, and in which the row copies are
        /// created and deleted.
        /// </summary>
        public PriznaniKDPH(DevExpress.Xpo.Session session) : base(session) {
        }
        /// <summary>
        /// Matched against MesicDPH.Rok in both ledger queries and against Rok of the earlier
        /// version in RozdilVerzi; exported as rok.
        /// </summary>
        private int _Rok;
        [AXBindable("Rok")]
        public int Rok {
            get => GetMemberValue(ref _Rok);
            set => SetMemberValue(value, ref _Rok);
        }
        /// <summary>
        /// Inclusive lower bound on MesicDPH.Mesic; together with MesicDo it alone decides which
        /// ledger months enter the build, so 4 to 6 takes months 4, 5 and 6. If MesicOd is greater
        /// than MesicDo, the queries find no rows and every line the build fills becomes 0 for a
        /// regular return.
        /// </summary>
        private int _MesicOd;
        [AXBindable("Měsíc od")]
        public int MesicOd {
            get => GetMemberValue(ref _MesicOd);
            set => SetMemberValue(value, ref _MesicOd);
        }

        /// <summary>
        /// Inclusive upper bound on MesicDPH.Mesic; the export also writes koef_p20_vypor only when
        /// this is 12.
        /// </summary>
        private int _MesicDo;
        [AXBindable("Měsíc do")]
        public int MesicDo {
            get => GetMemberValue(ref _MesicDo);
            set => SetMemberValue(value, ref _MesicDo);
        }
        /// <summary>
        /// Written as mesic or ctvrt depending on TypObdobi, and used with Rok to find the earlier
        /// version in RozdilVerzi. It plays no part in the month filter, and nothing here checks
        /// that it agrees with MesicOd and MesicDo.
        /// </summary>
        private int _Obdobi;
        [AXBindable("Období")]
        public int Obdobi {
            get => GetMemberValue(ref _Obdobi);
            set => SetMemberValue(value, ref _Obdobi);
        }

        private DateTime _ObdobiOdDne;
        [AXBindable("Část období ode dne")]
        public DateTime ObdobiOdDne {
            get => GetMemberValue(ref _ObdobiOdDne);
            set => SetMemberValue(value, ref _ObdobiOdDne);
        }
        private DateTime _ObdobiPoDen;
        [AXBindable("ObdobiPoDen")]
        public DateTime ObdobiPoDen {
            get => GetMemberValue(ref _ObdobiPoDen);
            set => SetMemberValue(value, ref _ObdobiPoDen);
        }
        /// <summary>
        /// Only Měsíční selects the mesic attribute in the export; every other value writes Obdobi
        /// as ctvrt.
        /// </summary>
        private TypObdobíDHEnum _TypObdobi;
        [AXBindable("Typ období (plátce)")]
        public TypObdobíDHEnum TypObdobi {
            get => GetMemberValue(ref _TypObdobi);
            set => SetMemberValue(value, ref _TypObdobi);
        }
        /// <summary>
        /// Dodatečné and DodatečnéOpravné change four things: the build subtracts the earlier
        /// version, PrepocistVykaz fills r66 instead of r64 and r65, the export adds d_zjist, and
        /// VetaR may be written. Each listed value maps to its own dapdph_forma letter, and an
        /// unlisted value exports as B.
        /// </summary>
        private TypPriznaniDPHEnum _TypPriznani;
        [AXBindable("Typ přiznání")]
        public TypPriznaniDPHEnum TypPriznani {
            get => GetMemberValue(ref _TypPriznani);
            set => SetMemberValue(value, ref _TypPriznani);
        }
        /// <summary>
        /// Another return refers to this number through its KVerzi; it also appears in
        /// DejKratkyPopis.
        /// </summary>
        private int _Verze;
        [AXBindable("Verze")]
        public int Verze {
            get => GetMemberValue(ref _Verze);
            set => SetMemberValue(value, ref _Verze);
        }
        /// <summary>
        /// RozdilVerzi takes the first PriznaniKDPH with the same Rok, the same Obdobi and Verze
        /// equal to this value; if none exists, no subtraction happens.
        /// </summary>
        private int _KVerzi;
        [AXBindable("Dodatečné k verzi")]
        public int KVerzi {
            get => GetMemberValue(ref _KVerzi);
            set => SetMemberValue(value, ref _KVerzi);
        }
        /// <summary>
        /// Stored in a column of size 72 by the XPO Size attribute; exported as t_prilohy in VetaR,
        /// only for supplementary types and only when it is not null, empty or whitespace.
        /// </summary>
        private string _Duvody;
        [AXBindable("Duvody")]
        [DevExpress.Xpo.Size(72)]
        public string Duvody {
            get => GetMemberValue(ref _Duvody);
            set => SetMemberValue(value, ref _Duvody);
        }
        /// <summary>
        /// Written as d_zjist for the two supplementary types only, using the short date pattern
        /// "d" of the current culture.
        /// </summary>
        private DateTime _DatumZjisteniDuvodu;
        [AXBindable("Datum zjištění důvodů dod.př.")]
        public DateTime DatumZjisteniDuvodu {
            get => GetMemberValue(ref _DatumZjisteniDuvodu);
            set => SetMemberValue(value, ref _DatumZjisteniDuvodu);
        }
        /// <summary>
        /// Set by each build: true when at least one approved row has a positive RadekPovinost,
        /// even if its amounts sum to 0; exported as trans with A or N.
        /// </summary>
        private bool _VzniklaPovinnost;
        [AXBindable("Vznikla povinnost?")]
        public bool VzniklaPovinnost {
            get => GetMemberValue(ref _VzniklaPovinnost);
            set => SetMemberValue(value, ref _VzniklaPovinnost);
        }

        /// <summary>
        /// Exported as d_poddp; ToString("d") uses the current culture's short date pattern, so the
        /// text follows the regional settings of the running thread.
        /// </summary>
        private DateTime _DatumSestaveni;
        [AXBindable("Datum sestavení")]
        public DateTime DatumSestaveni {
            get => GetMemberValue(ref _DatumSestaveni);
            set => SetMemberValue(value, ref _DatumSestaveni);
        }

        /// <summary>
        /// Source of every VetaP value and of c_okec; the export reads it without a null check, so
        /// it must be assigned before ExporovatVykazDoXML runs.
        /// </summary>
        private HlavickoveUdajeProFU _HlavickoveUdaje;
        [AXBindable("Hlavičkové údaje")]
        public HlavickoveUdajeProFU HlavickoveUdaje { get => GetMemberValue(ref _HlavickoveUdaje); set => SetMemberValue(value, ref _HlavickoveUdaje); }

        #region Vykaz 
        private decimal _r1z;
        [AXBindable("r1z", "n0")]
        public decimal r1z { get => GetMemberValue(ref _r1z); set => SetMemberValue(value, ref _r1z); }
        private decimal _r1d;
        [AXBindable("r1d", "n0")]
        public decimal r1d { get => GetMemberValue(ref _r1d); set => SetMemberValue(value, ref _r1d); }
        private decimal _r2z;
        [AXBindable("r2z", "n0")]
        public decimal r2z { get => GetMemberValue(ref _r2z); set => SetMemberValue(value, ref _r2z); }
        private decimal _r2d;
        [AXBindable("r2d", "n0")]
        public decimal r2d { get => GetMemberValue(ref _r2d); set => SetMemberValue(value, ref _r2d); }
        private decimal _r3z;
        [AXBindable("r3z", "n0")]
        public decimal r3z { get => GetMemberValue(ref _r3z); set => SetMemberValue(value, ref _r3z); }
        private decimal _r3d;
        [AXBindable("r3d", "n0")]
        public decimal r3d { get => GetMemberValue(ref _r3d); set => SetMemberValue(value, ref _r3d); }
        private decimal _r4z;
        [AXBindable("r4z", "n0")]
        public decimal r4z { get => GetMemberValue(ref _r4z); set => SetMemberValue(value, ref _r4z); }
        private decimal _r4d;
        [AXBindable("r4d", "n0")]
        public decimal r4d { get => GetMemberValue(ref _r4d); set => SetMemberValue(value, ref _r4d); }
        private decimal _r5z;
        [AXBindable("r5z", "n0")]
        public decimal r5z { get => GetMemberValue(ref _r5z); set => SetMemberValue(value, ref _r5z); }
        private decimal _r5d;
        [AXBindable("r5d", "n0")]
        public decimal r5d { get => GetMemberValue(ref _r5d); set => SetMemberValue(value, ref _r5d); }
        private decimal _r6z;
        [AXBindable("r6z", "n0")]
        public decimal r6z { get => GetMemberValue(ref _r6z); set => SetMemberValue(value, ref _r6z); }
        private decimal _r6d;
        [AXBindable("r6d", "n0")]
        public decimal r6d { get => GetMemberValue(ref _r6d); set => SetMemberValue(value, ref _r6d); }
        private decimal _r7z;
        [AXBindable("r7z", "n0")]
        public decimal r7z { get => GetMemberValue(ref _r7z); set => SetMemberValue(value, ref _r7z); }
        private decimal _r7d;
        [AXBindable("r7d", "n0")]
        public decimal r7d { get => GetMemberValue(ref _r7d); set => SetMemberValue(value, ref _r7d); }
        private decimal _r8z;
        [AXBindable("r8z", "n0")]
        public decimal r8z { get => GetMemberValue(ref _r8z); set => SetMemberValue(value, ref _r8z); }
        private decimal _r8d;
        [AXBindable("r8d", "n0")]
        public decimal r8d { get => GetMemberValue(ref _r8d); set => SetMemberValue(value, ref _r8d); }
        private decimal _r9z;
        [AXBindable("r9z", "n0")]
        public decimal r9z { get => GetMemberValue(ref _r9z); set => SetMemberValue(value, ref _r9z); }
        private decimal _r9d;
        [AXBindable("r9d", "n0")]
        public decimal r9d { get => GetMemberValue(ref _r9d); set => SetMemberValue(value, ref _r9d); }
        private decimal _r10z;
        [AXBindable("r10z", "n0")]
        public decimal r10z { get => GetMemberValue(ref _r10z); set => SetMemberValue(value, ref _r10z); }
        private decimal _r10d;
        [AXBindable("r10d", "n0")]
        public decimal r10d { get => GetMemberValue(ref _r10d); set => SetMemberValue(value, ref _r10d); }
        private decimal _r11z;
        [AXBindable("r11z", "n0")]
        public decimal r11z { get => GetMemberValue(ref _r11z); set => SetMemberValue(value, ref _r11z); }
        private decimal _r11d;
        [AXBindable("r11d", "n0")]
        public decimal r11d { get => GetMemberValue(ref _r11d); set => SetMemberValue(value, ref _r11d); }
        private decimal _r12z;
        [AXBindable("r12z", "n0")]
        public decimal r12z { get => GetMemberValue(ref _r12z); set => SetMemberValue(value, ref _r12z); }
        private decimal _r12d;
        [AXBindable("r12d", "n0")]
        public decimal r12d { get => GetMemberValue(ref _r12d); set => SetMemberValue(value, ref _r12d); }
        private decimal _r13z;
        [AXBindable("r13z", "n0")]
        public decimal r13z { get => GetMemberValue(ref _r13z); set => SetMemberValue(value, ref _r13z); }
        private decimal _r13d;
        [AXBindable("r13d", "n0")]
        public decimal r13d { get => GetMemberValue(ref _r13d); set => SetMemberValue(value, ref _r13d); }
        private decimal _r20;
        [AXBindable("r20", "n0")]
        public decimal r20 { get => GetMemberValue(ref _r20); set => SetMemberValue(value, ref _r20); }
        private decimal _r21;
        [AXBindable("r21", "n0")]
        public decimal r21 { get => GetMemberValue(ref _r21); set => SetMemberValue(value, ref _r21); }
        private decimal _r22;
        [AXBindable("r22", "n0")]
        public decimal r22 { get => GetMemberValue(ref _r22); set => SetMemberValue(value, ref _r22); }
        private decimal _r23;
        [AXBindable("r23", "n0")]
        public decimal r23 { get => GetMemberValue(ref _r23); set => SetMemberValue(value, ref _r23); }
        private decimal _r24;
        [AXBindable("r24", "n0")]
        public decimal r24 { get => GetMemberValue(ref _r24); set => SetMemberValue(value, ref _r24); }
        private decimal _r25;
        [AXBindable("r25", "n0")]
        public decimal r25 { get => GetMemberValue(ref _r25); set => SetMemberValue(value, ref _r25); }
        private decimal _r26;
        [AXBindable("r26", "n0")]
        public decimal r26 { get => GetMemberValue(ref _r26); set => SetMemberValue(value, ref _r26); }
        /// <summary>
        /// r30 is filled from the deduction groups and r31 from the obligation groups. r32, r33 and
        /// r34 are not written by any method here and keep whatever value they were given, yet all
        /// five are exported in Veta3.
        /// </summary>
        private decimal _r30;
        [AXBindable("r30", "n0")]
        public decimal r30 { get => GetMemberValue(ref _r30); set => SetMemberValue(value, ref _r30); }
        private decimal _r31;
        [AXBindable("r31", "n0")]
        public decimal r31 { get => GetMemberValue(ref _r31); set => SetMemberValue(value, ref _r31); }
        private decimal _r32;
        [AXBindable("r32", "n0")]
        public decimal r32 { get => GetMemberValue(ref _r32); set => SetMemberValue(value, ref _r32); }
        private decimal _r33;
        [AXBindable("r33", "n0")]
        public decimal r33 { get => GetMemberValue(ref _r33); set => SetMemberValue(value, ref _r33); }
        private decimal _r34;
        [AXBindable("r34", "n0")]
        public decimal r34 { get => GetMemberValue(ref _r34); set => SetMemberValue(value, ref _r34); }
        private decimal _r40z;
        [AXBindable("r40z", "n0")]
        public decimal r40z { get => GetMemberValue(ref _r40z); set => SetMemberValue(value, ref _r40z); }
        private decimal _r40dp;
        [AXBindable("r40dp", "n0")]
        public decimal r40dp { get => GetMemberValue(ref _r40dp); set => SetMemberValue(value, ref _r40dp); }
        private decimal _r40dk;
        [AXBindable("r40dk", "n0")]
        public decimal r40dk { get => GetMemberValue(ref _r40dk); set => SetMemberValue(value, ref _r40dk); }
        private decimal _r41z;
        [AXBindable("r41z", "n0")]
        public decimal r41z { get => GetMemberValue(ref _r41z); set => SetMemberValue(value, ref _r41z); }
        private decimal _r41dp;
        [AXBindable("r41dp", "n0")]
        public decimal r41dp { get => GetMemberValue(ref _r41dp); set => SetMemberValue(value, ref _r41dp); }
        private decimal _r41dk;
        [AXBindable("r41dk", "n0")]
        public decimal r41dk { get => GetMemberValue(ref _r41dk); set => SetMemberValue(value, ref _r41dk); }
        private decimal _r42z;
        [AXBindable("r42z", "n0")]
        public decimal r42z { get => GetMemberValue(ref _r42z); set => SetMemberValue(value, ref _r42z); }
        private decimal _r42dp;
        [AXBindable("r42dp", "n0")]
        public decimal r42dp { get => GetMemberValue(ref _r42dp); set => SetMemberValue(value, ref _r42dp); }
        private decimal _r42dk;
        [AXBindable("r42dk", "n0")]
        public decimal r42dk { get => GetMemberValue(ref _r42dk); set => SetMemberValue(value, ref _r42dk); }
        private decimal _r43z;
        [AXBindable("r43z", "n0")]
        public decimal r43z { get => GetMemberValue(ref _r43z); set => SetMemberValue(value, ref _r43z); }
        private decimal _r43dp;
        [AXBindable("r43dp", "n0")]
        public decimal r43dp { get => GetMemberValue(ref _r43dp); set => SetMemberValue(value, ref _r43dp); }
        private decimal _r43dk;
        [AXBindable("r43dk", "n0")]
        public decimal r43dk { get => GetMemberValue(ref _r43dk); set => SetMemberValue(value, ref _r43dk); }
        private decimal _r44z;
        [AXBindable("r44z", "n0")]
        public decimal r44z { get => GetMemberValue(ref _r44z); set => SetMemberValue(value, ref _r44z); }
        private decimal _r44dp;
        [AXBindable("r44dp", "n0")]
        public decimal r44dp { get => GetMemberValue(ref _r44dp); set => SetMemberValue(value, ref _r44dp); }
        private decimal _r44dk;
        [AXBindable("r44dk", "n0")]
        public decimal r44dk { get => GetMemberValue(ref _r44dk); set => SetMemberValue(value, ref _r44dk); }
        private decimal _r45z;
        [AXBindable("r45z", "n0")]
        public decimal r45z { get => GetMemberValue(ref _r45z); set => SetMemberValue(value, ref _r45z); }
        private decimal _r45dp;
        [AXBindable("r45dp", "n0")]
        public decimal r45dp { get => GetMemberValue(ref _r45dp); set => SetMemberValue(value, ref _r45dp); }
        private decimal _r45dk;
        [AXBindable("r45dk", "n0")]
        public decimal r45dk { get => GetMemberValue(ref _r45dk); set => SetMemberValue(value, ref _r45dk); }
        private decimal _r46z;
        [AXBindable("r46z", "n0")]
        public decimal r46z { get => GetMemberValue(ref _r46z); set => SetMemberValue(value, ref _r46z); }
        private decimal _r46dp;
        [AXBindable("r46dp", "n0")]
        public decimal r46dp { get => GetMemberValue(ref _r46dp); set => SetMemberValue(value, ref _r46dp); }
        private decimal _r46dk;
        [AXBindable("r46dk", "n0")]
        public decimal r46dk { get => GetMemberValue(ref _r46dk); set => SetMemberValue(value, ref _r46dk); }
        /// <summary>
        /// The r47 fields sum the rows flagged PorizeniMajetku across all deduction lines, so those
        /// rows also count in their own deduction line group.
        /// </summary>
        private decimal _r47z;
        [AXBindable("r47z", "n0")]
        public decimal r47z { get => GetMemberValue(ref _r47z); set => SetMemberValue(value, ref _r47z); }
        private decimal _r47dp;
        [AXBindable("r47dp", "n0")]
        public decimal r47dp { get => GetMemberValue(ref _r47dp); set => SetMemberValue(value, ref _r47dp); }
        private decimal _r47dk;
        [AXBindable("r47dk", "n0")]
        public decimal r47dk { get => GetMemberValue(ref _r47dk); set => SetMemberValue(value, ref _r47dk); }
        /// <summary>
        /// r50 takes the base of obligation group 50; r51s and r51b are not set by any method here
        /// and are exported as they stand.
        /// </summary>
        private decimal _r50;
        [AXBindable("r50", "n0")]
        public decimal r50 { get => GetMemberValue(ref _r50); set => SetMemberValue(value, ref _r50); }
        private decimal _r51s;
        [AXBindable("r51s", "n0")]
        public decimal r51s { get => GetMemberValue(ref _r51s); set => SetMemberValue(value, ref _r51s); }
        private decimal _r51b;
        [AXBindable("r51b", "n0")]
        public decimal r51b { get => GetMemberValue(ref _r51b); set => SetMemberValue(value, ref _r51b); }
        /// <summary>
        /// XPO calls AfterConstruction for a newly created object, not when one is loaded, so only
        /// new returns start with r52k = 100. With that value PrepocistVykaz makes r52o equal to
        /// r46dk rounded.
        /// </summary>
        public override void AfterConstruction() {
            base.AfterConstruction();
            r52k = 100;
        }
        /// <summary>
        /// Treated as a percentage: PrepocistVykaz divides it by 100.
        /// </summary>
        private decimal _r52k;
        [AXBindable("r52k")]
        public decimal r52k { get => GetMemberValue(ref _r52k); set => SetMemberValue(value, ref _r52k); }
        /// <summary>
        /// Computed only by PrepocistVykaz from r46dk and r52k.
        /// </summary>
        private decimal _r52o;
        [AXBindable("r52o", "n0")]
        public decimal r52o { get => GetMemberValue(ref _r52o); set => SetMemberValue(value, ref _r52o); }
        /// <summary>
        /// Not set by any method here; exported as koef_p20_vypor only when MesicDo is 12.
        /// </summary>
        private decimal _r53k;
        [AXBindable("r53k")]
        public decimal r53k { get => GetMemberValue(ref _r53k); set => SetMemberValue(value, ref _r53k); }
        /// <summary>
        /// Not set by any method here; PrepocistVykaz adds it into r63.
        /// </summary>
        private decimal _r53z;
        [AXBindable("r53z", "n0")]
        public decimal r53z { get => GetMemberValue(ref _r53z); set => SetMemberValue(value, ref _r53z); }
        /// <summary>
        /// Not set by any method here; PrepocistVykaz adds it into r63.
        /// </summary>
        private decimal _r60;
        [AXBindable("r60", "n0")]
        public decimal r60 { get => GetMemberValue(ref _r60); set => SetMemberValue(value, ref _r60); }
        /// <summary>
        /// The build stores the non-Kratit deduction sum of group 61 here, and PrepocistVykaz
        /// subtracts it from the tax total r62.
        /// </summary>
        private decimal _r61;
        [AXBindable("r61", "n0")]
        public decimal r61 { get => GetMemberValue(ref _r61); set => SetMemberValue(value, ref _r61); }
        /// <summary>
        /// r62 to r66 are written only by PrepocistVykaz; the export reads them as stored, so a
        /// build without a recalculation exports the previous totals.
        /// </summary>
        private decimal _r62;
        [AXBindable("r62", "n0")]
        public decimal r62 { get => GetMemberValue(ref _r62); set => SetMemberValue(value, ref _r62); }
        private decimal _r63;
        [AXBindable("r63", "n0")]
        public decimal r63 { get => GetMemberValue(ref _r63); set => SetMemberValue(value, ref _r63); }
        private decimal _r64;
        [AXBindable("r64", "n0")]
        public decimal r64 { get => GetMemberValue(ref _r64); set => SetMemberValue(value, ref _r64); }
        private decimal _r65;
        [AXBindable("r65", "n0")]
        public decimal r65 { get => GetMemberValue(ref _r65); set => SetMemberValue(value, ref _r65); }
        private decimal _r66;
        [AXBindable("r66", "n0")]
        public decimal r66 { get => GetMemberValue(ref _r66); set => SetMemberValue(value, ref _r66); }

        private decimal _r67;
        [AXBindable("r67", "n0")]
        public decimal r67 { get => GetMemberValue(ref _r67); set => SetMemberValue(value, ref _r67); }

        /// <summary>
        /// Copies of the ledger rows made by the last build. Adding to the association makes each
        /// copy point back to this return, which dejCursorZuctovani relies on when it filters by
        /// PriznaniKDPH.Oid.
        /// </summary>
        [AXBindable("Řádky")]
        [DevExpress.Xpo.Association("PriznaniKDPH-Radky"), PevnaVazba]
        public XPCollection<RadekPriznaniKDPH> Radky { get { return GetCollection<RadekPriznaniKDPH>(); } }

        private ObecnyUcetniDoklad _UcetniDoklad;
        [AXBindable("Zúčtováno dokladem")]
        public ObecnyUcetniDoklad UcetniDoklad { get => GetMemberValue(ref _UcetniDoklad); set => SetMemberValue(value, ref _UcetniDoklad); }
        #endregion Vykaz
        /// <summary>
        /// With Obdobi 3 and Verze 2 this gives "&lt;TypObdobi&gt; &lt;Rok&gt;/3 ver.2
        /// &lt;TypPriznani&gt;", the enums printed by their names.
        /// </summary>
        public override string DejKratkyPopis() {
            return string.Format("{0} {1}/{2} ver.{3} {4}", TypObdobi, Rok, Obdobi, Verze, TypPriznani);
        }
        /// <summary>
        /// Rebuilds the return from the ledger: warns about pending rows, replaces Radky with fresh
        /// copies, sums per line and overwrites every line field it assigns. It neither saves the
        /// object nor calls PrepocistVykaz. Fields it never assigns, such as r32 to r34, r51s,
        /// r51b, r53z and r60, keep their previous values.
        /// </summary>
        public void sestavitVykaz() {

            // Same period filter as the build query below, but only rows with CekaNaSchvaleni
            // true; the query runs when Count is called.
            var radkyDPH = Session.Query<RadekDPH>().Where(p => p.MesicDPH != null && p.MesicDPH.Mesic >= MesicOd && p.MesicDPH.Mesic <= MesicDo && p.MesicDPH.Rok == Rok &&
                                                            p.SkupinaDPH != null && p.CekaNaSchvaleni == true);
            // The grouping and ordering do not affect the result: the condition is true whenever
            // at least one pending row exists. The dialog only informs, and the build carries on
            // with the approved rows.
            if (radkyDPH.GroupBy(p => new { p.Doklad, EvidencniCislo = p.EvidencniCisloDD }).OrderBy(g => g.Key.EvidencniCislo).Count()>0) {
                SupervisorCore.ShowDialogMessage(string.Format("Exitují neschválené doklady, které mají DPH v aktuální měsící zpracování", Environment.NewLine), "Kontrola dokladů");
            }


            // Approved rows only. radkyDPH stays a query, so the foreach, Count and each of the
            // three groupings below execute it again against the session.
            radkyDPH = Session.Query<RadekDPH>().Where(p => p.MesicDPH != null && p.MesicDPH.Mesic >= MesicOd && p.MesicDPH.Mesic <= MesicDo && p.MesicDPH.Rok == Rok &&
                                                            p.SkupinaDPH != null && p.CekaNaSchvaleni == false);

            // The old copies are deleted before the loop so that Radky always mirrors exactly the
            // rows of this build. dejCursorZuctovani and porovnaniNaAktualniRadkyDPH read these
            // copies, not the ledger.
            Session.Delete(Radky);
            // Each approved row gets its own copy, so Radky ends with as many rows as the query
            // returned. The copy keeps the group, mode and amounts as they are now, so later
            // ledger edits show up only in porovnaniNaAktualniRadkyDPH.
            foreach (var item in radkyDPH) {
                RadekPriznaniKDPH radek = new RadekPriznaniKDPH(Session);
                // Adding to Radky links the copy to this return through the association.
                Radky.Add(radek);
                // The document is kept as its ThisString text; porovnaniNaAktualniRadkyDPH groups
                // on this text and on Doklad.ThisString of the current rows.
                radek.DokladThisString = item.Doklad.ThisString;
                radek.EvidencniCisloDD = item.EvidencniCisloDD;
                radek.DIC = item.DIC;

                radek.SkupinaDPH = item.SkupinaDPH;
                radek.RezimPlneni = item.RezimPlneni;

                radek.ZakladCM = item.ZakladCM;
                radek.ZakladKC = item.ZakladKC;
                radek.DanPovinnostCM = item.DanPovinnostCM;
                radek.DanPovinnostKC = item.DanPovinnostKC;
                radek.DanOdpocetKC = item.DanOdpocetKC;
                radek.DanOdpocetCM = item.DanOdpocetCM;

                radek.Kratit = item.Kratit;
                radek.PouzitPomer = item.PouzitPomer;
                radek.PorizeniMajetku = item.PorizeniMajetku;
                radek.PredmetPlneni = item.PredmetPlneni;
                    
            }
            int pocetDokladu = radkyDPH.Count();

            // One entry per obligation line number greater than 0; rows whose group has
            // RadekPovinost 0 or less take no part. Base and tax are summed first and rounded once
            // per line by AXMath.Round, so three rows of 0.40 give one rounded 1.20, not three
            // rounded 0.40 values. Select(g => g) leaves the groups unchanged.
            var radkyZlomPovinost = radkyDPH
                        .Where(p => p.SkupinaDPH.RadekPovinost > 0 && p.CekaNaSchvaleni == false)
                        .GroupBy(p => p.SkupinaDPH.RadekPovinost)
                        .Select(g => g)
                        .ToDictionary(x => x.Key, x => new { Radek = x.Key, Zaklad = AXMath.Round(x.Sum(x => x.ZakladKC)), Dan = AXMath.Round(x.Sum(x => x.DanPovinnostKC)) });

            var radkyZlomOdpocet = radkyDPH
                        .Where(p => p.SkupinaDPH.RadekOdpocet > 0 && p.CekaNaSchvaleni == false)
                        .GroupBy(p => p.SkupinaDPH.RadekOdpocet)
                        .Select(g => g)
                        .ToDictionary(x => x.Key, x => new { Radek = x.Key, Zaklad = AXMath.Round(x.Sum(x => x.ZakladKC)), Dan = AXMath.Round(x.Sum(x => x.Kratit ? 0 : x.DanOdpocetKC)), DanK = AXMath.Round(x.Sum(x => x.Kratit ? x.DanOdpocetKC : 0)) });

            // Yields a list of exactly one element. If no row matches, DefaultIfEmpty adds a null
            // group and the g?. operators turn every sum into 0; otherwise the single group with
            // key false carries the sums. So FirstOrDefault below always finds an element.
            var radkyNarusovaniPodminekNaPravoOdpocetu = radkyDPH
                        .Where(p => p.SkupinaDPH.RadekOdpocet > 0 && p.PorizeniMajetku  && p.CekaNaSchvaleni == false )
                        .GroupBy(p => false)        //grupovani doplneno jenom kvuli tomu, aby se vratil Group objekt a mohl pouzit generic prikaz v nasledujicim prikaze
                        .Select(g => g)
                        .ToList().DefaultIfEmpty()
                        .Select(g =>  new { Zaklad = AXMath.Round(g?.Sum(x => x.ZakladKC) ?? 0), Dan = AXMath.Round(g?.Sum(x => x.Kratit ? 0 : x.DanOdpocetKC) ?? 0), DanK = AXMath.Round(g?.Sum(x => x.Kratit ? x.DanOdpocetKC : 0) ?? 0) })
                        .ToList();

            //Uložné radky podle vypočtu v aktuální revizi numerických řádků
            //řádek1
            if(radkyZlomPovinost.Count==0) {
                VzniklaPovinnost = false;
            } else {
                VzniklaPovinnost = true;
            }

            r1z = radkyZlomPovinost.Where(x => x.Key == 1).FirstOrDefault().Value?.Zaklad ?? 0;
            r1d = radkyZlomPovinost.Where(x => x.Key == 1).FirstOrDefault().Value?.Dan ?? 0;
            //řádek 2
            r2z = radkyZlomPovinost.Where(x => x.Key == 2).FirstOrDefault().Value?.Zaklad ?? 0;
            r2d = radkyZlomPovinost.Where(x => x.Key == 2).FirstOrDefault().Value?.Dan ?? 0;
            //řádek 3
            r3z = radkyZlomPovinost.Where(x => x.Key == 3).FirstOrDefault().Value?.Zaklad ?? 0;
            r3d = radkyZlomPovinost.Where(x => x.Key == 3).FirstOrDefault().Value?.Dan ?? 0;
            //řádek 4
            r4z = radkyZlomPovinost.Where(x => x.Key == 4).FirstOrDefault().Value?.Zaklad ?? 0;
            r4d = radkyZlomPovinost.Where(x => x.Key == 4).FirstOrDefault().Value?.Dan ?? 0;
            //řádek 5
            r5z = radkyZlomPovinost.Where(x => x.Key == 5).FirstOrDefault().Value?.Zaklad ?? 0;
            r5d = radkyZlomPovinost.Where(x => x.Key == 5).FirstOrDefault().Value?.Dan ?? 0;
            //řádek 6
            r6z = radkyZlomPovinost.Where(x => x.Key == 6).FirstOrDefault().Value?.Zaklad ?? 0;
            r6d = radkyZlomPovinost.Where(x => x.Key == 6).FirstOrDefault().Value?.Dan ?? 0;
            //Řádek 7
            r7z = radkyZlomPovinost.Where(x => x.Key == 7).FirstOrDefault().Value?.Zaklad ?? 0;
            r7d = radkyZlomPovinost.Where(x => x.Key == 7).FirstOrDefault().Value?.Dan ?? 0;
            //Řádek 8
            r8z = radkyZlomPovinost.Where(x => x.Key == 8).FirstOrDefault().Value?.Zaklad ?? 0;
            r8d = radkyZlomPovinost.Where(x => x.Key == 8).FirstOrDefault().Value?.Dan ?? 0;
            //Řádek 9
            r9z = radkyZlomPovinost.Where(x => x.Key == 9).FirstOrDefault().Value?.Zaklad ?? 0;
            r9d = radkyZlomPovinost.Where(x => x.Key == 9).FirstOrDefault().Value?.Dan ?? 0;
            //Řádek 10
            r10z = radkyZlomPovinost.Where(x => x.Key == 10).FirstOrDefault().Value?.Zaklad ?? 0;
            r10d = radkyZlomPovinost.Where(x => x.Key == 10).FirstOrDefault().Value?.Dan ?? 0;
            //Řádek 11
            r11z = radkyZlomPovinost.Where(x => x.Key == 11).FirstOrDefault().Value?.Zaklad ?? 0;
            r11d = radkyZlomPovinost.Where(x => x.Key == 11).FirstOrDefault().Value?.Dan ?? 0;
            //Řádek 12
            r12z = radkyZlomPovinost.Where(x => x.Key == 12).FirstOrDefault().Value?.Zaklad ?? 0;
            r12d = radkyZlomPovinost.Where(x => x.Key == 12).FirstOrDefault().Value?.Dan ?? 0;
            //Řádek 13
            r13z = radkyZlomPovinost.Where(x => x.Key == 13).FirstOrDefault().Value?.Zaklad ?? 0;
            r13d = radkyZlomPovinost.Where(x => x.Key == 13).FirstOrDefault().Value?.Dan ?? 0;
            //Řádek 20
            r20 = radkyZlomPovinost.Where(x => x.Key == 20).FirstOrDefault().Value?.Zaklad ?? 0;
            //Řádek 21
            r21 = radkyZlomPovinost.Where(x => x.Key == 21).FirstOrDefault().Value?.Zaklad ?? 0;
            //Řádek 22
            r22 = radkyZlomPovinost.Where(x => x.Key == 22).FirstOrDefault().Value?.Zaklad ?? 0;
            //Řádek 23
            r23 = radkyZlomPovinost.Where(x => x.Key == 23).FirstOrDefault().Value?.Zaklad ?? 0;
            //Řádek 24
            r24 = radkyZlomPovinost.Where(x => x.Key == 24).FirstOrDefault().Value?.Zaklad ?? 0;
            //Řádek 25
            r25 = radkyZlomPovinost.Where(x => x.Key == 25).FirstOrDefault().Value?.Zaklad ?? 0;
            //Řádek 26
            r26 = radkyZlomPovinost.Where(x => x.Key == 26).FirstOrDefault().Value?.Zaklad ?? 0;

            //Řádek 30
            r30 = radkyZlomOdpocet.Where(x => x.Key == 30).FirstOrDefault().Value?.Zaklad ?? 0;
            //Řádek 31
            r31 = radkyZlomPovinost.Where(x => x.Key == 31).FirstOrDefault().Value?.Zaklad ?? 0;

            //Řádek 40
            r40z = radkyZlomOdpocet.Where(x => x.Key == 40).FirstOrDefault().Value?.Zaklad ?? 0;
            r40dp = radkyZlomOdpocet.Where(x => x.Key == 40).FirstOrDefault().Value?.Dan ?? 0;
            r40dk = radkyZlomOdpocet.Where(x => x.Key == 40).FirstOrDefault().Value?.DanK ?? 0;
            //Řádek 41
            r41z = radkyZlomOdpocet.Where(x => x.Key == 41).FirstOrDefault().Value?.Zaklad ?? 0;
            r41dp = radkyZlomOdpocet.Where(x => x.Key == 41).FirstOrDefault().Value?.Dan ?? 0;
            r41dk = radkyZlomOdpocet.Where(x => x.Key == 41).FirstOrDefault().Value?.DanK ?? 0;
            //Řádek 42
            r42z = radkyZlomOdpocet.Where(x => x.Key == 42).FirstOrDefault().Value?.Zaklad ?? 0;
            r42dp = radkyZlomOdpocet.Where(x => x.Key == 42).FirstOrDefault().Value?.Dan ?? 0;
            r42dk = radkyZlomOdpocet.Where(x => x.Key == 42).FirstOrDefault().Value?.DanK ?? 0;
            //Řádek 43
            r43z = radkyZlomOdpocet.Where(x => x.Key == 43).FirstOrDefault().Value?.Zaklad ?? 0;
            r43dp = radkyZlomOdpocet.Where(x => x.Key == 43).FirstOrDefault().Value?.Dan ?? 0;
            r43dk = radkyZlomOdpocet.Where(x => x.Key == 43).FirstOrDefault().Value?.DanK ?? 0;
            //Řádek 44
            r44z = radkyZlomOdpocet.Where(x => x.Key == 44).FirstOrDefault().Value?.Zaklad ?? 0;
            r44dp = radkyZlomOdpocet.Where(x => x.Key == 44).FirstOrDefault().Value?.Dan ?? 0;
            r44dk = radkyZlomOdpocet.Where(x => x.Key == 44).FirstOrDefault().Value?.DanK ?? 0;
            //Řádek 45
            r45dp = radkyZlomOdpocet.Where(x => x.Key == 45).FirstOrDefault().Value?.Dan ?? 0;
            r45dk = radkyZlomOdpocet.Where(x => x.Key == 45).FirstOrDefault().Value?.DanK ?? 0;
            //Řádek 47
            r47z = radkyNarusovaniPodminekNaPravoOdpocetu.FirstOrDefault()?.Zaklad ?? 0;
            r47dp = radkyNarusovaniPodminekNaPravoOdpocetu.FirstOrDefault()?.Dan ?? 0;
            r47dk = radkyNarusovaniPodminekNaPravoOdpocetu.FirstOrDefault()?.DanK ?? 0;
            
            r50 = radkyZlomPovinost.Where(x => x.Key == 50).FirstOrDefault().Value?.Zaklad ?? 0;
            r61 = radkyZlomOdpocet.Where(x => x.Key == 61).FirstOrDefault().Value?.Dan ?? 0;

            // This runs only after all fields are set, so RozdilVerzi subtracts the earlier
            // version from the fresh sums. Building again recomputes from the ledger before
            // subtracting and gives the same difference, while calling RozdilVerzi a second time
            // on its own subtracts twice.
            if (TypPriznani == TypPriznaniDPHEnum.Dodatečné || TypPriznani == TypPriznaniDPHEnum.DodatečnéOpravné) {
                RozdilVerzi();
            }
        }


        /// <summary>
        /// Builds a report of differences between the copies in Radky and the current ledger and
        /// shows it in a dialog; it changes no data.
        /// </summary>
        public void porovnaniNaAktualniRadkyDPH() {          //Porovnani uložených vazeb na radky DPH s nově zjištěnými radky DPH

            string sText="";
            // With no copies there is nothing to compare, so only this message is shown and no
            // query runs.
            if (!Radky.Any()) {
                sText = "Přiznání nemá uloženy původní řádky";
            } else {
                
                //první náčíst aktibvní radky
                var radkyDPH = Session.Query<RadekDPH>().Where(p => p.MesicDPH != null && p.MesicDPH.Mesic >= MesicOd && p.MesicDPH.Mesic <= MesicDo && p.MesicDPH.Rok == Rok &&
                                                            p.SkupinaDPH != null);

                //porovnat podle cytatele nactenych radky DPH

             
                var aktualni = radkyDPH
                            .GroupBy(radek => new { radek.Doklad.ThisString, radek.SkupinaDPH, radek.PredmetPlneni, radek.Kratit})
                            .Select(g => new { dokladThisString = g.Key.ThisString, EvidencniCisloDD = g.Max(x => x.EvidencniCisloDD), dic=g.Max(x => x.DIC), skupDPH= g.Max(x => x.SkupinaDPH), predmet= g.Max(x=>x.PredmetPlneni) , krati= g.Max(x=>x.Kratit?"A":"N"), zaklad = g.Sum(x=>x.ZakladKC),         danpov=g.Sum(x=>x.DanPovinnostKC), danodp = g.Sum(x=>x.DanOdpocetKC) });
                // Built from the copies with the same key and projection as aktualni, which comes
                // from the current ledger without a CekaNaSchvaleni filter, so rows pending now
                // are compared too. Kratit becomes "A" or "N" on both sides so the join keys
                // match; Max picks one value per group for the text fields, and the amounts are
                // summed.
                var puvodni = Radky
                            .GroupBy(radek => new { radek.DokladThisString, radek.SkupinaDPH, radek.PredmetPlneni, radek.Kratit})
                            .Select(g => new { dokladThisString = g.Key.DokladThisString, EvidencniCisloDD = g.Max(x => x.EvidencniCisloDD), dic = g.Max(x => x.DIC), skupDPH = g.Max(x => x.SkupinaDPH), predmet = g.Max(x => x.PredmetPlneni), krati = g.Max(x => x.Kratit ? "A" : "N"), zaklad = g.Sum(x => x.ZakladKC), danpov = g.Sum(x => x.DanPovinnostKC), danodp = g.Sum(x => x.DanOdpocetKC) });

                // Joins the two lists on document text, group, subject and the A/N flag. The last
                // two lambdas create records with a null document and zero amounts, and the loop
                // below reads a null document as the side that lacks the key.
                var slouceno = puvodni.ToList().FullOuterJoin(
                    aktualni.ToList(),
                    akt => new { akt.dokladThisString, akt.skupDPH, akt.predmet , krati=akt.krati },
                    puv => new { puv.dokladThisString, puv.skupDPH, puv.predmet, krati=puv.krati },
                    (puv, akt, klic) => new { dokladPuv = puv.dokladThisString, skupPuv=puv.skupDPH, predmetPuv=puv.predmet, kratitPuv=puv.krati, zakladPuv = puv.zaklad, danPovPuv=puv.danpov, danOdpPuv=puv.danodp, dokladAkt = akt.dokladThisString, skupAkt = akt.skupDPH, predmetAkt = akt.predmet, kratitAkt=akt.krati, zakladAkt = akt.zaklad, danPovAkt=akt.danpov, danOdpAkt=akt.danodp },
                    puv => new { dokladThisString = (string)null, EvidencniCisloDD = (string)null, dic = (string)null, skupDPH = (SkupinaDPH)null, predmet = (PredmetPlneniDPH)null, krati = "", zaklad = 0.0M, danpov = 0.0M, danodp = 0.0M },
                    akt => new { dokladThisString = (string)null, EvidencniCisloDD = (string)null, dic = (string)null, skupDPH = (SkupinaDPH)null, predmet = (PredmetPlneniDPH)null, krati = "", zaklad = 0.0M, danpov = 0.0M, danodp = 0.0M }
                    ).ToList();

                bool nalezenyRozdil=false;
                foreach (var item in slouceno) {
                    // A key whose base, obligation and deduction all match is skipped. Because an
                    // absent side carries zero amounts, a key found on one side only with all
                    // three amounts 0 is not reported either. A base of 1000 on both sides with
                    // deduction 210 in the copy and 200 now produces a "změna údajů" line.
                    if(item.danPovPuv!=item.danPovAkt || item.danOdpPuv!=item.danOdpAkt || item.zakladPuv!=item.zakladAkt) {
                        nalezenyRozdil = true;
                        // No original document: the key exists only in the current ledger.
                        if (item.dokladPuv==null) {
                            sText = sText + string.Format("Doklad {0} skupina DPH {1} krátit {3} předmět {2} - není v přiznání k DPH{4}", item.dokladAkt, item.skupAkt, item.predmetAkt?.Kod??"-", item.kratitAkt, Environment.NewLine);
                        } else if(item.dokladAkt==null) {
                            // No current document: the key exists only in the copies.
                            sText = sText + string.Format("Doklad {0} skupina DPH {1} krátit {3} předmět {2} - není v evidenci k DPH{4}", item.dokladPuv, item.skupPuv, item.predmetPuv?.Kod ?? "-", item.kratitPuv, Environment.NewLine);
                        }
                        else {
                            // Both sides have the key with different amounts; the original side's
                            // values are printed. The format puts {3}, the Kratit flag, before
                            // {2}, the subject code, which is "-" when there is no subject.
                            sText = sText + string.Format("Doklad {0} skupina DPH {1} krátit {3} předmět {2} - změna údajů{4}", item.dokladPuv, item.skupPuv, item.predmetPuv?.Kod ?? "-", item.kratitPuv, Environment.NewLine);
                        }
                    }
                }
                if (!nalezenyRozdil) {
                    sText = "Bez rozdílů";
                } else {
                    // The header and two line breaks go before the collected lines.
                    sText = string.Format("Existují změny:{0}{0}",Environment.NewLine) + sText;
                }

            }
            // ShowDialogMessageAdv is reached through the using static import of SupervisorCore.
            ShowDialogMessageAdv(sText, "Porovnání s aktuální evidenci");
        }

        /// <summary>
        /// Turns this return's line fields into differences from an earlier version, in place.
        /// </summary>
        public void RozdilVerzi() {
            // If several returns match, the first one the query yields is used.
            PriznaniKDPH Puv = Session.Query<PriznaniKDPH>().Where(p => p.Rok == Rok && p.Obdobi == Obdobi && p.Verze == KVerzi).FirstOrDefault();

            // With no earlier version, the fields keep the full sums.
            if (Puv == null) {
                return;
            }

            // Each subtraction uses the earlier object's stored value: a fresh r1d of 5000 and an
            // earlier r1d of 4200 leave 800, and a decrease gives a negative value. If the earlier
            // version was itself supplementary, its fields already hold differences, and those are
            // what is subtracted. r32 to r34, r46, r52o, r61 and r62 to r66 are not adjusted here.
            r1z -= Puv.r1z;
            r1d -= Puv.r1d;
            r2z -= Puv.r2z;
            r2d -= Puv.r2d;
            r3z -= Puv.r3z;
            r3d -= Puv.r3d;
            r4z -= Puv.r4z;
            r4d -= Puv.r4d;
            r5z -= Puv.r5z;
            r5d -= Puv.r5d;
            r6z -= Puv.r6z;
            r6d -= Puv.r6d;
            r7z -= Puv.r7z;
            r7d -= Puv.r7d;
            r8z -= Puv.r8z;
            r8d -= Puv.r8d;
            r9z -= Puv.r9z;
            r9d -= Puv.r9d;
            r10z -= Puv.r10z;
            r10d -= Puv.r10d;
            r11z -= Puv.r11z;
            r11d -= Puv.r11d;
            r12z -= Puv.r12z;
            r12d -= Puv.r12d;
            r13z -= Puv.r13z;
            r13d -= Puv.r13d;
            r20 -= Puv.r20;
            r21 -= Puv.r21;
            r22 -= Puv.r22;
            r23 -= Puv.r23;
            r24 -= Puv.r24;
            r25 -= Puv.r25;
            r26 -= Puv.r26;
            r30 -= Puv.r30;
            r31 -= Puv.r31;
            r40z -= Puv.r40z;
            r40dp -= Puv.r40dp;
            r40dk -= Puv.r40dk;
            r41z -= Puv.r41z;
            r41dp -= Puv.r41dp;
            r41dk -= Puv.r41dk;
            r42z -= Puv.r42z;
            r42dp -= Puv.r42dp;
            r42dk -= Puv.r42dk;
            r43z -= Puv.r43z;
            r43dp -= Puv.r43dp;
            r43dk -= Puv.r43dk;
            r44z -= Puv.r44z;
            r44dp -= Puv.r44dp;
            r44dk -= Puv.r44dk;
            // Lines 45 and 47 are subtracted in the same way as the lines above.
            r45dp -= Puv.r45dp;
            r45dk -= Puv.r45dk;
            r47z -= Puv.r47z;
            r47dp -= Puv.r47dp;
            r47dk -= Puv.r47dk;
            r50 -= Puv.r50;

        }
        #region PrepocistVykaz

        /// <summary>
        /// Derives totals from the stored line fields only and saves nothing; it runs after a build
        /// or after manual edits and before export.
        /// </summary>
        public void PrepocistVykaz() {
            r46dk = r40dk + r41dk + r42dk + r43dk + r44dk + r45dk;
            r46dp = r40dp + r41dp + r42dp + r43dp + r44dp + r45dp;

            // r46dk of 10000 and r52k of 85 give 8500; with the default r52k of 100, r52o equals
            // r46dk rounded to whole units.
            r52o = AXMath.Round(r46dk * r52k / 100, 0);

            // The thirteen d-fields minus r61: r1d 2300, r2d 500, the rest 0 and r61 100 give
            // 2700.
            r62 = r1d + r2d + r3d + r4d + r5d + r6d + r7d + r8d + r9d + r10d + r11d + r12d + r13d - r61;
            // Full dp deductions plus the coefficient-adjusted dk part r52o, plus r53z and r60.
            r63 = r46dp + r52o + r53z + r60;
            // Supplementary returns fill only r66, and the early return leaves r64 and r65 as they
            // were. A negative difference is kept with its sign.
            if (TypPriznani == TypPriznaniDPHEnum.Dodatečné || TypPriznani == TypPriznaniDPHEnum.DodatečnéOpravné) {
                r66 = r62 - r63;
                return;
            }
            // When the totals differ, exactly one of r64 and r65 is positive, and both are 0 when
            // they are equal: r62 2700 and r63 3000 give r64 0 and r65 300. r66 is left as stored.
            r64 = Math.Max(r62 - r63, 0);
            r65 = Math.Max(r63 - r62, 0);
        }

        #endregion PrepocistVykaz

        /// <summary>
        /// Builds the return as an XElement tree from stored fields and returns its root; nothing
        /// is saved or queried. Totals come from PrepocistVykaz and header data from
        /// HlavickoveUdaje.
        /// </summary>
        public XElement ExporovatVykazDoXML() {
            var hlavicka = HlavickoveUdaje;

            //Pisemnost
            XElement pisemnost = new XElement("Pisemnost", new XAttribute("nazevSW", "NetKlasik"));
            //DPPHDP3
            XElement dphdp3 = new XElement("DPHDP3", new XAttribute("verzePis", "01.02"));
            // Elements are appended in the order VetaD, VetaP, Veta1 to Veta6 and an optional
            // VetaR, which fixes their order in the output.
            pisemnost.Add(dphdp3);
            //VetaD
            XElement vetaD = new XElement("VetaD");
            dphdp3.Add(vetaD);
            vetaD.Add(new XAttribute("k_uladis", "DPH"));
            vetaD.Add(new XAttribute("dokument", "DP3"));
            vetaD.Add(new XAttribute("d_poddp", DatumSestaveni.ToString("d")));
            vetaD.Add(new XAttribute("rok", Rok));
            // If EkonomickaCinnost, or CisloFU and PracovisteFU below, is null, the XAttribute
            // constructor throws ArgumentNullException, because these values have no ?? ""
            // fallback, unlike the other header strings.
            vetaD.Add(new XAttribute("c_okec", hlavicka.EkonomickaCinnost));
            vetaD.Add(new XAttribute("trans", (VzniklaPovinnost ? "A" : "N")));        //Přízank, že plátce v období uskutečnil plnění osvobozená od daně bez možnosti odpočtu nebo s možností odpočtu vyjma plnění, u kterých je to možné – tj. plnění, k nimž je přiřazen kód plnění 43 až 46
            // Starts as B, so a type outside the four cases still exports B.
            string formaPriznani="B";
            switch (TypPriznani) {
                case TypPriznaniDPHEnum.Řádné:
                    formaPriznani = "B";
                    break;
                case TypPriznaniDPHEnum.Opravné:
                    formaPriznani = "O";
                    break;
                case TypPriznaniDPHEnum.Dodatečné:
                    formaPriznani = "D";
                    // d_zjist appears only with the D and E forms.
                    vetaD.Add(new XAttribute("d_zjist", DatumZjisteniDuvodu.ToString("d")));
                    break;
                case TypPriznaniDPHEnum.DodatečnéOpravné:
                    formaPriznani = "E";
                    vetaD.Add(new XAttribute("d_zjist", DatumZjisteniDuvodu.ToString("d")));
                    break;
                default:
                    break;
            }
            vetaD.Add(new XAttribute("dapdph_forma", formaPriznani));
            // Obdobi is always written, either as mesic or as ctvrt.
            if (TypObdobi==TypObdobíDHEnum.Měsíční) {
                vetaD.Add(new XAttribute("mesic", Obdobi));
            } else {
                vetaD.Add(new XAttribute("ctvrt", Obdobi));
            }
            vetaD.Add(new XAttribute("typ_platce", "P"));

            // Checked after VetaD is built, but the tree is returned only at the end, so the
            // exception leaves the caller with no partial result.
            if ( string.IsNullOrEmpty(hlavicka.DIC)) {
                throw new Exception("Chybí DIČ");
            }
            string sDIC = "";
            // Drops the first two characters and trims the rest, so "AB 123" becomes "123"; a DIČ
            // of one or two characters exports as an empty dic.
            if (hlavicka.DIC.Length > 2) {
                sDIC = hlavicka.DIC.Substring(2).Trim(); //Sebrat CZ
            }


            //VetaP
            XElement vetaP = new XElement("VetaP");
            dphdp3.Add(vetaP);
            vetaP.Add(new XAttribute("c_ufo", hlavicka.CisloFU));
            vetaP.Add(new XAttribute("c_pracufo", hlavicka.PracovisteFU));
            vetaP.Add(new XAttribute("ulice", hlavicka.Ulice ?? ""));
            vetaP.Add(new XAttribute("c_pop", hlavicka.CisloPopisne ?? ""));
            vetaP.Add(new XAttribute("c_orient", hlavicka.CisloOrientacni ?? ""));
            vetaP.Add(new XAttribute("psc", hlavicka.PSC ?? ""));
            vetaP.Add(new XAttribute("naz_obce", hlavicka.Obec ?? ""));
            vetaP.Add(new XAttribute("dic", sDIC));
            vetaP.Add(new XAttribute("c_telef", hlavicka.Telefon ?? ""));
            vetaP.Add(new XAttribute("email", hlavicka.Email ?? ""));
            vetaP.Add(new XAttribute("stat", hlavicka.Stat ?? ""));
            // Only Právnická_osoba exports as P with the business name; any other type exports as
            // F with surname and first name.
            if (hlavicka.TypSubjektu == TypDanovehoSubjektuEnum.Právnická_osoba) {
                vetaP.Add(new XAttribute("typ_ds", "P"));
                vetaP.Add(new XAttribute("zkrobchjm", hlavicka.ObchodniJmenoPlatce ?? ""));
            } else {
                vetaP.Add(new XAttribute("typ_ds", "F"));
                vetaP.Add(new XAttribute("prijmeni", hlavicka.PrijmeniPlatce ?? ""));
                vetaP.Add(new XAttribute("jmeno", hlavicka.JmenoPlatce ?? ""));
            }
            vetaP.Add(new XAttribute("opr_postaveni", hlavicka.VztahOpravneneOsoby ?? ""));
            vetaP.Add(new XAttribute("opr_jmeno", hlavicka.JmenoOpravneneOsoby ?? ""));
            vetaP.Add(new XAttribute("opr_prijmeni", hlavicka.PrijmeniOpravneneOsoby ?? ""));
            vetaP.Add(new XAttribute("sest_jmeno", hlavicka.SestavilJmeno ?? ""));
            vetaP.Add(new XAttribute("sest_prijmeni", hlavicka.SestavilPrijmeni ?? ""));
            vetaP.Add(new XAttribute("sest_telef", hlavicka.SestavilTelefon ?? ""));
            // Further VetaP content comes from EpoPodepisujiciOsoba.PridejDoVetyP with the same
            // header.
            EpoPodepisujiciOsoba.PridejDoVetyP(vetaP, hlavicka);
            //Veta1
            XElement veta1 = new XElement("Veta1");
            dphdp3.Add(veta1);
            // Decimal attributes are converted through XmlConvert, which writes the invariant
            // format with a dot regardless of culture, unlike the dates above. Attribute names map
            // to lines out of numeric order, so each mapping has to be checked by name.
            veta1.Add(new XAttribute("dan23", r1d));
            veta1.Add(new XAttribute("dan5", r2d));
            veta1.Add(new XAttribute("dan_dzb23", r7d));
            veta1.Add(new XAttribute("dan_dzb5", r8d));
            veta1.Add(new XAttribute("dan_pdop_nrg", r9d));
            veta1.Add(new XAttribute("dan_psl23_e", r5d));
            veta1.Add(new XAttribute("dan_psl23_z", r12d));
            veta1.Add(new XAttribute("dan_psl5_e", r6d));
            veta1.Add(new XAttribute("dan_psl5_z", r13d));
            veta1.Add(new XAttribute("dan_pzb23", r3d));
            veta1.Add(new XAttribute("dan_pzb5", r4d));
            veta1.Add(new XAttribute("dan_rpren23", r10d));
            veta1.Add(new XAttribute("dan_rpren5", r11d));
            veta1.Add(new XAttribute("dov_zb23", r7z));
            veta1.Add(new XAttribute("dov_zb5", r8z));
            veta1.Add(new XAttribute("obrat23", r1z));
            veta1.Add(new XAttribute("obrat5", r2z));
            veta1.Add(new XAttribute("p_dop_nrg", r9z));
            veta1.Add(new XAttribute("p_sl23_e", r5z));
            veta1.Add(new XAttribute("p_sl23_z", r12z));
            veta1.Add(new XAttribute("p_sl5_e", r6z));
            veta1.Add(new XAttribute("p_sl5_z", r13z));
            veta1.Add(new XAttribute("p_zb23", r3z));
            veta1.Add(new XAttribute("p_zb5", r4z));
            veta1.Add(new XAttribute("rez_pren23", r10z));
            veta1.Add(new XAttribute("rez_pren5", r11z));
            //Veta2
            XElement veta2 = new XElement("Veta2");
            dphdp3.Add(veta2);
            // r20 to r26 as left by the build or by RozdilVerzi.
            veta2.Add(new XAttribute("dod_dop_nrg", r23));
            veta2.Add(new XAttribute("dod_zb", r20));
            veta2.Add(new XAttribute("pln_ost", r26));
            veta2.Add(new XAttribute("pln_rez_pren", r25));
            veta2.Add(new XAttribute("pln_sluzby", r21));
            veta2.Add(new XAttribute("pln_vyvoz", r22));
            veta2.Add(new XAttribute("pln_zaslani", r24));
            //Veta3
            XElement veta3 = new XElement("Veta3");
            dphdp3.Add(veta3);
            // Veta3 always carries all five attributes, including r32 to r34, which no method here
            // sets.
            veta3.Add(new XAttribute("tri_dozb", r31));
            veta3.Add(new XAttribute("tri_pozb", r30));
            veta3.Add(new XAttribute("dov_osv", r32));
            veta3.Add(new XAttribute("opr_dluz", r34));
            veta3.Add(new XAttribute("opr_verit", r33));
            //Veta4
            XElement veta4 = new XElement("Veta4");
            dphdp3.Add(veta4);
            // The r46 values come from PrepocistVykaz, and r45z is not among the exported
            // attributes.
            veta4.Add(new XAttribute("dov_cu", r42z));
            veta4.Add(new XAttribute("nar_maj", r47z));
            veta4.Add(new XAttribute("nar_zdp23", r43z));
            veta4.Add(new XAttribute("nar_zdp5", r44z));
            veta4.Add(new XAttribute("od_maj", r47dp));
            veta4.Add(new XAttribute("od_zdp23", r43dp));
            veta4.Add(new XAttribute("od_zdp5", r44dp));
            veta4.Add(new XAttribute("odkr_maj", r47dk));
            veta4.Add(new XAttribute("odkr_zdp23", r43dk));
            veta4.Add(new XAttribute("odkr_zdp5", r44dk));
            veta4.Add(new XAttribute("odp_cu", r42dk));
            veta4.Add(new XAttribute("odp_cu_nar", r42dp));
            veta4.Add(new XAttribute("odp_rez_nar", r45dp));
            veta4.Add(new XAttribute("odp_rezim", r45dk));
            veta4.Add(new XAttribute("odp_sum_kr", r46dk));
            veta4.Add(new XAttribute("odp_sum_nar", r46dp));
            veta4.Add(new XAttribute("odp_tuz23", r40dk));
            veta4.Add(new XAttribute("odp_tuz23_nar", r40dp));
            veta4.Add(new XAttribute("odp_tuz5", r41dk));
            veta4.Add(new XAttribute("odp_tuz5_nar", r41dp));
            veta4.Add(new XAttribute("pln23", r40z));
            veta4.Add(new XAttribute("pln5", r41z));
            //Veta5
            XElement veta5 = new XElement("Veta5");
            dphdp3.Add(veta5);
            // r52k and r52o are written as stored, so the coefficient result reflects the last
            // PrepocistVykaz run.
            veta5.Add(new XAttribute("koef_p20_nov", r52k));
            veta5.Add(new XAttribute("odp_uprav_kf", r52o));
            veta5.Add(new XAttribute("pln_nkf", r51s));
            veta5.Add(new XAttribute("plnosv_kf", r50));
            veta5.Add(new XAttribute("plnosv_nkf", r51b));
            if(MesicDo==12) {                                       //v Lednovém posudku chybi položka, v Aviso Obecná správa XSD je povinná
                veta5.Add(new XAttribute("koef_p20_vypor", r53k));
            }
            // The adjustment and line 60 are written only when they are non-zero.
            // Otherwise the attributes are left out.
            if(r53z!=0) {
                veta5.Add(new XAttribute("vypor_odp", r53z));
            }
            //Veta6
            XElement veta6 = new XElement("Veta6");
            dphdp3.Add(veta6);
            // r64, r65 and r66 are all written whichever branch of PrepocistVykaz ran, so one kind
            // holds its stored value from earlier.
            veta6.Add(new XAttribute("dan_vrac", r61));
            veta6.Add(new XAttribute("dan_zocelk", r62));
            veta6.Add(new XAttribute("dano", r66));
            veta6.Add(new XAttribute("dano_da", r64));
            veta6.Add(new XAttribute("dano_no", r65));
            veta6.Add(new XAttribute("odp_zocelk", r63));
            if (r60!=0) {
                veta6.Add(new XAttribute("uprav_odp", r60));
            }
            //VetaR
            if (TypPriznani == TypPriznaniDPHEnum.Dodatečné || TypPriznani == TypPriznaniDPHEnum.DodatečnéOpravné) {
                // Whitespace-only reasons produce no VetaR, even for a supplementary return.
                if(!string.IsNullOrWhiteSpace(Duvody)) {
                    XElement vetaR = new XElement("VetaR");
                    dphdp3.Add(vetaR);
                    vetaR.Add(new XAttribute("kod_sekce", "D"));
                    // A single section with a fixed order value of 1.
                    vetaR.Add(new XAttribute("poradi", 1));
                    vetaR.Add(new XAttribute("t_prilohy", Duvody));
                }
            }

            // The caller decides how to serialise or save the tree.
            return pisemnost;
        }

        /// <summary>
        /// Builds posting rows from the RadekPriznaniKDPH copies linked to this return by Oid,
        /// queried through DatovyProstor: obligation tax per line and account in ZuctovatMd, then
        /// deduction tax per line and account in ZuctovatDal.
        /// </summary>
        public List<CursorRadekZuctovaniDPH> dejCursorZuctovani() {
            List<CursorRadekZuctovaniDPH> seznam = new List<CursorRadekZuctovaniDPH>();

            //Najít povinnosti přizaní
            var radkyZlom = this.DatovyProstor.Query<RadekPriznaniKDPH>().Where(r => r.PriznaniKDPH.Oid == this.Oid && r.SkupinaDPH.JePovinnost && r.SkupinaDPH.Zeme==null)
                .GroupBy(r => new { radek = r.SkupinaDPH.RadekPovinost, ucet = r.SkupinaDPH.UcetPovinnost })
                .Select(s => new { radek = s.Key.radek, ucet = s.Key.ucet, dan = s.Sum(r => r.DanPovinnostKC), poznamka = s.Max(r => r.SkupinaDPH.Text) }).ToList();
            // Groups are chosen by JePovinnost and Zeme null rather than by line number, and two
            // groups sharing a line but with different UcetPovinnost give two rows. Poznamka is
            // the largest SkupinaDPH.Text in the group, and the amount is the unrounded sum, so it
            // can differ from the rounded r-fields.
            foreach (var zaznam in radkyZlom) {
                CursorRadekZuctovaniDPH radek = new CursorRadekZuctovaniDPH();
                radek.RadekPriznani = zaznam.radek;
                radek.Ucet = zaznam.ucet;
                radek.ZuctovatMd = zaznam.dan;
                radek.Druh = "Povinnost";
                radek.Poznamka = zaznam.poznamka;
                seznam.Add(radek);
            }
            //Najít Odpočty přiznání
            radkyZlom = this.DatovyProstor.Query<RadekPriznaniKDPH>().Where(r => r.PriznaniKDPH.Oid == this.Oid && r.SkupinaDPH.JeOdpocet && r.SkupinaDPH.Zeme==null)
                .GroupBy(r => new { radek = r.SkupinaDPH.RadekOdpocet, ucet = r.SkupinaDPH.UcetOdpocet })
                .Select(s => new { radek = s.Key.radek, ucet = s.Key.ucet, dan = s.Sum(r => r.DanOdpocetKC), poznamka = s.Max(r => r.SkupinaDPH.Text) }).ToList();
            // Deductions sum the whole DanOdpocetKC, Kratit rows included, without the split used
            // for r40dp and r40dk, and they follow all obligation rows in the list. Reusing
            // radkyZlom compiles because both projections have the same anonymous type.
            foreach (var zaznam in radkyZlom) {
                CursorRadekZuctovaniDPH radek = new CursorRadekZuctovaniDPH();
                radek.RadekPriznani = zaznam.radek;
                radek.Ucet = zaznam.ucet;
                radek.ZuctovatDal = zaznam.dan;
                radek.Druh = "Odpočet";
                radek.Poznamka = zaznam.poznamka;
                seznam.Add(radek);
            }
            // Empty when no linked copy passes either filter.
            return seznam;
        }
    }
}
