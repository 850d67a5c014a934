/*
 * Holds a codebook entry for a statutory wage deduction: its code, name, recipient code and
 * Subjekt, bank account, payment symbols, note and data box ID. Persistent properties read and
 * write through GetMemberValue and SetMemberValue, keyed by AXConst names. CisloBU is a
 * non-persisted text view over the BankovniUcet in BU, and it creates that account on write if it
 * is missing. DoplniDatoveSchranky fills IDDatoveSchranky for entries found by fixed KodPrijemce
 * values and saves each one it finds.
 */
namespace Alvilia.Aplikace
{
    using Torravio.Framework;
    using DevExpress.Xpo;
    using System.Linq;

    /// <summary>
    /// Klasifikace srážek ze mzdy.
    /// </summary>
    [DataInfo("Zákonné srážky")]
    [Ciselnik]
    public class ZakonnaSrazkaZeMzdy : DatovyObjekt
    {
        /// <summary>
        /// Each backing field is touched only through GetMemberValue or SetMemberValue with the
        /// AXConst key of its property, so reads and writes go through the base class.
        /// </summary>
        string _Kod;
        /// <summary>
        /// Kód zákonné srážky.
        /// </summary>
        [AXBindable(AXConst.ZAK_SRA_KOD)]
        public string Kod
        {
            get { return GetMemberValue(AXConst.ZAK_SRA_KOD, ref _Kod); }
            set { SetMemberValue(AXConst.ZAK_SRA_KOD, value, ref _Kod); }
        }
        string _Nazev;
        /// <summary>
        /// Název srážky.
        /// </summary>
        [AXBindable(AXConst.ZAK_SRA_NAZEV)]
        public string Nazev
        {
            get { return GetMemberValue(AXConst.ZAK_SRA_NAZEV, ref _Nazev); }
            set { SetMemberValue(AXConst.ZAK_SRA_NAZEV, value, ref _Nazev); }
        }
        string _KodPrijemce;
        /// <summary>
        /// Kód příjemce.
        /// </summary>
        [AXBindable(AXConst.ZAK_SRA_KOD_PRIJEMCE)]
        public string KodPrijemce
        {
            get { return GetMemberValue(AXConst.ZAK_SRA_KOD_PRIJEMCE, ref _KodPrijemce); }
            set { SetMemberValue(AXConst.ZAK_SRA_KOD_PRIJEMCE, value, ref _KodPrijemce); }
        }
        Subjekt _Prijemce;
        /// <summary>
        /// Příjemce.
        /// </summary>
        [AXBindable(AXConst.ZAK_SRA_PRIJEMCE)]
        public Subjekt Prijemce
        {
            get { return GetMemberValue(AXConst.ZAK_SRA_PRIJEMCE, ref _Prijemce); }
            set { SetMemberValue(AXConst.ZAK_SRA_PRIJEMCE, value, ref _Prijemce); }
        }
        /// <summary>
        /// BU is also written through CisloBU, which can create a new account here.
        /// </summary>
        BankovniUcet _BU;
        /// <summary>
        /// Bankovní účet.
        /// </summary>
        [AXBindable(AXConst.ZAK_SRA_BU)]
        public BankovniUcet BU
        {
            get { return GetMemberValue(AXConst.ZAK_SRA_BU, ref _BU); }
            set { SetMemberValue(AXConst.ZAK_SRA_BU, value, ref _BU); }
        }
        [AXBindable("Číslo BÚ")]
        [NonPersistent]
        public string CisloBU
        {
            get
            {
                // Null parts print as empty, so with no BU the result is "/". Cislo 123 and
                // KodBanky 0100 give "123/0100".
                return $"{BU?.Cislo}/{BU?.KodBanky}";
            }
            set
            {
                // A null value is ignored and BU stays as it was, even if it is null.
                if (value != null)
                {
                    if (BU == null)
                    {
                        // The new account is created in this object's Session, so the split parts
                        // have an object to go into.
                        BU = new BankovniUcet(Session);
                    }
                    // The text is split at every '/'. The first piece becomes Cislo, the second
                    // becomes KodBanky, and any further pieces are dropped. "123" alone sets only
                    // Cislo and keeps any earlier KodBanky. "123/0100/x" gives Cislo 123 and
                    // KodBanky 0100.
                    var s = value.Split('/');
                    BU.Cislo = s[0];
                    if (s.Length > 1)
                    {
                        BU.KodBanky = s[1];
                    }
                }
            }
        }
        string _VariabilniSymbol;
        /// <summary>
        /// Variabilní symbol.
        /// </summary>
        [AXBindable(AXConst.ZAK_SRA_VARIABILNI_SYMBOL)]
        public string VariabilniSymbol
        {
            get { return GetMemberValue(AXConst.ZAK_SRA_VARIABILNI_SYMBOL, ref _VariabilniSymbol); }
            set { SetMemberValue(AXConst.ZAK_SRA_VARIABILNI_SYMBOL, value, ref _VariabilniSymbol); }
        }
        string _KonstantniSymbol;
        /// <summary>
        /// Konstantní symbol.
        /// </summary>
        [AXBindable(AXConst.ZAK_SRA_KONSTANTNI_SYMBOL)]
        public string KonstantniSymbol
        {
            get { return GetMemberValue(AXConst.ZAK_SRA_KONSTANTNI_SYMBOL, ref _KonstantniSymbol); }
            set { SetMemberValue(AXConst.ZAK_SRA_KONSTANTNI_SYMBOL, value, ref _KonstantniSymbol); }
        }
        string _SpecifickySymbol;
        /// <summary>
        /// Specifický symbol.
        /// </summary>
        [AXBindable(AXConst.ZAK_SRA_SPECIFICKY_SYMBOL)]
        public string SpecifickySymbol
        {
            get { return GetMemberValue(AXConst.ZAK_SRA_SPECIFICKY_SYMBOL, ref _SpecifickySymbol); }
            set { SetMemberValue(AXConst.ZAK_SRA_SPECIFICKY_SYMBOL, value, ref _SpecifickySymbol); }
        }
        string _Poznamka;
        /// <summary>
        /// Poznámka k platbě.
        /// </summary>
        [AXBindable(AXConst.ZAK_SRA_POZNAMKY)]
        public string Poznamka
        {
            get { return GetMemberValue(AXConst.ZAK_SRA_POZNAMKY, ref _Poznamka); }
            set { SetMemberValue(AXConst.ZAK_SRA_POZNAMKY, value, ref _Poznamka); }
        }
        string _IDDatoveSchranky;
        /// <summary>
        /// ID datové schránky.
        /// </summary>
        [AXBindable(AXConst.ZAK_SRA_IDDATOVE_SCHRANKY)]
        public string IDDatoveSchranky
        {
            get { return GetMemberValue(AXConst.ZAK_SRA_IDDATOVE_SCHRANKY, ref _IDDatoveSchranky); }
            set { SetMemberValue(AXConst.ZAK_SRA_IDDATOVE_SCHRANKY, value, ref _IDDatoveSchranky); }
        }
        /// <summary>
        /// Joins code and name with one space. A null Nazev prints as empty and leaves a trailing
        /// space after Kod.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return $"{Kod} {Nazev}";
        }

