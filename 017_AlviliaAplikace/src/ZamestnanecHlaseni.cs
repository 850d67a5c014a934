/*
 * Keeps one report record for a Zamestnanec: its type, timestamp, name, state, sending channel,
 * form and registry identifiers, and optional links to four report objects. The AkcePodani,
 * Vytvoril and Vytvoreno getters fall back to derived values when nothing is stored: text from the
 * linked report, or the creator and creation time from GUID. OnSaving calls
 * DoplnInformaceOHlaseni, which writes those derived values into the stored fields, so after a
 * save the stored data no longer depends on the fallbacks. DatumACasText, VytvorenoKymKdyText and
 * DejKratkyPopis are computed for display from the other properties and are not stored.
 */
using System;
using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    [DataInfo("Hlášení zaměstnance"), Mzdy]
    public class ZamestnanecHlaseni : DatovyObjekt
    {
        private Zamestnanec _Zamestnanec;
        private ZamestnanecHlaseniTypEnum _TypHlaseni;
        private DateTime? _Datum;
        private string _Nazev;
        private string _Stav;
        private string _ZpusobOdeslani;
        private string _AkcePodani;
        private string _Vytvoril;
        private DateTime? _Vytvoreno;
        private string _IdFormulare;
        private string _IkMpsv;
        private string _IdPpv;
        private PREZECHlaseni _PREZECHlaseni;
        private REGZECHlaseni _REGZECHlaseni;
        private JMHZHlaseni _JMHZHlaseni;
        private NemocenskeHlaseni _NemocenskeHlaseni;

        public ZamestnanecHlaseni(Session session) : base(session)
        {

        }

        [AXBindable("Zaměstnanec"), Association("Zamestnanec-Hlaseni")]
        public Zamestnanec Zamestnanec
        {
            get { return this.GetMemberValue<Zamestnanec>("Zamestnanec", ref _Zamestnanec); }
            set { this.SetMemberValue<Zamestnanec>("Zamestnanec", value, ref _Zamestnanec); }
        }

        [AXBindable("Typ hlášení")]
        public ZamestnanecHlaseniTypEnum TypHlaseni
        {
            get { return this.GetMemberValue<ZamestnanecHlaseniTypEnum>("TypHlaseni", ref _TypHlaseni); }
            set { this.SetMemberValue<ZamestnanecHlaseniTypEnum>("TypHlaseni", value, ref _TypHlaseni); }
        }

        /// <summary>
        /// Nullable, so a report can exist without a timestamp. The format string is passed to the
        /// binding for display.
        /// </summary>
        [AXBindable("Datum", "dd.MM.yyyy H:mm:ss")]
        public DateTime? Datum
        {
            get { return this.GetMemberValue<DateTime?>("Datum", ref _Datum); }
            set { this.SetMemberValue<DateTime?>("Datum", value, ref _Datum); }
        }

        /// <summary>
        /// Computed on every read and never stored. It gives an empty string when Datum has no
        /// value. "H" is the 24-hour hour without a leading zero.
        /// </summary>
        [AXBindable("Datum a čas"), NonPersistent]
        public string DatumACasText
        {
            get
            {
                if (!Datum.HasValue) return string.Empty;
                return Datum.Value.ToString("dd.MM.yyyy H:mm:ss");
            }
        }

        [AXBindable("Název"), Size(255)]
        public string Nazev
        {
            get { return this.GetMemberValue<string>("Nazev", ref _Nazev); }
            set { this.SetMemberValue<string>("Nazev", value, ref _Nazev); }
        }

        [AXBindable("Stav"), Size(100)]
        public string Stav
        {
            get { return this.GetMemberValue<string>("Stav", ref _Stav); }
            set { this.SetMemberValue<string>("Stav", value, ref _Stav); }
        }

        [AXBindable("Způsob odeslání"), Size(100)]
        public string ZpusobOdeslani
        {
            get { return this.GetMemberValue<string>("ZpusobOdeslani", ref _ZpusobOdeslani); }
            set { this.SetMemberValue<string>("ZpusobOdeslani", value, ref _ZpusobOdeslani); }
        }

        [AXBindable("Akce podání"), Size(100)]
        public string AkcePodani
        {
            get
            {
                // Reads the raw stored value. When that value is null or whitespace, the getter
                // returns text derived from the linked reports without storing it, so reading
                // never changes the object.
                var akce = this.GetMemberValue<string>("AkcePodani", ref _AkcePodani);
                if (string.IsNullOrWhiteSpace(akce))
                {
                    return DejAkciPodaniText();
                }

                return akce;
            }
            set { this.SetMemberValue<string>("AkcePodani", value, ref _AkcePodani); }
        }

        [AXBindable("Vytvořil"), Size(255)]
        public string Vytvoril
        {
            get
            {
                var vytvoril = this.GetMemberValue<string>("Vytvoril", ref _Vytvoril);
                // Falls back to the name of GUID's Zalozil. If GUID or Zalozil is null, the result
                // is an empty string rather than null.
                return string.IsNullOrWhiteSpace(vytvoril) ? (GUID?.Zalozil?.Name ?? string.Empty) : vytvoril;
            }
            set { this.SetMemberValue<string>("Vytvoril", value, ref _Vytvoril); }
        }

        [AXBindable("Vytvořeno", "dd.MM.yyyy H:mm:ss")]
        public DateTime? Vytvoreno
        {
            get
            {
                var vytvoreno = this.GetMemberValue<DateTime?>("Vytvoreno", ref _Vytvoreno);
                if (vytvoreno.HasValue) return vytvoreno;
                // A DatumZalozeni equal to DateTime.MinValue counts as unset. In that case, or
                // when GUID is null, the result is null.
                return GUID != null && GUID.DatumZalozeni != DateTime.MinValue ? GUID.DatumZalozeni : (DateTime?)null;
            }
            set { this.SetMemberValue<DateTime?>("Vytvoreno", value, ref _Vytvoreno); }
        }

        [AXBindable("ID formuláře"), Size(36)]
        public string IdFormulare
        {
            get { return this.GetMemberValue<string>("IdFormulare", ref _IdFormulare); }
            set { this.SetMemberValue<string>("IdFormulare", value, ref _IdFormulare); }
        }

        [AXBindable("IK MPSV"), Size(20)]
        public string IkMpsv
        {
            get { return this.GetMemberValue<string>("IkMpsv", ref _IkMpsv); }
            set { this.SetMemberValue<string>("IkMpsv", value, ref _IkMpsv); }
        }

        [AXBindable("ID PPV"), Size(20)]
        public string IdPpv
        {
            get { return this.GetMemberValue<string>("IdPpv", ref _IdPpv); }
            set { this.SetMemberValue<string>("IdPpv", value, ref _IdPpv); }
        }

        [AXBindable("PREZEC hlášení"), Association("PREZECHlaseni-HlaseniZamestnancu")]
        public PREZECHlaseni PREZECHlaseni
        {
            get { return this.GetMemberValue<PREZECHlaseni>("PREZECHlaseni", ref _PREZECHlaseni); }
            set { this.SetMemberValue<PREZECHlaseni>("PREZECHlaseni", value, ref _PREZECHlaseni); }
        }

        [AXBindable("REGZEC hlášení"), Association("REGZECHlaseni-HlaseniZamestnancu")]
        public REGZECHlaseni REGZECHlaseni
        {
            get { return this.GetMemberValue<REGZECHlaseni>("REGZECHlaseni", ref _REGZECHlaseni); }
            set { this.SetMemberValue<REGZECHlaseni>("REGZECHlaseni", value, ref _REGZECHlaseni); }
        }

        [AXBindable("JMHZ hlášení"), Association("JMHZHlaseni-HlaseniZamestnancu")]
        public JMHZHlaseni JMHZHlaseni
        {
            get { return this.GetMemberValue<JMHZHlaseni>("JMHZHlaseni", ref _JMHZHlaseni); }
            set { this.SetMemberValue<JMHZHlaseni>("JMHZHlaseni", value, ref _JMHZHlaseni); }
        }

        [AXBindable("Nemocenské hlášení"), Association("NemocenskeHlaseni-HlaseniZamestnancu")]
        public NemocenskeHlaseni NemocenskeHlaseni
        {
            get { return this.GetMemberValue<NemocenskeHlaseni>("NemocenskeHlaseni", ref _NemocenskeHlaseni); }
            set { this.SetMemberValue<NemocenskeHlaseni>("NemocenskeHlaseni", value, ref _NemocenskeHlaseni); }
        }

        [AXBindable("Vytvořeno kým/kdy"), NonPersistent]
        public string VytvorenoKymKdyText
        {
            get
            {
                // Uses the fallback-aware getters, so either part may come from GUID. With both
                // parts present the result is "name, time". With one part blank only the other is
                // returned, and with both blank it is an empty string.
                var kym = Vytvoril;
                var kdy = Vytvoreno.HasValue ? Vytvoreno.Value.ToString("dd.MM.yyyy H:mm:ss") : string.Empty;
                if (string.IsNullOrWhiteSpace(kym)) return kdy;
                if (string.IsNullOrWhiteSpace(kdy)) return kym;
                return kym + ", " + kdy;
            }
        }

        public override string DejKratkyPopis()
        {
            // Trim removes the separating space when either part is empty or null. For example,
            // with no Datum and Nazev "X", the formatted text " X" becomes "X".
            return string.Format("{0} {1}", DatumACasText, Nazev).Trim();
        }

        protected override void OnSaving()
        {
            // The base save logic runs first, and the missing report details are filled in
            // afterwards on every save.
            base.OnSaving();
            DoplnInformaceOHlaseni();
        }

        /// <summary>
        /// Checks the raw stored fields through GetMemberValue rather than the public getters. The
        /// getters substitute fallbacks and would hide a blank value. Each parameter is optional
        /// and, when given, takes priority for its own field only.
        /// </summary>
        public void DoplnInformaceOHlaseni(string akcePodani = null, Session session = null, DateTime? vytvoreno = null)
        {
            // A non-blank akcePodani always overwrites, even a value that is already stored.
            // Without it, derived text is stored only when the stored value is blank.
            if (!string.IsNullOrWhiteSpace(akcePodani))
            {
                AkcePodani = akcePodani;
            }
            else if (string.IsNullOrWhiteSpace(this.GetMemberValue<string>("AkcePodani", ref _AkcePodani)))
            {
                AkcePodani = DejAkciPodaniText();
            }

            if (string.IsNullOrWhiteSpace(this.GetMemberValue<string>("Vytvoril", ref _Vytvoril)))
            {
                // The creator from GUID comes first, then the logged-in user of the given session,
                // falling back to the object's own Session. If both are missing, Vytvoril stays
                // null and is tried again on the next save.
                Vytvoril = GUID?.Zalozil?.Name ?? Uzivatel.DejPrihlasenehoUzivatele(session ?? Session)?.Name;
            }

            var vytvorenoValue = this.GetMemberValue<DateTime?>("Vytvoreno", ref _Vytvoreno);
            if (!vytvorenoValue.HasValue)
            {
                // Priority order: the explicit argument, then GUID.DatumZalozeni when it is not
                // MinValue, then the current local time from DateTime.Now.
                Vytvoreno = vytvoreno ?? (GUID != null && GUID.DatumZalozeni != DateTime.MinValue ? GUID.DatumZalozeni : DateTime.Now);
            }
        }

        /// <summary>
        /// The first match in a fixed order wins: NemocenskeHlaseni, PREZECHlaseni, REGZECHlaseni
        /// (only when TypAkce &gt; 0), then JMHZHlaseni. If several links are set, only the first
        /// one's text is used. A REGZEC report with TypAkce not above zero is skipped and the
        /// search goes on to JMHZ. If nothing matches, the result is empty.
        /// </summary>
        private string DejAkciPodaniText()
        {
            if (NemocenskeHlaseni != null)
            {
                return NemocenskeHlaseni.DejAkciPodaniText();
            }

            if (PREZECHlaseni != null)
            {
                return DejTextEnumu(PREZECHlaseni.TypAkce);
            }

            if (REGZECHlaseni != null && REGZECHlaseni.TypAkce > 0)
            {
                return "Akce " + REGZECHlaseni.TypAkce;
            }

            if (JMHZHlaseni != null)
            {
                return DejTextEnumu(JMHZHlaseni.TypPodani);
            }

            return string.Empty;
        }

        /// <summary>
        /// A null value gives an empty string. Underscores become spaces, so a value whose string
        /// form is "A_B" gives "A B".
        /// </summary>
        private static string DejTextEnumu(object hodnota)
        {
            return (hodnota?.ToString() ?? string.Empty).Replace('_', ' ');
        }
    }
}
