/*
 * Defines one persisted line of a PrikazKUhrade, holding the payee's account number, bank code,
 * IBAN and BIC, the variable, specific and constant symbols, the amount, due date and texts, plus
 * optional links to a ledger item and its ledger movement. Each stored property reads and writes
 * its backing field through GetMemberValue and SetMemberValue. The companion rule
 * RadekPrikazuKUhradeValidace reacts to edits of these properties. It fills the line from a ledger
 * item, subject or bank account and keeps the movement and parent order in step. Zahrnout, Chyba,
 * Subjekt and BU are NonPersistent and live only in memory.
 */
using Torravio.Framework;
using DevExpress.Xpo;
using System;

namespace Alvilia.Aplikace
{
    [DataInfo("Řádek příkazu k úhradě")]
    public class RadekPrikazuKUhrade : DatovyObjekt
    {
        private DateTime _DatumSplatnosti;
        private string _CisloBU;
        private PrikazKUhrade _Doklad;
        private string _KonstantniSymbol;
        private string _SpecifickySymbol;
        private string _VariabilniSymbol;
        private PolozkaSaldokonta _PolozkaSalda;
        private decimal _Castka;
        private int _CisloRadku;
        private bool _JeUhradaSalda;
        private string _Poznamka;
        private string _Text;
        private string _KodBanky;
        private string _IBAN;
        private string _BIC;
        private PohybSaldokonta _PohybSaldokonta;
        private object _ZpravaPrijemci;
        private string _Chyba;
        private Subjekt _Subjekt;
        private BankovniUcet _BU;

        public RadekPrikazuKUhrade(Session session) : base(session) { }

        public override bool GenerujeGUID => false;

        /// <summary>
        /// The short description is just the account number, so a line without one has a null
        /// description.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return CisloBU;
        }

        /// <summary>
        /// Links the line to its order through the PU-Radky association. The validation rule reads
        /// the order's Radky from here when numbering lines, and reads its Mena, Datum and GUID
        /// when filling the line.
        /// </summary>
        [Association("PU-Radky")]
        [AXBindable("Doklad")]
        public PrikazKUhrade Doklad { get { return GetMemberValue<PrikazKUhrade>(nameof(Doklad), ref _Doklad); } set { SetMemberValue<PrikazKUhrade>(nameof(Doklad), value, ref _Doklad); } }

