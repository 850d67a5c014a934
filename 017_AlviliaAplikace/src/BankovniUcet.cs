/*
 * Defines three persisted business objects: a personal-data processing purpose for a Subjekt, a
 * bank register entry and a bank account, plus the account's metadata proxy and change rule. The
 * account stores its number and bank code separately, while CisloBUKomplet joins them as
 * "number/code" and splits them back through rozdelUcet. Bank and bank code are kept in step from
 * both sides: the rule copies the code and BIC when Banka changes and looks the bank up again when
 * KodBanky changes, and AktualizujBankou does a trimmed lookup on demand. PorovnejSUctem matches
 * an incoming prefix, number and code against the stored fields, and CalculateIBAN builds an IBAN
 * with mod-97 check digits from the same parts.
 */
using DevExpress.Xpo;
using Torravio.Framework;
using System;
using Torravio.Model;
using System.Linq;
using System.Collections.ObjectModel;
using System.Text;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Zpracování osobních údajů
    /// </summary>
    [DataInfo("Zpracování osobních údajů")]
    public class ZpracovaniOsobnichUdaju : DatovyObjekt
    {
        public ZpracovaniOsobnichUdaju(Session session) : base(session) { }

        Subjekt? _Subjekt;
        /// <summary>
        /// The association name pairs this reference with the matching collection on Subjekt, so
        /// both ends must use the same name string.
        /// </summary>
        [AXBindable("Subjekt"), Association("Subjekt-UcelZpracovani")]
        public Subjekt? Subjekt
        {
            get { return GetMemberValue(ref _Subjekt); }
            set { SetMemberValue(value, ref _Subjekt); }
        }

        UcelZpracovaniUdaju? _Ucel;
        [AXBindable("Účel")]
        public UcelZpracovaniUdaju? Ucel
        {
            get { return GetMemberValue(ref _Ucel); }
            set { SetMemberValue(value, ref _Ucel); }
        }

        DateTime? _PlatnyOd;
        [AXBindable("Platný od")]
        public DateTime? PlatnyOd
        {
            get { return GetMemberValue(ref _PlatnyOd); }
            set { SetMemberValue(value, ref _PlatnyOd); }
        }

        DateTime? _PlatnyDo;
        [AXBindable("Platný do")]
        public DateTime? PlatnyDo
        {
            get { return GetMemberValue(ref _PlatnyDo); }
            set { SetMemberValue(value, ref _PlatnyDo); }
        }

        string? _Popis;
        [AXBindable("Poznámka"), Size(SizeAttribute.Unlimited)]
        public string? Popis
        {
            get { return GetMemberValue(ref _Popis); }
            set { SetMemberValue(value, ref _Popis); }
        }

        /// <summary>
        /// The short description is the purpose's text, or null when no purpose is set.
        /// </summary>
        public override string? DejKratkyPopis() => Ucel?.ToString();
    }

    /// <summary>
    /// Banka
    /// </summary>
    [DataInfo("Banka")]
    public class Banka : DatovyObjekt
    {
        public Banka(Session session) : base(session) { }

        /// <summary>
        /// Size(4) limits the stored code to four characters, which matches the four-digit bank
        /// code that CalculateIBAN requires and the code lookups done from BankovniUcet.
        /// </summary>
        string? _Kod;
        /// <summary>
        /// Kód banky
        /// </summary>
        [AXBindable("Kód"), Size(4)]
        public string? Kod
        {
            get { return GetMemberValue(ref _Kod); }
            set { SetMemberValue(value, ref _Kod); }
        }

        string? _Nazev;
        /// <summary>
        /// Název banky
        /// </summary>
        [AXBindable("Název")]
        public string? Nazev
        {
            get { return GetMemberValue(ref _Nazev); }
            set { SetMemberValue(value, ref _Nazev); }
        }

        string? _BIC;
        /// <summary>
        /// BIC (SWIFT)
        /// </summary>
        [AXBindable("BIC (SWIFT)")]
        public string? BIC // SWIFT
        {
            get { return GetMemberValue(ref _BIC); }
            set { SetMemberValue(value, ref _BIC); }
        }

        /// <summary>
        /// The long description puts the code before the name when a code is present, so Kod "1234"
        /// and Nazev "Example" give "1234 Example". A blank code returns Nazev alone, which may be
        /// null.
        /// </summary>
        public override string DejDlouhyPopis()
        {
            if (!string.IsNullOrWhiteSpace(Kod))
                return $"{Kod} {Nazev}";
            else
                return Nazev;
        }

        public override string DejKratkyPopis()
        {
            return Nazev;
        }
    }

    /// <summary>
    /// Bankovní účet
    /// </summary>
    [DataInfo("Bankovní účet")]
    public class BankovniUcet : DatovyObjekt
    {
        #region Integration connection properties

        /// <summary>
        /// The integration properties have no backing field and store their values by member name
        /// through GetMemberValue and SetMemberValue.
        /// </summary>
        [AXBindable("Propojení GUID")]
        public Guid? IntegrationConnectionGuid
        {
            get { return GetMemberValue<Guid?>(nameof(IntegrationConnectionGuid)); }
            set { SetMemberValue(value, nameof(IntegrationConnectionGuid)); }
        }

        [AXBindable("Aktivní synchronizace")]
        public bool IsIntegrationSyncActive
        {
            get { return GetMemberValue<bool>(nameof(IsIntegrationSyncActive)); }
            set { SetMemberValue(value, nameof(IsIntegrationSyncActive)); }
        }


        #endregion

        public BankovniUcet(Session session) : base(session) { }

        Subjekt _Subjekt;
        /// <summary>
        /// Vlastník
        /// </summary>
        [AXBindable("Subjekt"), Association("Subjekt-BankovniUcty")]
        public Subjekt Subjekt
        {
            get { return GetMemberValue(ref _Subjekt); }
            set { SetMemberValue(value, ref _Subjekt); }
        }

        Banka _Banka;
        /// <summary>
        /// Banka
        /// </summary>
        [AXBindable("Banka")]
        public Banka Banka
        {
            get { return GetMemberValue(ref _Banka); }
            set { SetMemberValue(value, ref _Banka); }
        }

        string _Cislo;
        /// <summary>
        /// Číslo
        /// </summary>
        [AXBindable("Číslo")]
        public string Cislo
        {
            get { return GetMemberValue(ref _Cislo); }
            set { SetMemberValue(value, ref _Cislo); }
        }

        string _KodBanky;
        /// <summary>
        /// Kód banky
        /// </summary>
        [AXBindable("Kód banky")]
        public string KodBanky
        {
            get { return GetMemberValue(ref _KodBanky); }
            set { SetMemberValue(value, ref _KodBanky); }
        }

        /// <summary>
        /// Číslo účtu spolu s kódem banky (deprecated - bude nahrazeno vlastnosti Cislo a KodBanky)
        /// </summary>
        [AXBindable("Číslo s kódem"), PersistentAlias("Cislo+Iif(IsNull(KodBanky),'','/'+KodBanky)")]
        public string CisloBUKomplet
        {
            // The getter evaluates the persistent alias. Cislo "123-4567" with KodBanky "1234"
            // reads "123-4567/1234", and a null KodBanky leaves only the number.
            get { return AXEvaluateAlias<string>(); }
            set
            {
                // Null or blank input changes nothing. Any other value overwrites both fields, so
                // "4567" without a slash sets KodBanky to an empty string.
                if (!string.IsNullOrWhiteSpace(value))
                {
                    string cislo = "";
                    string kod = "";
                    rozdelUcet(value, ref cislo, ref kod);
                    Cislo = cislo;
                    KodBanky = kod;
                }
            }
        }

        /// <summary>
        /// Sets the bank by the account's bank code, and takes the bank's BIC when the account has none.
        /// </summary>
        public void AktualizujBankou()
        {
            // The lookup uses the trimmed code. When no bank has that code, the current Banka and
            // BIC stay unchanged, unlike the change rule, which assigns the lookup result even
            // when it is null.
            if (string.IsNullOrWhiteSpace(KodBanky)) return;
            var kod = KodBanky.Trim();
            var banka = Session.Query<Banka>().FirstOrDefault(x => x.Kod == kod);
            if (banka == null) return;
            Banka = banka;
            // An existing BIC is kept, and the bank's BIC only fills an empty one.
            if (string.IsNullOrWhiteSpace(BIC)) BIC = banka.BIC;
        }

        string _IBAN;
        /// <summary>
        /// IBAN
        /// </summary>
        [AXBindable("IBAN")]
        public string IBAN
        {
            get { return GetMemberValue(ref _IBAN); }
            set { SetMemberValue(value, ref _IBAN); }
        }

        string _BIC;
        /// <summary>
        /// BIC (SWIFT)
        /// </summary>
        [AXBindable("BIC (SWIFT)")]
        public string BIC // SWIFT
        {
            get { return GetMemberValue(ref _BIC); }
            set { SetMemberValue(value, ref _BIC); }
        }

        string _KodWinklasik;
        [AXBindable("KodWinklasik")]
        public string KodWinklasik
        {
            get { return GetMemberValue(ref _KodWinklasik); }
            set { SetMemberValue(value, ref _KodWinklasik); }
        }

        int _Posun;
        [AXBindable("Posun")]
        public int Posun
        {
            get { return GetMemberValue(ref _Posun); }
            set { SetMemberValue(value, ref _Posun); }
        }

        Mena _Mena;
        [AXBindable("Měna")]
        public Mena Mena
        {
            get { return GetMemberValue(ref _Mena); }
            set { SetMemberValue(value, ref _Mena); }
        }

        bool _ZverejnenVRegistruPlatcuDPH;
        [AXBindable("ZverejnenVRegistruPlatcuDPH")]
        public bool ZverejnenVRegistruPlatcuDPH
        {
            get { return GetMemberValue(ref _ZverejnenVRegistruPlatcuDPH); }
            set { SetMemberValue(value, ref _ZverejnenVRegistruPlatcuDPH); }
        }

        [PersistentAlias("Subjekt.Firma.PoslKontrolaDPH"), AXBindable("Datum posl. kontroly")]
        public DateTime Datum
        {
            // This value is read-only: the date comes from the owner's Firma through the alias and
            // has no setter.
            get { return AXEvaluateAlias<DateTime>(); }
        }

        /// <summary>
        /// Typ ABO souboru
        /// </summary>
        [AXBindable("Typ ABO")]
        public TypABOEnum TypABO
        {
            get { return GetMemberValue(ref _TypABO); }
            set { SetMemberValue(value, ref _TypABO); }
        }
        TypABOEnum _TypABO;

        /// <summary>
        /// Token
        /// </summary>
        [AXBindable("Token")]
        public string Token
        {
            get { return GetMemberValue(ref _Token); }
            set { SetMemberValue(value, ref _Token); }
        }
        string _Token;

        string _KodRadyBankovnichDokladu;
        /// <summary>
        /// Kód řady bankovních dokladů
        /// </summary>
        [AXBindable("Kód řady BV")]
        public string KodRadyBankovnichDokladu
        {
            get { return GetMemberValue(ref _KodRadyBankovnichDokladu); }
            set { SetMemberValue(value, ref _KodRadyBankovnichDokladu); }
        }

        bool _Nenabizet = false;
        /// <summary>
        /// Příznak toho, zda bankovní účet nemá být nabízen při tvorbě dokumentů, nebo v přehledech
        /// </summary>
        [AXBindable("Nenabízet?")]
        public bool Nenabizet
        {
            get { return GetMemberValue(ref _Nenabizet); }
            set { SetMemberValue(value, ref _Nenabizet); }
        }

        int _Poradi;
        /// <summary>
        /// Pořadí
        /// </summary>
        [AXBindable("Pořadí")]
        public int Poradi
        {
            get { return GetMemberValue(ref _Poradi); }
            set { SetMemberValue(value, ref _Poradi); }
        }

        /// <summary>
        /// Returns true only when the trimmed bank codes are equal and the stored Cislo fits the
        /// given prefix and number in one of three layouts. Null and empty codes count as
        /// different, because the trimmed values are compared as strings.
        /// </summary>
        public bool PorovnejSUctem(string predcisli, string cislo, string kod)
        {
            // Různá kódu banky není OK                
            if (KodBanky?.Trim() != kod?.Trim())
                return false;

            predcisli = predcisli?.Trim();
            cislo = cislo?.Trim();
            string tcislo = Cislo?.Trim();

            // When any part is null, a non-null prefix fails, and otherwise the trimmed stored
            // number must equal the given number exactly.
            if (predcisli == null || cislo == null || tcislo == null)
            {
                if (predcisli != null)
                    return false;

                return tcislo == cislo;
            }

            // Účet je v požadovaném tvaru
            if (tcislo.Contains("-"))
            {
                // In the dashed form, "19-123" matches prefix "19" and number "123". Any other
                // dashed value skips the remaining branches and ends in false.
                if (predcisli + "-" + cislo == tcislo)
                    return true;
            }
            else if (tcislo.Length > 10 && cislo.Length <= 10)
            {
                // In the unbroken form longer than ten characters, the last ten are the number and
                // the rest is the prefix. Stored "190000012345" with prefix "19" and number
                // "12345" pads the number to "0000012345" and matches.
                while (cislo.Length < 10)
                    cislo = "0" + cislo;

                return tcislo.Substring(0, tcislo.Length - 10) == predcisli && tcislo.Substring(tcislo.Length - 10) == cislo;
            }
            else if (tcislo.Length <= 10 && predcisli.Length == 0)
            {
                // In the short form without a prefix, both sides are zero-padded to ten
                // characters, so "12345" equals "0000012345".
                return tcislo.PadLeft(10, '0') == cislo.PadLeft(10, '0');
            }
            return false;
        }

        /// <summary>
        /// Splits "number/code" at slashes, so "123-4567/1234" gives "123-4567" and "1234". Without
        /// a slash kodBanky becomes empty, and blank input leaves both ref arguments untouched.
        /// Empty entries are dropped, so "/1234" puts "1234" into cislo, and parts after the second
        /// are ignored.
        /// </summary>
        public static void rozdelUcet(string buKomplet, ref string cislo, ref string kodBanky)
        {
            if (!string.IsNullOrWhiteSpace(buKomplet))
            {
                kodBanky = "";
                var rozdelene = buKomplet.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                if (rozdelene.Length > 0)
                    cislo = rozdelene[0].Trim();
                if (rozdelene.Length > 1)
                    kodBanky = rozdelene[1].Trim();
            }
        }

        /// <summary>
        /// Splits "prefix-number" at dashes, so "19-123" gives predcisli "19" and cislo "123". A
        /// value without a dash leaves predcisli empty, blank input leaves both untouched, and only
        /// the first two parts are read.
        /// </summary>
        public static void vratBUaPredcisli(string buKomplet, ref string cislo, ref string predcisli)
        {
            if (!string.IsNullOrWhiteSpace(buKomplet))
            {
                predcisli = "";
                var rozdelene = buKomplet.Split(new[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                if (rozdelene.Length == 1)
                    cislo = rozdelene[0].Trim();
                if (rozdelene.Length > 1)
                {
                    cislo = rozdelene[1].Trim();
                    predcisli = rozdelene[0].Trim();
                }
            }
        }

        /// <summary>
        /// Uses "number/code" when a number exists, otherwise IBAN and BIC joined by a space, then
        /// appends the currency code, e.g. "4567/1234 CZK".
        /// </summary>
        public override string DejKratkyPopis()
        {
            var popis = Cislo?.Trim();
            if (!string.IsNullOrWhiteSpace(popis))
            {
                if (!string.IsNullOrWhiteSpace(KodBanky))
                    popis = popis + "/" + KodBanky.Trim();
            }
            else
                popis = IBAN + " " + BIC;

            if (Mena?.Kod != null)
                popis = popis + " " + Mena.Kod;

            return popis;
        }

        /// <summary>
        /// Adds the bank name after a space, so with no bank the result ends in a trailing space.
        /// </summary>
        public override string DejDlouhyPopis()
        {
            return DejKratkyPopis() + " " + Banka?.Nazev;
        }

        /// <summary>
        /// Calculates the IBAN from account number, bank code, country and prefix
        /// </summary>
        public string CalculateIBAN(string accountNumber, string bankCode, string country, string prefix)
        {
            // Blank input gives null, and every later failed check also returns null rather than
            // throwing.
            if (string.IsNullOrWhiteSpace(accountNumber))
                return null;

            string account = accountNumber.Replace(" ", string.Empty).Trim();
            string bank = bankCode?.Replace(" ", string.Empty).Trim() ?? string.Empty;
            string bankCodeOnly = prefix?.Replace(" ", string.Empty).Trim() ?? string.Empty;
            string normalizedCountry = country?.Replace(" ", string.Empty).Trim().ToUpperInvariant() ?? string.Empty;

            // A "/code" suffix must appear exactly once and not at either end. Its code must equal
            // the bankCode argument when one is given, and it then replaces that argument.
            int slashIndex = account.LastIndexOf('/');
            if (slashIndex >= 0)
            {
                if (slashIndex == 0 || slashIndex == account.Length - 1 || account.IndexOf('/') != slashIndex)
                    return null;

                string sourceBank = account.Substring(slashIndex + 1);
                if (!string.IsNullOrEmpty(bank) && !string.Equals(bank, sourceBank, StringComparison.Ordinal))
                    return null;

                bank = sourceBank;
                account = account.Substring(0, slashIndex);
            }

            // In the same way, a single inner dash splits off the prefix, which must agree with
            // the prefix argument when both are given.
            int dashIndex = account.IndexOf('-');
            if (dashIndex >= 0)
            {
                if (dashIndex == 0 || dashIndex == account.Length - 1 || account.LastIndexOf('-') != dashIndex)
                    return null;

                string sourcePrefix = account.Substring(0, dashIndex);
                if (!string.IsNullOrEmpty(bankCodeOnly) && !string.Equals(bankCodeOnly, sourcePrefix, StringComparison.Ordinal))
                    return null;

                bankCodeOnly = sourcePrefix;
                account = account.Substring(dashIndex + 1);
            }

            // When neither source supplies a prefix, it becomes six zeros.
            if (string.IsNullOrEmpty(bankCodeOnly))
                bankCodeOnly = "000000";

            // The country must be two letters, the bank code exactly four digits, the prefix at
            // most six digits and the number at most ten digits. A blank bank code fails the digit
            // test.
            if (normalizedCountry.Length != 2 ||
                !char.IsLetter(normalizedCountry[0]) ||
                !char.IsLetter(normalizedCountry[1]) ||
                bank.Length != 4 ||
                bankCodeOnly.Length > 6 ||
                account.Length > 10 ||
                !JeCiselnaHodnota(bank) ||
                !JeCiselnaHodnota(bankCodeOnly) ||
                !JeCiselnaHodnota(account))
                return null;

            account = account.PadLeft(10, '0');
            bankCodeOnly = bankCodeOnly.PadLeft(6, '0');

            // The check input is the bank code, prefix and number, followed by the country and
            // "00". This is the IBAN with its first four characters moved to the end and
            // placeholder check digits.
            string ibanFields = bank + bankCodeOnly + account + normalizedCountry + "00";

            StringBuilder ibanNumericSb = new StringBuilder();
            foreach (char idf in ibanFields)
            {
                if (char.IsLetter(idf))
                {
                    // Letters become two-digit numbers starting at A=10, so country "CZ" turns
                    // into "1235".
                    int iAlpha = (char.ToUpper(idf) - 'A') + 10;
                    ibanNumericSb.Append(iAlpha);
                }
                else
                {
                    ibanNumericSb.Append(idf);
                }
            }

            // The remainder is built one digit at a time, so it stays below 97 and the long digit
            // string never has to fit into an integer type.
            int mod97 = 0;
            foreach (char idf in ibanNumericSb.ToString())
            {
                if (!char.IsDigit(idf))
                    return null;

                mod97 = ((mod97 * 10) + (idf - '0')) % 97;
            }

            // The check digits are 98 minus the remainder, which ranges from 1 to 98, formatted as
            // two digits so 5 becomes "05". For example, "123-4567/1234" with country "cz" returns
            // "CZ", two check digits and "12340001230000004567".
            int checksum = 98 - mod97;
            return normalizedCountry + checksum.ToString("00") + bank + bankCodeOnly + account;
        }

        /// <summary>
        /// Requires a non-empty string of digits only; char.IsDigit also accepts Unicode decimal
        /// digits.
        /// </summary>
        private static bool JeCiselnaHodnota(string value)
        {
            if (string.IsNullOrEmpty(value))
                return false;

            foreach (char ch in value)
            {
                if (!char.IsDigit(ch))
                    return false;
            }

            return true;
        }
    }

    [AXProxy(typeof(BankovniUcet))]
    public class BankovniUcetMetadata : Metadata<BankovniUcet>
    {
        public BankovniUcetMetadata()
        {
        }
    }

    [AXProxy(typeof(BankovniUcet))]
    public class BankovniUcetValidace : AXDataRule<BankovniUcet>
    {
        public BankovniUcetValidace(AXSpace dataSpace) : base(dataSpace) {
        }

        public override void OnChanged(BankovniUcet data, IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);

            if ((e.Reason == IAXObjectChangedReasonEnum.PropertyChanged) && (!data.IsDeleted))
                if (e.PropertyName == "Banka" && data.Banka != null)
                {
                    // Choosing a bank overwrites KodBanky and BIC, even a BIC that was already
                    // entered, with validations suspended around the two assignments.
                    e.SuspendValidations();
                    data.KodBanky = data.Banka.Kod;
                    data.BIC = data.Banka.BIC;
                    e.ResumeValidations();
                }
            
            // This branch is not limited by the reason or IsDeleted check above. Any KodBanky
            // change looks the bank up by the untrimmed code, and Banka becomes null when no bank
            // has that code.
            if (e.IsPropertyChanged("KodBanky"))
            {
                data.Banka = data.Session.Query<Banka>().FirstOrDefault(x => x.Kod == data.KodBanky);
            }
        }

        /// <summary>
        /// Each read returns a new collection naming Banka and KodBanky.
        /// </summary>
        public override Collection<string> PropertiesToValidate
        {
            get { return new Collection<string>() { nameof(BankovniUcet.Banka),
                                                    nameof(BankovniUcet.KodBanky) }; } 
        }
    }
}