        public ZakonnaSrazkaZeMzdy(Session session) : base(session)
        {
        }

        /// <summary>
        /// For each fixed recipient code, an XPQuery over the given session loads the first entry
        /// with that KodPrijemce, sets its IDDatoveSchranky to the paired value and saves it. Codes
        /// with no entry are skipped. When several entries share a code, only the first returned is
        /// updated. Running the method again writes the same values.
        /// </summary>
        public static void DoplniDatoveSchranky(Session session)
        {
            var zs = new ZakonnaSrazkaZeMzdy(session);
            zs = new XPQuery<ZakonnaSrazkaZeMzdy>(session).Where(x => x.KodPrijemce == "111").FirstOrDefault();
            // FirstOrDefault gives null when no entry has this code, and the check then skips it.
            if (zs != null)
            {
                zs.IDDatoveSchranky = "i48ae3q";
                zs.Save();
            }
            zs = new XPQuery<ZakonnaSrazkaZeMzdy>(session).Where(x => x.KodPrijemce == "201").FirstOrDefault();
            if (zs != null)
            {
                zs.IDDatoveSchranky = "p3aaext";
                zs.Save();
            }
            zs = new XPQuery<ZakonnaSrazkaZeMzdy>(session).Where(x => x.KodPrijemce == "205").FirstOrDefault();
            if (zs != null)
            {
                zs.IDDatoveSchranky = "mk5ab8i";
                zs.Save();
            }
            zs = new XPQuery<ZakonnaSrazkaZeMzdy>(session).Where(x => x.KodPrijemce == "207").FirstOrDefault();
            if (zs != null)
            {
                zs.IDDatoveSchranky = "q9iadw9";
                zs.Save();
            }
            // Each block repeats the same query, assign and save steps for one code and its paired
            // ID.
            zs = new XPQuery<ZakonnaSrazkaZeMzdy>(session).Where(x => x.KodPrijemce == "209").FirstOrDefault();
            if (zs != null)
            {
                zs.IDDatoveSchranky = "5kpadkp";
                zs.Save();
            }
            zs = new XPQuery<ZakonnaSrazkaZeMzdy>(session).Where(x => x.KodPrijemce == "211").FirstOrDefault();
            if (zs != null)
            {
                zs.IDDatoveSchranky = "9swaix3";
                zs.Save();
            }
            // A further recipient code needs its own query-and-save block like these.
            zs = new XPQuery<ZakonnaSrazkaZeMzdy>(session).Where(x => x.KodPrijemce == "213").FirstOrDefault();
            if (zs != null)
            {
                zs.IDDatoveSchranky = "edyadmh";
                // With a UnitOfWork as the session, these saves reach the database only when the
                // caller commits it.
                zs.Save();
            }
        }
    }
}