        /// <summary>
        /// Marked NeKopirovat. The validation rule overwrites it with the order's Datum whenever
        /// Doklad is set to an order.
        /// </summary>
        [AXBindable("Datum splatnosti na příkaz", ShortDisplayName = "Datum splatnosti")]
        [NeKopirovat]
        public DateTime DatumSplatnosti { get { return GetMemberValue<DateTime>(nameof(DatumSplatnosti), ref _DatumSplatnosti); } set { SetMemberValue<DateTime>(nameof(DatumSplatnosti), value, ref _DatumSplatnosti); } }
        /// <summary>
        /// On a new line left at zero or below, the validation rule assigns one more than the
        /// highest number among the order's other undeleted lines.
        /// </summary>
        [AXBindable("Číslo řádku", ShortDisplayName = "ř.")]
        public int CisloRadku { get { return GetMemberValue<int>(nameof(CisloRadku), ref _CisloRadku); } set { SetMemberValue<int>(nameof(CisloRadku), value, ref _CisloRadku); } }
        [AXBindable("Číslo BU")]
        public string CisloBU { get { return GetMemberValue<string>(nameof(CisloBU), ref _CisloBU); } set { SetMemberValue<string>(nameof(CisloBU), value, ref _CisloBU); } }
        [AXBindable("Kód banky")]
        public string KodBanky { get { return GetMemberValue<string>(nameof(KodBanky), ref _KodBanky); } set { SetMemberValue<string>(nameof(KodBanky), value, ref _KodBanky); } }
        [AXBindable("IBAN")]
        public string IBAN { get { return GetMemberValue<string>(nameof(IBAN), ref _IBAN); } set { SetMemberValue<string>(nameof(IBAN), value, ref _IBAN); } }
        [AXBindable("BIC (SWIFT)")]
        public string BIC { get { return GetMemberValue<string>(nameof(BIC), ref _BIC); } set { SetMemberValue<string>(nameof(BIC), value, ref _BIC); } }
        /// <summary>
        /// Zahrnout is derived from this value. The validation rule copies each change of it into
        /// the ledger movement and asks the order to recalculate.
        /// </summary>
        [AXBindable("Částka", "n2")]
        public decimal Castka { get { return GetMemberValue<decimal>(nameof(Castka), ref _Castka); } set { SetMemberValue<decimal>(nameof(Castka), value, ref _Castka); } }
        [AXBindable("Úhrada salda?")]
        public bool JeUhradaSalda { get { return GetMemberValue<bool>(nameof(JeUhradaSalda), ref _JeUhradaSalda); } set { SetMemberValue<bool>(nameof(JeUhradaSalda), value, ref _JeUhradaSalda); } }
        [AXBindable("VS")]
        public string VariabilniSymbol { get { return GetMemberValue<string>(nameof(VariabilniSymbol), ref _VariabilniSymbol); } set { SetMemberValue<string>(nameof(VariabilniSymbol), value, ref _VariabilniSymbol); } }
        [AXBindable("SS")]
        public string SpecifickySymbol { get { return GetMemberValue<string>(nameof(SpecifickySymbol), ref _SpecifickySymbol); } set { SetMemberValue<string>(nameof(SpecifickySymbol), value, ref _SpecifickySymbol); } }
        [AXBindable("KS")]
        public string KonstantniSymbol { get { return GetMemberValue<string>(nameof(KonstantniSymbol), ref _KonstantniSymbol); } set { SetMemberValue<string>(nameof(KonstantniSymbol), value, ref _KonstantniSymbol); } }
        /// <summary>
        /// Created, filled and deleted by the validation rule as PolozkaSalda is set or cleared. It
        /// is filled as a Předáno_k_úhradě movement on our side, dated from the order.
        /// </summary>
        [AXBindable("Pohyb salda")]
        public PohybSaldokonta PohybSaldokonta { get { return GetMemberValue<PohybSaldokonta>(nameof(PohybSaldokonta), ref _PohybSaldokonta); } set { SetMemberValue<PohybSaldokonta>(nameof(PohybSaldokonta), value, ref _PohybSaldokonta); } }
        /// <summary>
        /// Setting a ledger item makes the validation rule copy its bank details, symbols, subject
        /// name and text into this line. It copies the amount only when the currencies match.
        /// </summary>
        [AXBindable("Saldo")]
        public PolozkaSaldokonta PolozkaSalda { get { return GetMemberValue<PolozkaSaldokonta>(nameof(PolozkaSalda), ref _PolozkaSalda); } set { SetMemberValue<PolozkaSaldokonta>(nameof(PolozkaSalda), value, ref _PolozkaSalda); } }
        [AXBindable("Poznámka"), Size(SizeAttribute.Unlimited)]
        public string Poznamka { get { return GetMemberValue<string>(nameof(Poznamka), ref _Poznamka); } set { SetMemberValue<string>(nameof(Poznamka), value, ref _Poznamka); } }
        [AXBindable("Text")]
        public string Text { get { return GetMemberValue<string>(nameof(Text), ref _Text); } set { SetMemberValue<string>(nameof(Text), value, ref _Text); } }
        [AXBindable("Zpráva pro příjemce")]
        public object ZpravaPrijemci { get { return GetMemberValue<object>(nameof(ZpravaPrijemci), ref _ZpravaPrijemci); } set { SetMemberValue<object>(nameof(ZpravaPrijemci), value, ref _ZpravaPrijemci); } }
        /// <summary>
        /// A computed checkbox that reads true for any nonzero Castka, negatives included. Ticking
        /// it with a ledger item copies MameZaplatit into Castka, so 1500 owed gives Castka 1500.
        /// Unticking sets Castka to 0. Ticking with no ledger item changes nothing.
        /// </summary>
        [AXBindable("Zahrnout")]
        [NonPersistent]
        public bool Zahrnout { get { return Castka == 0 ? false : true; } set
            {
                if (value)
                {
                    if (PolozkaSalda != null)
                    {
                        // Ticking leaves the amount untouched when the order has a currency whose
                        // Oid differs from the item's. With no order, or an order without a
                        // currency, the amount is copied regardless.
                        if (this.Doklad?.Mena != null && this.Doklad?.Mena?.Oid != PolozkaSalda.Mena?.Oid)
                        {
                            return;
                        }
                        Castka = PolozkaSalda.MameZaplatit;
                    }
                }
                else
                {
                    if (value is false)
                    {
                        Castka = 0;
                    }
                }
            } }
        /// <summary>
        /// Held in memory only and not saved with the line.
        /// </summary>
        [AXBindable("Chyba SEPA")]
        [NonPersistent]
        public string Chyba { get { return GetMemberValue<string>(nameof(Chyba), ref _Chyba); } set { SetMemberValue<string>(nameof(Chyba), value, ref _Chyba); } }
        /// <summary>
        /// In-memory helper for choosing a payee. Setting it makes the validation rule write the
        /// subject's ThisString into Poznamka and pick a bank account into BU.
        /// </summary>
        [AXBindable("Subjekt")]
        [NonPersistent]
        public Subjekt Subjekt { get { return GetMemberValue<Subjekt>(nameof(Subjekt), ref _Subjekt); } set { SetMemberValue<Subjekt>(nameof(Subjekt), value, ref _Subjekt); } }
        /// <summary>
        /// In-memory helper that is not saved itself. Setting it makes the validation rule copy its
        /// trimmed number, bank code, IBAN and BIC into the stored fields, which persist.
        /// </summary>
        [AXBindable("BU")]
        [NonPersistent]
        public BankovniUcet BU { get { return GetMemberValue<BankovniUcet>(nameof(BU), ref _BU); } set { SetMemberValue<BankovniUcet>(nameof(BU), value, ref _BU); } }
    }
}
