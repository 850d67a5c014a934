/*
 * Persistent document number series: each record ties a series code, a document type and an
 * optional accounting year to the range CisloOd–CisloDo, and CisloMax holds the last number handed
 * out from the top of the range. Numbers are reserved by creating BlokovaneCisloDokladu records.
 * DejNoveCislo first reuses a record in the Dira (hole) state through DejDiruRady, and otherwise
 * advances CisloMax in a fresh data space, retrying up to ten times. OdblokujCisloRady turns a
 * reservation back into a hole or deletes it. Static helpers carry a series into the next
 * accounting year by rewriting the year digits inside its range, and every lookup in the Výchozí
 * řada region filters series through JenRady, which applies the logged-in role's rights.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Torravio.Framework;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Třída popisující jeden číselný rozsah pro vygenerovaný doklad
    /// </summary>
    [DataInfoAttribute("Řada dokladů")]
    [Ciselnik]
    public class RadaDokladu : DatovyObjekt
    {
        string _IDWinklasik;
        SablonaDokladu _SablonaDefault;
        string _Nazev;
        DataInfo _TypDokladu;
        Int64 _CisloMax;
        Int64 _CisloDo;
        Int64 _CisloOD;
        String _Rada;
        UcetniRok _UcetniRok;
        private string _Serializace;
        private bool _NelosovatDiry;
        private ProfilEET _ProfilEET;
        private int _Poradi;
        /// <summary>
        /// Process-wide cache of (series Oid, year Oid, DataInfo Oid) for all series, filled by
        /// JenRady the first time a role with both an explicit series list and a sufficient default
        /// right needs it. The field is private and nothing in this class resets it, so series
        /// created later in the process never appear in it.
        /// </summary>
        private static List<RadaVRoceStruct> rady;

        /// <summary>
        /// Copied unchanged to the new series by VytvorRaduProNovyRok.
        /// </summary>
        [AXBindable("Serializace")]
        public string Serializace
        {
            get { return GetMemberValue(nameof(Serializace), ref _Serializace); }
            set { SetMemberValue(nameof(Serializace), value, ref _Serializace); }
        }

        /// <summary>
        /// Replaces only the first ordinal match and returns the text unchanged when there is no
        /// match; for example ReplaceFirst("240024", "24", "25") gives "250024", not "250025".
        /// </summary>
        public static string ReplaceFirst(string text, string search, string replacement)
        {
            int pos = text.IndexOf(search, StringComparison.Ordinal);
            if (pos == -1) return text;
            return text.Substring(0, pos) + replacement + text.Substring(pos + search.Length);

        }

        /// <summary>
        /// Builds an unsaved copy of kRade for the accounting year that follows it, or for novyrok
        /// when one is given. Errors are reported only through Chyba, which is left as passed in on
        /// success. kRade.UcetniRok must be set, because its Rok and dates are read
        /// unconditionally.
        /// </summary>
        public static RadaDokladu VytvorRaduProNovyRok(RadaDokladu kRade, ref string Chyba, UcetniRok novyrok = null)
        {
            Session session = kRade.Session;

            RadaDokladu novaRada = null;
            // The next year is the one with the earliest DatumOd after the current year's DatumDo,
            // so a gap between years is skipped rather than reported.
            if (novyrok == null) novyrok = session.Query<UcetniRok>().Where(x => x.DatumOd > kRade.UcetniRok.DatumDo).OrderBy(x => x.DatumOd).FirstOrDefault();

            // Null is returned with Chyba set when no following year exists, or when a series with
            // the same year, document type and code already exists.
            if (novyrok == null)
            {
                Chyba = $"Nanalezen účetní rok, následující po roce {kRade.UcetniRok.ThisString}";
            }
            else if (session.Query<RadaDokladu>().Where(x => x.UcetniRok.Oid == novyrok.Oid && x.TypDokladu.Oid == kRade.TypDokladu.Oid && x.Rada == kRade.Rada).Any())
            {
                Chyba = $"Řada pro rok {novyrok.ThisString} již existuje";
            }
            else
            {
                // Year codes are trimmed so the textual search below matches the digits inside the
                // range numbers.
                var stareletadluhe = kRade.UcetniRok.Rok.Trim();
                var ochren = novyrok.Rok.Trim();
                var stareYear = kRade.UcetniRok?.DatumOd.Year.ToString();
                var noveYear = novyrok.DatumOd.Year.ToString();
                String stareCisloOdCela = kRade.CisloOd.ToString();
                String stareCisloDoCela = kRade.CisloDo.ToString();

                // From here on the new object exists in kRade's session and is returned even if
                // the range rewrite below fails.
                novaRada = new RadaDokladu(session);
                novaRada.UcetniRok = novyrok;
                novaRada.Rada = kRade.Rada;
                novaRada.TypDokladu = kRade.TypDokladu;
                novaRada.Nazev = kRade.Nazev;
                novaRada.SablonaDefault = kRade.SablonaDefault;
                novaRada.Poradi = kRade.Poradi;
                novaRada.ProfilEET = kRade.ProfilEET;
                novaRada.NelosovatDiry = kRade.NelosovatDiry;
                novaRada.Serializace = kRade.Serializace;

                try
                {
                    // The first occurrence of the old year code in each bound is replaced; with
                    // Rok "24" → "25", CisloOd 240001 becomes 250001 and CisloDo 249999 becomes
                    // 259999.
                    var noveCisloOdCela = ReplaceFirst(stareCisloOdCela, stareletadluhe, ochren);
                    var noveCisloDoCela = ReplaceFirst(stareCisloDoCela, stareletadluhe, ochren);

                    // Both bounds must contain the old year code. If either stays unchanged, the
                    // new series keeps its default range and only Chyba explains why.
                    if (stareCisloOdCela != noveCisloOdCela && noveCisloDoCela != stareCisloDoCela)
                    {
                        novaRada.CisloOd = Convert.ToInt64(noveCisloOdCela);
                        novaRada.CisloDo = Convert.ToInt64(noveCisloDoCela);
                        // Setting CisloMax to one below the start makes the first automatic number
                        // CisloOd, e.g. 250000 so that DejNoveCislo hands out 250001.
                        novaRada.CisloMax = novaRada.CisloOd - 1;
                    }
                    else
                    {

                        Chyba = $"Řada pro rok {novyrok.ThisString} nezačíná na {stareletadluhe.Trim()}";
                    }
                    // For series "STS" under this configuration, CisloMax instead becomes the new
                    // year code followed by the old CisloMax's last two digits. For example, Rok
                    // "25" and an old CisloMax of 2437 give 2537, which overrides the value set
                    // above.
                    if (SupervisorKlasikCore.JeVelrerel && kRade.Rada == "STS")
                    {
                        long x = kRade.CisloMax % 100;
                        novaRada.CisloMax = Convert.ToInt64(ochren + x.ToString("D2"));
                    }
                }
                catch (Exception e)
                {
                    // A failed conversion, such as an out-of-range Int64 string, is turned into
                    // Chyba while the partly filled series is still returned.
                    Chyba = e.Message;

                }
            }
            // The result can be non-null with Chyba set, so callers have to check both.
            return novaRada;
        }

        /// <summary>
        /// Computes the range for the next year without a year code. It takes the leading digits
        /// that CisloOd and CisloDo share as the year part, increments it, and keeps the remaining
        /// digits. For example, 240001–249999 share "24" and become 250001–259999.
        /// </summary>
        public static Tuple<long, long> dejCislaProNovyRok(RadaDokladu staraRada)
        {
            if (staraRada != null && staraRada.CisloOd > 0 && staraRada.CisloDo > 0)
            {
                var stareOd = staraRada.CisloOd.ToString();
                var stareDo = staraRada.CisloDo.ToString();
                string them = "";
                // Only the common leading digits are collected. The comparison stops at the
                // shorter number, so 1 and 100 share "1" and give 2 and 200. Equal bounds such as
                // 5 and 5 use the whole number as the prefix.
                for (int i = 0; i < Math.Min(stareOd.Length, stareDo.Length); i++)
                {
                    if (stareOd[i] != stareDo[i]) break;
                    them += stareDo[i];

                }
                // With no shared leading digit, e.g. 1000–9999, the original pair is returned.
                if (them.Length > 0)
                {
                    var rok = "";
                    bool odectenDodoleva = false;
                    bool prenos = false;
                    // Walks the prefix from the right and adds one to the last nonzero digit;
                    // e.g. prefix 24 becomes 25. A digit 9 carries to the left, so 19 becomes 20
                    // and 9 becomes 10.
                    for (int i = them.Length - 1; i >= 0; i--)
                    {
                        // Trailing zeros are copied before the first nonzero digit is incremented,
                        // so prefix "20" becomes "30", not "21".
                        if (prenos || (!odectenDodoleva && them[i] != '0'))
                        {
                            var cislice = Convert.ToInt32(them[i].ToString()) + 1;
                            rok += (cislice % 10).ToString();
                            prenos = cislice == 10;
                            odectenDodoleva = true;
                        }
                        else
                        {
                            rok += them[i];
                        }
                    }
                    // A carry out of the leftmost digit adds a new leading 1, so "99" becomes
                    // "100" and the numbers grow by one digit.
                    if (prenos)
                        rok += "1";
                    // The digits were appended right to left, so they are reversed before use.
                    rok = rok.Reverse().Aggregate("", (x, y) => x + y);
                    // Convert.ToInt32 throws OverflowException once the rebuilt number exceeds the
                    // Int32 range, even though the result is a pair of longs.
                    return new Tuple<long, long>(Convert.ToInt32(rok + stareOd.Substring(them.Length)),
                        Convert.ToInt32(rok + stareDo.Substring(them.Length)));
                }
            }
            // Covers series whose bounds are not positive and ranges with no shared prefix.
            return new Tuple<long, long>(staraRada.CisloOd, staraRada.CisloDo);
        }

        public RadaDokladu(Session session) : base(session)
        {

        }

        public RadaDokladu(AXSpace dataSpace) : base(dataSpace)
        {

        }

        /// <summary>
        /// Resets CisloMax of every series to the highest Cislo among its documents and saves each
        /// series in a separate session from SupervisorCore.
        /// </summary>
        public static void OpravRadyDokladu()
        {
            using (var session = SupervisorCore.GetSession())
            {
                foreach (var radaDokladu in session.Query<RadaDokladu>())
                {
                    radaDokladu.CisloMax = session.Query<Doklad>().Where(d => d.Rada == radaDokladu).Max(r => r.Cislo);
                    (radaDokladu as XPBaseObject)?.Save();
                }
            }
        }

        /// <summary>
        /// May be null; JenRady accepts series without a year for any requested year.
        /// </summary>
        [AXBindable("Účetní rok", ShortDisplayName = "Rok")]
        public UcetniRok UcetniRok
        {
            get { return GetMemberValue(nameof(UcetniRok), ref _UcetniRok); }
            set { SetMemberValue(nameof(UcetniRok), value, ref _UcetniRok); }
        }

        /// <summary>
        /// The series code, stored with a length of at most 5. The codes "STS" and "KASA" get
        /// special handling in this class.
        /// </summary>
        [Size(5)]
        [AXBindable("Řada"), MainDisplay]
        public String Rada
        {
            get { return GetMemberValue(nameof(Rada), ref _Rada); }
            set { SetMemberValue(nameof(Rada), value, ref _Rada); }
        }

        /// <summary>
        /// When true, DejDiruRady returns null at once, so released numbers are never reused and
        /// automatic numbers come only from CisloMax + 1.
        /// </summary>
        [AXBindable("Nelosovat díry")]
        public bool NelosovatDiry
        {
            get { return GetMemberValue(nameof(NelosovatDiry), ref _NelosovatDiry); }
            set { SetMemberValue(nameof(NelosovatDiry), value, ref _NelosovatDiry); }
        }

        [AXBindable("Číslo od")]
        public Int64 CisloOd
        {
            get { return GetMemberValue(nameof(CisloOd), ref _CisloOD); }
            set { SetMemberValue(nameof(CisloOd), value, ref _CisloOD); }
        }

        [AXBindable("Číslo do")]
        public Int64 CisloDo
        {
            get { return GetMemberValue(nameof(CisloDo), ref _CisloDo); }
            set { SetMemberValue(nameof(CisloDo), value, ref _CisloDo); }
        }

        /// <summary>
        /// The next automatic number is CisloMax + 1. Numbers reserved explicitly or taken from
        /// holes do not change it.
        /// </summary>
        [AXBindable("Poslední číslo")]
        public Int64 CisloMax
        {
            get { return GetMemberValue(nameof(CisloMax), ref _CisloMax); }
            set { SetMemberValue(nameof(CisloMax), value, ref _CisloMax); }
        }

        [AXBindable("Název")]
        public String Nazev
        {
            get { return GetMemberValue(nameof(Nazev), ref _Nazev); }
            set { SetMemberValue(nameof(Nazev), value, ref _Nazev); }
        }

        /// <summary>
        /// Matched by Oid against the key that SupervisorKlasikCore.DejKlicDataInfa returns for a
        /// document type.
        /// </summary>
        [AXBindable("Typ dokladu")]
        public DataInfo TypDokladu
        {
            get { return GetMemberValue(nameof(TypDokladu), ref _TypDokladu); }
            set { SetMemberValue(nameof(TypDokladu), value, ref _TypDokladu); }
        }

        [AXBindable("Výchozí šablona")]
        public SablonaDokladu SablonaDefault
        {
            get { return GetMemberValue(nameof(SablonaDefault), ref _SablonaDefault); }
            set { SetMemberValue(nameof(SablonaDefault), value, ref _SablonaDefault); }
        }

        [AXBindable("Profil EET")]
        public ProfilEET ProfilEET
        {
            get { return GetMemberValue(nameof(ProfilEET), ref _ProfilEET); }
            set { SetMemberValue(nameof(ProfilEET), value, ref _ProfilEET); }
        }

        [AXBindable("IDWinklasik")]
        public string IDWinklasik
        {
            get
            {
                return GetMemberValue(nameof(IDWinklasik), ref _IDWinklasik);
            }
            set
            {
                SetMemberValue(nameof(IDWinklasik), value, ref _IDWinklasik);
            }
        }

        public BlokovaneCisloDokladu DejNoveCislo()
        {
            return DejNoveCislo(this);
        }

        public BlokovaneCisloDokladu DejNoveCislo(long cislo)
        {
            return DejNoveCislo(this, cislo);
        }

        /// <summary>
        /// Returns a reservation in state Nove, owned by rada's session, or null when rada is null
        /// or all ten attempts fail. It throws InvalidOperationException when CisloMax has reached
        /// CisloDo.
        /// </summary>
        public static BlokovaneCisloDokladu DejNoveCislo(RadaDokladu rada)
        {
            if (rada == null) return null;
            BlokovaneCisloDokladu.ZkontrolujPlatnostBlokaci(BlokovaneCisloDokladu
                .KontrolovatPlatnostBlokaciPriPorizeni);
            // The lowest hole is preferred over a new number at the top of the range.
            var bc = DejDiruRady(rada);
            if (bc != null) return bc;
            BlokovaneCisloDokladu noveCislo = null;
            for (int i = 1; i <= 10; i++)
            {
                // Each attempt uses its own data space, so a failed save does not leave half-made
                // changes in the caller's session.
                using (var dataSpace = new DatovyProstor<RadaDokladu>("novecislo"))
                {
                    // The series is reloaded by key so that CisloMax reflects what other users
                    // have already saved.
                    var irada = dataSpace.Session.GetObjectByKey<RadaDokladu>(rada.GetKey());
                    long cislo = irada.CisloMax + 1;
                    if (cislo > irada.CisloDo)
                    {
                        throw new InvalidOperationException(
                            $"Číselná řada {irada.Rada} je vyčerpaná. Rozsah {irada.CisloOd} - {irada.CisloDo}.");
                    }
                    // A number already used by a document, or already present as any reservation
                    // (including a hole), is skipped. CisloMax is still saved past it, so with
                    // CisloMax 250010 and document 250011 existing, the next attempt tries 250012.
                    // Each skip uses up one of the ten attempts.
                    if (OtestujCislo(rada, cislo) == false)
                    {
                        irada.CisloMax = cislo;
                        irada.StrongSave();
                        CislovaniDokladuDiagnostika.MaximumAdvanced(rada, cislo - 1, cislo);
                        continue;
                    }

                    // The new CisloMax and the reservation are saved together in one Save call, so
                    // neither is stored without the other.
                    irada.CisloMax = cislo;
                    noveCislo = new BlokovaneCisloDokladu(irada.Session)
                        { Rada = irada, Cislo = irada.CisloMax };
                    noveCislo.NastavBlokaci(BlokovaneCisloDokladu.StavBlokaceEnum.Nove);
                    if (!dataSpace.Save(true))
                    {
                        if (dataSpace.Exception != null)
                            SupervisorCore.LogException(dataSpace.Exception, LogSeverityEnum.Error);
                        // A failed save is logged and the loop retries from a freshly reloaded
                        // CisloMax.
                        continue;
                    }

                    // The reservation was created in the temporary data space, which is disposed,
                    // so it is loaded again into rada's session before being returned.
                    BlokovaneCisloDokladu cisloDokladu =
                        rada.Session.GetObjectByKey<BlokovaneCisloDokladu>(noveCislo.Oid);
                    CislovaniDokladuDiagnostika.Allocated(rada, cisloDokladu, "Maximum", cislo - 1);
                    return cisloDokladu;
                }
            }

            // Reached only after ten skips or failed saves.
            SupervisorCore.ShowDialogMessage("Nepodařílo se zablokovat číslo pro řadu " + rada.Rada, "",
                SupervisorCore.AXDialogButtons.Ok, null);
            return null;
        }

        /// <summary>
        /// Reserves a specific number, for example one typed in by the user. Out-of-range numbers,
        /// a null series, a number already used by a document or a failing save all show a message
        /// and return null.
        /// </summary>
        public static BlokovaneCisloDokladu DejNoveCislo(RadaDokladu rada, long cislo)
        {
            if ((rada == null) || (rada.CisloOd > cislo) || (rada.CisloDo < cislo))
            {
                ProtokolDotazuDokladu.Zobrazit(rada?.DatovyProstor,
                    $"Číslo {cislo} mimo rozsah {rada?.CisloOd} - {rada?.CisloDo} číselné řady {rada?.Rada}");

                return null;
            }

            // Only documents are checked here. Existing reservations are found either as a hole
            // below or as a save error when the new record is created.
            if (OtestujCisloVRade(rada, cislo))
            {
                BlokovaneCisloDokladu.ZkontrolujPlatnostBlokaci(BlokovaneCisloDokladu
                    .KontrolovatPlatnostBlokaciPriPorizeni);
                // An existing hole with exactly this number is taken over instead of creating a
                // second record.
                var bc = DejDiruRady(rada, cislo);
                if (bc != null) return bc;
                try
                {
                    BlokovaneCisloDokladu noveCislo;
                    // CisloMax is not moved, so an explicit number inside the range does not
                    // affect the automatic sequence.
                    noveCislo = new BlokovaneCisloDokladu(rada.Session) { Rada = rada, Cislo = cislo };
                    noveCislo.NastavBlokaci(BlokovaneCisloDokladu.StavBlokaceEnum.Nove);
                    noveCislo.StrongSave();
                    CislovaniDokladuDiagnostika.Allocated(rada, noveCislo, "ExplicitNumber");
                    return noveCislo;
                }
                catch (Exception ex)
                {
                    // The exception is logged only, and the method falls through to the message
                    // below.
                    SupervisorCore.LogException(ex, LogSeverityEnum.Error);
                }
            }

            ProtokolDotazuDokladu.Zobrazit(rada.DatovyProstor,
                $"Nepodařilo se zablokovat číslo {cislo}, toto číslo již v systému nejspíše existuje.");
            return null;
        }


        /// <summary>
        /// With cislo 0 the lowest hole is taken; otherwise only a hole with that exact number is.
        /// </summary>
        public BlokovaneCisloDokladu DejDiru(long cislo = 0)
        {
            return DejDiruRady(this, cislo);
        }

        /// <summary>
        /// Converts an existing Dira record into a Nove reservation in rada's own session and
        /// returns it. Returns null when holes are disabled for the series or none matches.
        /// </summary>
        private static BlokovaneCisloDokladu DejDiruRady(RadaDokladu rada, long cislo = 0)
        {
            if (rada.NelosovatDiry) return null;
            var session = rada.Session;
            Exception retryException = null;
            // A requested number gets one attempt. A search for the lowest hole gets ten, and each
            // retry queries again after a failed save. A negative cislo also gets one attempt, but
            // searches for the lowest hole.
            for (int i = 0; i < (cislo != 0 ? 1 : 10); i++)
            {
                try
                {
                    BlokovaneCisloDokladu noveCislo = null;
                    if (cislo > 0)
                    {
                        noveCislo = session.Query<BlokovaneCisloDokladu>().FirstOrDefault(c =>
                            c.StavDokladuBlokace == BlokovaneCisloDokladu.StavBlokaceEnum.Dira &&
                            c.Rada.Oid == rada.Oid && c.Cislo == cislo);
                    }
                    else
                    {
                        noveCislo = session.Query<BlokovaneCisloDokladu>().OrderBy(x => x.Cislo).FirstOrDefault(c =>
                            c.StavDokladuBlokace == BlokovaneCisloDokladu.StavBlokaceEnum.Dira &&
                            c.Rada.Oid == rada.Oid);
                    }

                    if (noveCislo == null) return null;
                    // Optimistic locking lets the save fail if another session changed the same
                    // hole record first, which leads to the next attempt.
                    noveCislo.SavingStrategy = LockingOption.Optimistic;
                    noveCislo.NastavBlokaci(BlokovaneCisloDokladu.StavBlokaceEnum.Nove);
                    noveCislo.StrongSave();
                    CislovaniDokladuDiagnostika.Allocated(rada, noveCislo, "Hole");
                    return noveCislo;
                }
                catch (Exception ex)
                {
                    // Only the last exception is kept and shown after all attempts fail.
                    retryException = ex;
                }
            }

            if (retryException != null)
                SupervisorCore.ShowException(retryException, LogSeverityEnum.Critical);
            return null;
        }

        public bool OtestujCislo(long cislo)
        {
            return OtestujCislo(this, cislo);
        }

        public bool OtestujCisloVDirach(long cislo)
        {
            return OtestujCisloVDirach(this, cislo);
        }

        public bool OtestujCisloVRade(long cislo)
        {
            return OtestujCisloVRade(this, cislo);
        }

        /// <summary>
        /// True when no document in the series carries this number.
        /// </summary>
        public static bool OtestujCisloVRade(RadaDokladu rada, long cislo)
        {
            return rada.Session.FindObject<Doklad>(DejCriteriaCislaVRade(cislo, rada.Oid)) == null;
        }

        /// <summary>
        /// True when no reservation of any state, holes included, exists for this number in the
        /// series.
        /// </summary>
        public static bool OtestujCisloVDirach(RadaDokladu rada, long cislo)
        {
            return rada.Session.FindObject<BlokovaneCisloDokladu>(DejCriteriaCislaVRade(cislo, rada.Oid)) == null;
        }

        /// <summary>
        /// The property paths are plain strings, so renaming Cislo or Rada on the queried classes
        /// is not caught by the compiler.
        /// </summary>
        private static CriteriaOperator DejCriteriaCislaVRade(long cislo, int radaOid)
        {
            return new BinaryOperator("Cislo", cislo) & (new BinaryOperator("Rada.Oid", radaOid));
        }

        public void OdblokujCisloRady(long cislo, bool vymazat)
        {
            OdblokujCisloRady(this, cislo, vymazat);
        }

        /// <summary>
        /// Works in its own session and uses only rada.Oid; it affects whatever reservation exists
        /// for the number, in any state. A missing record is ignored.
        /// </summary>
        public static void OdblokujCisloRady(RadaDokladu rada, long cislo, bool vymazat)
        {
            using (var session = SupervisorCore.GetSession())
            {
                BlokovaneCisloDokladu bc = session.Query<BlokovaneCisloDokladu>()
                    .FirstOrDefault(c => c.Rada.Oid == rada.Oid && c.Cislo == cislo);
                if (bc != null)
                {
                    if (vymazat)
                    {
                        bc.Delete();
                    }
                    else
                    {
                        // Marking the record as Dira makes the number available again to
                        // DejDiruRady, unless the series has NelosovatDiry set.
                        bc.StavDokladuBlokace = BlokovaneCisloDokladu.StavBlokaceEnum.Dira;
                        bc.Save();
                    }
                }
            }
        }

        /// <summary>
        /// True only when the number is used neither by a document nor by any reservation.
        /// </summary>
        public static bool OtestujCislo(RadaDokladu rada, long cislo)
        {
            return OtestujCisloVRade(rada, cislo) && OtestujCisloVDirach(rada, cislo);
        }

        /// <summary>
        /// Formats as "Rada abbreviation-Rok"; e.g. Rada "FV", abbreviation "FAV" and Rok "2025"
        /// give "FV FAV-2025", and missing parts become empty text.
        /// </summary>
        public override string DejKratkyPopis()
        {
            return string.Format("{2} {0}-{1}", TypDokladu?.ObjectDataType?.DejZkratku(), UcetniRok?.Rok, Rada);
        }

        /// <summary>
        /// Requires UcetniRok to be set, since Rok is read without a null check.
        /// </summary>
        [NonPersistent]
        public string ProFormDialog => $"{UcetniRok.Rok}/{Rada} {Nazev}";

        /// <summary>
        /// Thrown by ZablokujCisloKOprave in place of a ConstraintException.
        /// </summary>
        public class ObjektBlokovanJinymUzivatelem : Exception
        {
            public ObjektBlokovanJinymUzivatelem()
            {
            }
        }

        /// <summary>
        /// Creates a reservation in state Existujici for the given number, saves it in a separate
        /// session and returns it loaded into rada's session.
        /// </summary>
        public static BlokovaneCisloDokladu ZablokujCisloKOprave(RadaDokladu rada, long cislo)
        {
            var sourceSession = rada.Session;
            try
            {
                using (var session = SupervisorCore.GetSession())
                {
                    var irada = session.GetObjectByKey<RadaDokladu>(rada.Oid);
                    BlokovaneCisloDokladu noveCislo = new BlokovaneCisloDokladu(session)
                    { Rada = irada, Cislo = cislo };
                    noveCislo.NastavBlokaci(BlokovaneCisloDokladu.StavBlokaceEnum.Existujici);
                    noveCislo.StrongSave();
                    return sourceSession.GetObjectByKey<BlokovaneCisloDokladu>(noveCislo.Oid);
                }
            }
            catch (Exception e)
            {
                // A ConstraintException from the save becomes ObjektBlokovanJinymUzivatelem. Any
                // other exception is rethrown with its original stack.
                if (e is ConstraintException) throw new ObjektBlokovanJinymUzivatelem();
                throw;

            }
        }


        public BlokovaneCisloDokladu ZablokujCisloKOprave(long cislo)
        {
            return ZablokujCisloKOprave(this, cislo);
        }

        /// <summary>
        /// Sort key for picking a default series; DejVychoziRadu returns the series with the lowest
        /// value.
        /// </summary>
        [AXBindable("Poradi")]
        public int Poradi
        {
            get { return GetMemberValue(nameof(Poradi), ref _Poradi); }
            set { SetMemberValue(nameof(Poradi), value, ref _Poradi); }
        }

        #region Výchozí řada

        /// <summary>
        /// Returns the visible series with the lowest Poradi for the type, year key and mode, or
        /// null when the session is null, the year is 0 or nothing matches.
        /// </summary>
        public static RadaDokladu DejVychoziRadu(Type proTypDokladu,int vRoce, TypPraceSDatyEnum veStavu, Session session)
        {
            if (session != null && vRoce != 0)
            {
                // In the "KASA" configuration, delivery notes take only series coded "KASA".
                // Unlike PocetRadDokladu, this does not fall back to other series when none
                // exists.
                if (proTypDokladu == typeof(DodaciList) && Sestaveni.PrihlaseneSestaveni.Nazev == "KASA")
                    return session.Query<RadaDokladu>().Where(JenRady(proTypDokladu, vRoce, veStavu)).OrderBy(x => x.Poradi).FirstOrDefault(r => r.Rada == "KASA");
                else return session.Query<RadaDokladu>().Where(JenRady(proTypDokladu, vRoce, veStavu)).OrderBy(x => x.Poradi).FirstOrDefault();
            }
            return null;
        }

        public static RadaDokladu DejVychoziRadu(Type proTypDokladu, UcetniRok vRoce, TypPraceSDatyEnum veStavu, Session session)
        {
            // A null year becomes key 0, which makes the overload above return null.
            return DejVychoziRadu(proTypDokladu,vRoce?.Oid??0 ,veStavu, session);
        }

        /// <summary>
        /// Picks the series whose range contains procislo. For example, 250017 matches
        /// 250001–259999, and the lowest Poradi wins when ranges overlap.
        /// </summary>
        public static RadaDokladu DejVychoziRadu(Type proTypDokladu, UcetniRok vRoce, TypPraceSDatyEnum veStavu, Session session, int procislo)
        {
            if (vRoce != null && session != null && procislo > 0)
            {
                return session.Query<RadaDokladu>().Where(JenRady(proTypDokladu, vRoce, veStavu)).Where(x => x.CisloOd <= procislo && x.CisloDo >= procislo).OrderBy(x => x.Poradi).FirstOrDefault();
            }
            return null;
        }

        /// <summary>
        /// Counts the visible series; returns 0 for a null year.
        /// </summary>
        public static int PocetRadDokladu(Type proTypDokladu, UcetniRok vRoce, TypPraceSDatyEnum veStavu, Session session)
        {
            int count = 0;

            if (vRoce != null)
            {
                if (proTypDokladu == typeof(DodaciList) && Sestaveni.PrihlaseneSestaveni.Nazev == "KASA")
                    count = session.Query<RadaDokladu>().Where(JenRady(proTypDokladu, vRoce, veStavu)).Count(r => r.Rada == "KASA");

                // In the "KASA" case, the count falls back to all visible series when no "KASA"
                // series exists.
                if (count == 0) count = session.Query<RadaDokladu>().Where(JenRady(proTypDokladu, vRoce, veStavu)).Count();
            }

            return count;
        }

        /// <summary>
        /// Uses JenRady without a mode, so display rights decide visibility.
        /// </summary>
        public static RadaDokladu DejRadu(Type proTypDokladu, UcetniRok vRoce, string kodRady, Session session)
        {
            if (session != null && vRoce != null)
            {
                return session.Query<RadaDokladu>().Where(JenRady(proTypDokladu, vRoce)).FirstOrDefault(r => r.Rada == kodRady);
            }
            return null;
        }

        /// <summary>
        /// Returns null rather than an empty list when the session or year is missing.
        /// </summary>
        public static async Task<IEnumerable<RadaDokladu>> DejRady(Type proTypDokladu, UcetniRok vRoce, Session session)
        {
            if (session != null && vRoce != null)
            {
                return await session.Query<RadaDokladu>().Where(JenRady(proTypDokladu, vRoce)).ToListAsync();
            }
            return null;
        }

        public static Expression<Func<RadaDokladu, bool>> JenRady(Type proTypDokladu, UcetniRok vRoce = null, TypPraceSDatyEnum? veStavu = null)
        {
            return JenRady(proTypDokladu, vRoce?.Oid ?? 0, veStavu);
        }

        /// <summary>
        /// Builds the predicate for series the logged-in role may use for this document type and
        /// year. The required right is Zalozit when creating, Opravit when editing and Zobrazit
        /// otherwise. Series the role lists explicitly are always allowed. Series without their own
        /// rights entry are allowed when the role's default right covers the required right.
        /// </summary>
        public static Expression<Func<RadaDokladu, bool>> JenRady(Type proTypDokladu, int vRoce, TypPraceSDatyEnum? veStavu = null)
        {
            try
            {
                int datainfo = SupervisorKlasikCore.DejKlicDataInfa(proTypDokladu);

                // The series explicitly assigned to the role for this type, year and mode; an
                // empty result leads to the second block below.
                IEnumerable<int> radyproroli = Role.RolePrihlasenehouzivatele.DejRadyProRoli(proTypDokladu, vRoce, veStavu);

                if (radyproroli.Any())
                {

                    RightEnum pravo = RightEnum.Zobrazit;
                    switch (veStavu ?? TypPraceSDatyEnum.Zobrazeni)
                    {
                        case TypPraceSDatyEnum.Zalozeni:
                            pravo = RightEnum.Zalozit;
                            break;
                        case TypPraceSDatyEnum.Oprava:
                            pravo = RightEnum.Opravit;
                            break;
                    }

                    // The rights are combined bitwise, so the default right must contain every bit
                    // of the required one; e.g. Opravit passes only if VychoziPravoKRadam includes
                    // Opravit.
                    if ((pravo & Role.RolePrihlasenehouzivatele.VychoziPravoKRadam) == pravo)
                    {
                        // The series of this type that have their own entry in the role's rights;
                        // these are governed by that entry rather than by the default right.
                        IEnumerable<int> kliceradprav = Role.RolePrihlasenehouzivatele.PravaKDatum
                        .Where(x => x.Rada?.TypDokladu.Oid == datainfo).Select(x => x.Rada.Oid);

                        if (rady == null)
                        {
                            using (var session = SupervisorCore.GetSession())
                            {
                                rady = new List<RadaVRoceStruct>();
                                rady.AddRange(session.Query<RadaDokladu>().Select(x => new { oid = x.Oid, rok = x.UcetniRok.Oid, datainfo = x.TypDokladu.Oid }).ToList()
                                    .Select(x => new RadaVRoceStruct() { datainfo = x.datainfo, oid = x.oid, rok = x.rok }).ToArray());
                            }
                        }
                        // Series of the type in the requested year, with cached year key 0 also
                        // accepted, that have no rights entry and so fall under the default right.
                        var kliceradBEZprav = rady.Where(x => (x.rok == vRoce || x.rok == 0) && (x.datainfo == datainfo) && (!kliceradprav.Contains(x.oid))).Select(x => x.oid).ToList();

                        if (kliceradBEZprav.Any())
                            return x => x.TypDokladu.Oid == datainfo && (x.UcetniRok.Oid == vRoce || x.UcetniRok == null) 
                            && (radyproroli.Contains(x.Oid) || kliceradBEZprav.Contains(x.Oid));
                        return x => x.TypDokladu.Oid == datainfo && (x.UcetniRok.Oid == vRoce || x.UcetniRok == null)
                        && radyproroli.Contains(x.Oid);
                    }

                    // Without a sufficient default right, only the explicitly listed series
                    // remain.
                    return x => x.TypDokladu.Oid == datainfo && (x.UcetniRok.Oid == vRoce || x.UcetniRok == null)
                        && radyproroli.Contains(x.Oid);

                }

                {
                    // The role lists no series: the default right alone decides, and series with
                    // their own rights entry are excluded.
                    RightEnum pravo = RightEnum.Zobrazit;
                    switch (veStavu ?? TypPraceSDatyEnum.Zobrazeni)
                    {
                        case TypPraceSDatyEnum.Zalozeni:
                            pravo = RightEnum.Zalozit;
                            break;
                        case TypPraceSDatyEnum.Oprava:
                            pravo = RightEnum.Opravit;
                            break;
                    }
                    if ((pravo & Role.RolePrihlasenehouzivatele.VychoziPravoKRadam) == pravo)
                    {
                        IEnumerable<int> kliceradprav = Role.RolePrihlasenehouzivatele.PravaKDatum
                            .Where(x => x.Rada?.TypDokladu.Oid == datainfo).Select(x => x.Rada.Oid).ToList();

                        if (kliceradprav.Any())
                            return x => x.TypDokladu.Oid == datainfo && (x.UcetniRok.Oid == vRoce || x.UcetniRok == null) && (!kliceradprav.Contains(x.Oid));

                        return x => x.TypDokladu.Oid == datainfo && (x.UcetniRok.Oid == vRoce || x.UcetniRok == null);
                    }
                    // Neither a list nor a sufficient default right leaves every series hidden.
                    return x => false;
                }
            }
            catch (Exception e)
            {
                // Any failure while reading roles or the cache is logged and yields a predicate
                // that matches nothing.
                SupervisorCore.LogException(e, LogSeverityEnum.Error);
            }
            return x => false;
        }


        /// <summary>
        /// A null sequence throws ArgumentNullException, and an empty one yields a predicate that
        /// accepts every element.
        /// </summary>
        private static Expression<Func<T, bool>> AndAll<T>(IEnumerable<Expression<Func<T, bool>>> expressions)
        {
            if (expressions == null)
            {
                throw new ArgumentNullException("expressions");
            }

            if (expressions.Count() == 0)
            {
                return t => true;
            }

            var orType = typeof(Func<T, bool>).GetGenericTypeDefinition().MakeGenericType(new[] {
        typeof(T),
        typeof(bool)
    });

            Expression body = expressions.Cast<Expression>()
            .Aggregate((e1, e2) => Expression.AndAlso(e1, e2));
                        
            return (Expression<Func<T, bool>>)Expression.Lambda(orType, body);
        }

        #endregion
    }
}
