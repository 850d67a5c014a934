/*
 * Stores one REGZECHlaseni header and its per-employee rows as persistent objects. The header
 * holds an action type, a variable symbol, generation and sending times, a sending method, a
 * state, a file name, a correlation ID and a linked VREPZprava, plus two child collections.
 * REGZECHlaseniZamestnanec is one row of the Zamestnanci collection. It is tied back to its header
 * through the shared association name and carries the employee, an order number and identifiers
 * for that employee. Every property goes through GetMemberValue and SetMemberValue, keyed by its
 * own name.
 */
using System;

using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("REGZEC hlášení")]
    [Mzdy]
    public class REGZECHlaseni : DatovyObjekt
    {
        public REGZECHlaseni(Session session) : base(session) { }

        /// <summary>
        /// The action type is kept as a plain int, not an enum, and DejKratkyPopis prints it as a
        /// number.
        /// </summary>
        private int _TypAkce;
        [AXBindable("Typ akce")]
        public int TypAkce
        {
            get { return GetMemberValue<int>("TypAkce", ref _TypAkce); }
            set { SetMemberValue<int>("TypAkce", value, ref _TypAkce); }
        }

        private string _VariabilniSymbol;
        /// <summary>
        /// Size(20) limits the stored column length. The other strings on this class use their own
        /// limits of 255 and 64.
        /// </summary>
        [AXBindable("Variabilní symbol"), Size(20)]
        public string VariabilniSymbol
        {
            get { return GetMemberValue<string>("VariabilniSymbol", ref _VariabilniSymbol); }
            set { SetMemberValue<string>("VariabilniSymbol", value, ref _VariabilniSymbol); }
        }

        /// <summary>
        /// Both timestamps are nullable, so an unset generation or sending time is null rather than
        /// DateTime.MinValue.
        /// </summary>
        private DateTime? _DatumVygenerovani;
        [AXBindable("Datum vygenerování")]
        public DateTime? DatumVygenerovani
        {
            get { return GetMemberValue<DateTime?>("DatumVygenerovani", ref _DatumVygenerovani); }
            set { SetMemberValue<DateTime?>("DatumVygenerovani", value, ref _DatumVygenerovani); }
        }

        private DateTime? _DatumOdeslani;
        [AXBindable("Datum odeslání")]
        public DateTime? DatumOdeslani
        {
            get { return GetMemberValue<DateTime?>("DatumOdeslani", ref _DatumOdeslani); }
            set { SetMemberValue<DateTime?>("DatumOdeslani", value, ref _DatumOdeslani); }
        }

        private REGZECZpusobOdeslaniEnum _ZpusobOdeslani;
        [AXBindable("Způsob odeslání")]
        public REGZECZpusobOdeslaniEnum ZpusobOdeslani
        {
            get { return GetMemberValue<REGZECZpusobOdeslaniEnum>("ZpusobOdeslani", ref _ZpusobOdeslani); }
            set { SetMemberValue<REGZECZpusobOdeslaniEnum>("ZpusobOdeslani", value, ref _ZpusobOdeslani); }
        }

        private REGZECStavHlaseniEnum _Stav;
        [AXBindable("Stav")]
        public REGZECStavHlaseniEnum Stav
        {
            get { return GetMemberValue<REGZECStavHlaseniEnum>("Stav", ref _Stav); }
            set { SetMemberValue<REGZECStavHlaseniEnum>("Stav", value, ref _Stav); }
        }

        private string _NazevSouboru;
        [AXBindable("Název souboru"), Size(255)]
        public string NazevSouboru
        {
            get { return GetMemberValue<string>("NazevSouboru", ref _NazevSouboru); }
            set { SetMemberValue<string>("NazevSouboru", value, ref _NazevSouboru); }
        }

        private string _CorrelationID;
        [AXBindable("CorrelationID VREP"), Size(64)]
        public string CorrelationID
        {
            get { return GetMemberValue<string>("CorrelationID", ref _CorrelationID); }
            set { SetMemberValue<string>("CorrelationID", value, ref _CorrelationID); }
        }

        /// <summary>
        /// This is a plain reference with no Association attribute on this side.
        /// </summary>
        private VREPZprava _VREPZprava;
        [AXBindable("VREP zpráva")]
        public VREPZprava VREPZprava
        {
            get { return GetMemberValue<VREPZprava>("VREPZprava", ref _VREPZprava); }
            set { SetMemberValue<VREPZprava>("VREPZprava", value, ref _VREPZprava); }
        }

        /// <summary>
        /// Pairs with REGZECHlaseniZamestnanec.Hlaseni through the same association name, so
        /// setting a row's Hlaseni to this header puts the row in this collection.
        /// </summary>
        [AXBindable("Zaměstnanci"), PevnaVazba, Association("REGZECHlaseni-Zamestnanci")]
        public XPCollection<REGZECHlaseniZamestnanec> Zamestnanci { get { return GetCollection<REGZECHlaseniZamestnanec>("Zamestnanci"); } }

        /// <summary>
        /// Holds ZamestnanecHlaseni objects under their own association name, kept apart from the
        /// Zamestnanci rows above.
        /// </summary>
        [AXBindable("Hlášení zaměstnanců"), PevnaVazba, Association("REGZECHlaseni-HlaseniZamestnancu")]
        public XPCollection<ZamestnanecHlaseni> HlaseniZamestnancu { get { return GetCollection<ZamestnanecHlaseni>("HlaseniZamestnancu"); } }

        /// <summary>
        /// Puts "Akce", the action type, the short date and the variable symbol together with
        /// single spaces. Trim only strips the ends, so with no date the result keeps two inner
        /// spaces, as in "Akce 3  VS1". With both date and symbol missing it becomes just "Akce 3".
        /// </summary>
        public override string DejKratkyPopis()
        {
            return $"Akce {TypAkce} {DatumVygenerovani?.ToShortDateString()} {VariabilniSymbol}".Trim();
        }
    }

    [DataInfo("REGZEC hlášení - zaměstnanec")]
    [Mzdy]
    public class REGZECHlaseniZamestnanec : DatovyObjekt
    {
        public REGZECHlaseniZamestnanec(Session session) : base(session) { }

        /// <summary>
        /// Owning header. It shares its association name with REGZECHlaseni.Zamestnanci, which
        /// makes this the many side of that one-to-many link.
        /// </summary>
        private REGZECHlaseni _Hlaseni;
        [AXBindable("REGZEC hlášení"), Association("REGZECHlaseni-Zamestnanci")]
        public REGZECHlaseni Hlaseni
        {
            get { return GetMemberValue<REGZECHlaseni>("Hlaseni", ref _Hlaseni); }
            set { SetMemberValue<REGZECHlaseni>("Hlaseni", value, ref _Hlaseni); }
        }

        private Zamestnanec _Zamestnanec;
        [AXBindable("Zaměstnanec")]
        public Zamestnanec Zamestnanec
        {
            get { return GetMemberValue<Zamestnanec>("Zamestnanec", ref _Zamestnanec); }
            set { SetMemberValue<Zamestnanec>("Zamestnanec", value, ref _Zamestnanec); }
        }

        /// <summary>
        /// Order number of the row, shown first in DejKratkyPopis.
        /// </summary>
        private int _Poradi;
        [AXBindable("Pořadí")]
        public int Poradi
        {
            get { return GetMemberValue<int>("Poradi", ref _Poradi); }
            set { SetMemberValue<int>("Poradi", value, ref _Poradi); }
        }

        /// <summary>
        /// Size(36) gives the column room for a 36-character string; this class only stores the
        /// value.
        /// </summary>
        private string _IdFormulare;
        [AXBindable("ID formuláře"), Size(36)]
        public string IdFormulare
        {
            get { return GetMemberValue<string>("IdFormulare", ref _IdFormulare); }
            set { SetMemberValue<string>("IdFormulare", value, ref _IdFormulare); }
        }

        private string _Oic;
        [AXBindable("OIČ"), Size(20)]
        public string Oic
        {
            get { return GetMemberValue<string>("Oic", ref _Oic); }
            set { SetMemberValue<string>("Oic", value, ref _Oic); }
        }

        private string _IdPpv;
        [AXBindable("ID PPV"), Size(20)]
        public string IdPpv
        {
            get { return GetMemberValue<string>("IdPpv", ref _IdPpv); }
            set { SetMemberValue<string>("IdPpv", value, ref _IdPpv); }
        }

        private string _RodneCislo;
        [AXBindable("Rodné číslo"), Size(20)]
        public string RodneCislo
        {
            get { return GetMemberValue<string>("RodneCislo", ref _RodneCislo); }
            set { SetMemberValue<string>("RodneCislo", value, ref _RodneCislo); }
        }

        /// <summary>
        /// The order number is followed by the employee's ThisString. With no employee, "3 " trims
        /// to "3".
        /// </summary>
        public override string DejKratkyPopis()
        {
            return $"{Poradi} {Zamestnanec?.ThisString}".Trim();
        }
    }
}
