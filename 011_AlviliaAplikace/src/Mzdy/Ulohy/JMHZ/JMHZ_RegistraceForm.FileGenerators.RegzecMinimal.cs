/*
 * Builds the per-employee XML pieces of a minimal ReGZeC registration: the client element for
 * actions 1 through 8, the comp employer element, and the job element for actions 1, 2, 3/4, 5, 6
 * and 7, all in namespace Ns. Actions 1 and 3/4 carry personal data, addresses, tax residence and
 * employment details. Actions 2, 5, 6, 7 and 8 reduce the client element to the ikmpsv identifier,
 * and the job element to oid plus a few attributes. Missing mandatory data throws
 * InvalidOperationException, and the message names the employee by surname and first name.
 * Children appear in the order of the Add calls, so reordering those calls changes the document
 * layout.
 */
using System;
using System.Xml.Linq;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    // Doplněk k JMHZ_RegistraceForm: generátor minimal ReGZeC.
    public partial class JMHZ_RegistraceForm
    {
        public static partial class RegzecMinimalGenerator
        {
            /// <summary>
            /// Builds the full client element for action 1. Identifiers become attributes, with bno
            /// set before ikmpsv. Child elements follow in a fixed order: name, birth, stat, adr,
            /// fdr, cdr, rdr, taxidrezid and proof. Unlike actions 2 to 8, a blank OIC does not
            /// throw here; the ikmpsv attribute is simply left off.
            /// </summary>
            private static XElement CreateClientForAction1(MujZamestnanec z, RegzecMinimalOptions o)
            {
                var xClient = new XElement(Ns + "client");

                // The birth number goes through DigitsOnly, and bno is written only when that
                // result is not null or whitespace.
                var rodneCislo = DigitsOnly(z.RodneCislo);
                if (!string.IsNullOrWhiteSpace(rodneCislo))
                    xClient.SetAttributeValue("bno", rodneCislo);

                var oic = DigitsOnly(z.OIC);
                if (!string.IsNullOrWhiteSpace(oic))
                    xClient.SetAttributeValue("ikmpsv", oic);

                // The name element is attached only if at least one attribute ended up on it, so
                // an employee without name data adds no empty name element.
                var xName = new XElement(Ns + "name");
                SetIfHasValue(xName, "sur", z.Prijmeni);
                SetIfHasValue(xName, "fir", z.Jmeno);
                SetIfHasValue(xName, "tit", z.Titul);
                SetIfHasValue(xName, "ona", z.PredchoziPrijmeni);
                if (xName.HasAttributes) xClient.Add(xName);

                var xBirth = new XElement(Ns + "birth");
                // The nullable birth date is formatted with FormatDate only when it has a value,
                // so a missing date never reaches FormatDate.
                if (z.DatumNarozeni.HasValue) xBirth.SetAttributeValue("dat", FormatDate(z.DatumNarozeni.Value));
                SetIfHasValue(xBirth, "nam", z.RodnePrijmeni);
                SetIfHasValue(xBirth, "cit", z.MistoNarozeni);
                SetIfHasValue(xBirth, "stat", z.StatNarozeni);
                if (xBirth.HasAttributes) xClient.Add(xBirth);

                var xStat = new XElement(Ns + "stat");
                SetIfHasValue(xStat, "mal", MapPohlavi(z.Pohlavi));
                SetIfHasValue(xStat, "cnt", z.StatniObcanstvi);
                if (xStat.HasAttributes) xClient.Add(xStat);

                // The house number comes from FirstNotEmpty, with the popisné number passed first.
                // The adr block is written only when number, PSČ, obec and země are all non-blank;
                // street and orientation number are optional. Example: with a blank PSČ the whole
                // adr element is dropped, even if street and city are filled.
                var cisloTrvaly = FirstNotEmpty(z.CisloPopisneTrvaly, z.CisloDomuTrvaly);
                if (!string.IsNullOrWhiteSpace(cisloTrvaly) &&
                    !string.IsNullOrWhiteSpace(z.PSCTrvaly) &&
                    !string.IsNullOrWhiteSpace(z.ObecTrvaly) &&
                    !string.IsNullOrWhiteSpace(z.ZemeTrvaly))
                {
                    var xAdrP = new XElement(Ns + "adr");
                    SetIfHasValue(xAdrP, "str", z.UliceTrvaly);
                    SetIfHasValue(xAdrP, "num", cisloTrvaly);
                    SetIfHasValue(xAdrP, "onum", z.CisloOrientacniTrvaly);
                    // The postal code is passed through DigitsOnly before it is written as pnu.
                    SetIfHasValue(xAdrP, "pnu", DigitsOnly(z.PSCTrvaly));
                    SetIfHasValue(xAdrP, "cit", z.ObecTrvaly);
                    SetIfHasValue(xAdrP, "cnt", z.ZemeTrvaly);
                    xClient.Add(xAdrP);
                }

                // A null result from CreateFdrIfAllowed means no fdr element, and it sits between
                // adr and cdr when present.
                var xFdr = CreateFdrIfAllowed(z);
                if (xFdr != null)
                    xClient.Add(xFdr);

                // The contact address follows the same four-field rule as the permanent address
                // and is written as cdr.
                var cisloKontakt = FirstNotEmpty(z.CisloPopisneKontaktni, z.CisloDomuKontaktni);
                if (!string.IsNullOrWhiteSpace(cisloKontakt) &&
                    !string.IsNullOrWhiteSpace(z.PSCKontaktni) &&
                    !string.IsNullOrWhiteSpace(z.ObecKontaktni) &&
                    !string.IsNullOrWhiteSpace(z.ZemeKontaktni))
                {
                    var xAdrD = new XElement(Ns + "cdr");
                    SetIfHasValue(xAdrD, "str", z.UliceKontaktni);
                    SetIfHasValue(xAdrD, "num", cisloKontakt);
                    SetIfHasValue(xAdrD, "onum", z.CisloOrientacniKontaktni);
                    SetIfHasValue(xAdrD, "pnu", DigitsOnly(z.PSCKontaktni));
                    SetIfHasValue(xAdrD, "cit", z.ObecKontaktni);
                    SetIfHasValue(xAdrD, "cnt", z.ZemeKontaktni);
                    xClient.Add(xAdrD);
                }

                // The foreign residence address requires HasForeignResidence plus a popisné
                // number, PSČ and obec. There is no fallback to a house number here. The country
                // is set directly from the trimmed StatRezidentstvi rather than through
                // SetIfHasValue.
                if (HasForeignResidence(z) &&
                    !string.IsNullOrWhiteSpace(z.CisloPopisneRezidentsvi) &&
                    !string.IsNullOrWhiteSpace(z.PSCRezidentstvi) &&
                    !string.IsNullOrWhiteSpace(z.ObecRezidentstvi))
                {
                    var xAdrZ = new XElement(Ns + "rdr");
                    SetIfHasValue(xAdrZ, "str", z.UliceRezidentstvi);
                    SetIfHasValue(xAdrZ, "num", z.CisloPopisneRezidentsvi);
                    SetIfHasValue(xAdrZ, "onum", z.CisloOrientacniRezidentstvi);
                    SetIfHasValue(xAdrZ, "cit", z.ObecRezidentstvi);
                    SetIfHasValue(xAdrZ, "pnu", DigitsOnly(z.PSCRezidentstvi));
                    xAdrZ.SetAttributeValue("cnt", z.StatRezidentstvi.Trim());
                    xClient.Add(xAdrZ);
                }

                if (ShouldGenerateTaxResidenceForAction1(z))
                {
                    // A blank residence state defaults to CZ. Example: " SK " becomes SK and
                    // allows the type, num and statchang attributes, while an empty value gives CZ
                    // with only the stat attribute.
                    var statDanove = string.IsNullOrWhiteSpace(z.StatRezidentstvi) ? "CZ" : z.StatRezidentstvi.Trim();

                    var xTaxResid = new XElement(Ns + "taxidrezid");
                    xTaxResid.SetAttributeValue("stat", statDanove);

                    // The comparison ignores case, so "cz" is also treated as the domestic state
                    // and skips the foreign-only attributes.
                    if (!statDanove.Equals("CZ", StringComparison.OrdinalIgnoreCase))
                    {
                        // The type attribute is skipped while the enum still holds its default
                        // value.
                        if (z.TypDanoveRezidence != default(TypDanoveRezidenceEnum))
                            SetIfHasValue(xTaxResid, "type", MapTypDanoveRezidence(z.TypDanoveRezidence));

                        if (!string.IsNullOrWhiteSpace(z.DanovyIdentifikatorVeStateRezidentstvi))
                            xTaxResid.SetAttributeValue("num", z.DanovyIdentifikatorVeStateRezidentstvi);

                        if (z.PlatnostZmenyStatuRezidentstviOd.HasValue)
                            xTaxResid.SetAttributeValue("statchang", FormatDate(z.PlatnostZmenyStatuRezidentstviOd.Value));
                    }

                    xClient.Add(xTaxResid);
                }


                // The proof element is always the last child of the client element.
                var xProofId = CreateProofId(z);
                if (xProofId != null)
                    xClient.Add(xProofId);

                return xClient;
            }

            /// <summary>
            /// Action 2 needs only the identifier. A blank digit-cleaned OIC throws, and the
            /// message names the action number.
            /// </summary>
            private static XElement CreateClientForAction2(MujZamestnanec z)
            {
                var oic = DigitsOnly(z.OIC);
                if (string.IsNullOrWhiteSpace(oic))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí OIČ pro akci 2.");

                var xClient = new XElement(Ns + "client");
                xClient.SetAttributeValue("ikmpsv", oic);
                return xClient;
            }

            /// <summary>
            /// Client element for actions 3 and 4. OIC is mandatory here, and the error message
            /// takes the action number from GetXmlAct. ikmpsv is set before bno, the reverse of
            /// action 1. There is no birth element, and the residence blocks depend on the options.
            /// </summary>
            private static XElement CreateClientForAction3And4(
                MujZamestnanec z,
                RegzecMinimalOptions o)
            {
                var xClient = new XElement(Ns + "client");

                var oic = DigitsOnly(z.OIC);
                if (string.IsNullOrWhiteSpace(oic))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí OIČ pro akci {GetXmlAct(o)}.");

                xClient.SetAttributeValue("ikmpsv", oic);

                var rodneCislo = DigitsOnly(z.RodneCislo);
                if (!string.IsNullOrWhiteSpace(rodneCislo))
                    xClient.SetAttributeValue("bno", rodneCislo);

                var xName = new XElement(Ns + "name");
                SetIfHasValue(xName, "sur", z.Prijmeni);
                SetIfHasValue(xName, "fir", z.Jmeno);
                SetIfHasValue(xName, "tit", z.Titul);
                SetIfHasValue(xName, "ona", z.PredchoziPrijmeni);
                if (xName.HasAttributes) xClient.Add(xName);

                var xStat = new XElement(Ns + "stat");
                SetIfHasValue(xStat, "mal", MapPohlavi(z.Pohlavi));
                SetIfHasValue(xStat, "cnt", z.StatniObcanstvi);
                if (xStat.HasAttributes) xClient.Add(xStat);

                var cisloTrvaly = FirstNotEmpty(z.CisloPopisneTrvaly, z.CisloDomuTrvaly);
                if (!string.IsNullOrWhiteSpace(cisloTrvaly) &&
                    !string.IsNullOrWhiteSpace(z.PSCTrvaly) &&
                    !string.IsNullOrWhiteSpace(z.ObecTrvaly) &&
                    !string.IsNullOrWhiteSpace(z.ZemeTrvaly))
                {
                    var xAdrP = new XElement(Ns + "adr");
                    SetIfHasValue(xAdrP, "str", z.UliceTrvaly);
                    SetIfHasValue(xAdrP, "num", cisloTrvaly);
                    SetIfHasValue(xAdrP, "onum", z.CisloOrientacniTrvaly);
                    SetIfHasValue(xAdrP, "pnu", DigitsOnly(z.PSCTrvaly));
                    SetIfHasValue(xAdrP, "cit", z.ObecTrvaly);
                    SetIfHasValue(xAdrP, "cnt", z.ZemeTrvaly);
                    xClient.Add(xAdrP);
                }

                var xFdr = CreateFdrIfAllowed(z);
                if (xFdr != null)
                    xClient.Add(xFdr);

                var cisloKontakt = FirstNotEmpty(z.CisloPopisneKontaktni, z.CisloDomuKontaktni);
                if (!string.IsNullOrWhiteSpace(cisloKontakt) &&
                    !string.IsNullOrWhiteSpace(z.PSCKontaktni) &&
                    !string.IsNullOrWhiteSpace(z.ObecKontaktni) &&
                    !string.IsNullOrWhiteSpace(z.ZemeKontaktni))
                {
                    var xAdrD = new XElement(Ns + "cdr");
                    SetIfHasValue(xAdrD, "str", z.UliceKontaktni);
                    SetIfHasValue(xAdrD, "num", cisloKontakt);
                    SetIfHasValue(xAdrD, "onum", z.CisloOrientacniKontaktni);
                    SetIfHasValue(xAdrD, "pnu", DigitsOnly(z.PSCKontaktni));
                    SetIfHasValue(xAdrD, "cit", z.ObecKontaktni);
                    SetIfHasValue(xAdrD, "cnt", z.ZemeKontaktni);
                    xClient.Add(xAdrD);
                }

                // Unlike action 1, the rdr address also requires
                // ShouldGenerateTaxResidenceForAction3And4. It therefore appears only when tax
                // residence is generated for this action and the residence is foreign.
                if (ShouldGenerateTaxResidenceForAction3And4(z, o) &&
                    HasForeignResidence(z))
                {
                    if (!string.IsNullOrWhiteSpace(z.CisloPopisneRezidentsvi) &&
                        !string.IsNullOrWhiteSpace(z.PSCRezidentstvi) &&
                        !string.IsNullOrWhiteSpace(z.ObecRezidentstvi))
                    {
                        var xAdrZ = new XElement(Ns + "rdr");
                        SetIfHasValue(xAdrZ, "str", z.UliceRezidentstvi);
                        SetIfHasValue(xAdrZ, "num", z.CisloPopisneRezidentsvi);
                        SetIfHasValue(xAdrZ, "onum", z.CisloOrientacniRezidentstvi);
                        SetIfHasValue(xAdrZ, "cit", z.ObecRezidentstvi);
                        SetIfHasValue(xAdrZ, "pnu", DigitsOnly(z.PSCRezidentstvi));
                        xAdrZ.SetAttributeValue("cnt", z.StatRezidentstvi.Trim());
                        xClient.Add(xAdrZ);
                    }
                }

                // State and change date both come from helpers that also read the options, and the
                // element is written only when both are present. Here statchang is written for
                // every state, while action 1 writes it only for foreign states. Example: state CZ
                // with a date gives stat and statchang, and any state without a date gives no
                // taxidrezid.
                if (ShouldGenerateTaxResidenceForAction3And4(z, o))
                {
                    var statDanoveAct34 = GetTaxResidenceStateForAction3And4(z, o);
                    var changeDateAct34 = GetTaxResidenceChangeDateForAction3And4(z, o);

                    if (!string.IsNullOrWhiteSpace(statDanoveAct34) && changeDateAct34.HasValue)
                    {
                        var xTaxResidAct34 = new XElement(Ns + "taxidrezid");
                        xTaxResidAct34.SetAttributeValue("stat", statDanoveAct34);
                        xTaxResidAct34.SetAttributeValue("statchang", FormatDate(changeDateAct34.Value));

                        // For a foreign state, type and num are added under the same rules as in
                        // action 1.
                        if (!statDanoveAct34.Equals("CZ", StringComparison.OrdinalIgnoreCase))
                        {
                            if (z.TypDanoveRezidence != default(TypDanoveRezidenceEnum))
                                SetIfHasValue(xTaxResidAct34, "type", MapTypDanoveRezidence(z.TypDanoveRezidence));

                            if (!string.IsNullOrWhiteSpace(z.DanovyIdentifikatorVeStateRezidentstvi))
                                xTaxResidAct34.SetAttributeValue("num", z.DanovyIdentifikatorVeStateRezidentstvi);
                        }

                        xClient.Add(xTaxResidAct34);
                    }
                }

                // As in action 1, the proof element is appended last when CreateProofId returns
                // one.
                var xProofId = CreateProofId(z);
                if (xProofId != null)
                    xClient.Add(xProofId);

                return xClient;
            }

            /// <summary>
            /// Action 5 client: identical to actions 2, 6, 7 and 8, carrying only ikmpsv and
            /// throwing when the cleaned OIC is blank.
            /// </summary>
            private static XElement CreateClientForAction5(MujZamestnanec z)
            {
                var oic = DigitsOnly(z.OIC);
                if (string.IsNullOrWhiteSpace(oic))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí OIČ pro akci 5.");

                var xClient = new XElement(Ns + "client");
                xClient.SetAttributeValue("ikmpsv", oic);
                return xClient;
            }

            /// <summary>
            /// Action 6 client: only ikmpsv, with the action number in the error message.
            /// </summary>
            private static XElement CreateClientForAction6(MujZamestnanec z)
            {
                var oic = DigitsOnly(z.OIC);
                if (string.IsNullOrWhiteSpace(oic))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí OIČ pro akci 6.");

                var xClient = new XElement(Ns + "client");
                xClient.SetAttributeValue("ikmpsv", oic);
                return xClient;
            }

            /// <summary>
            /// Action 7 client: only ikmpsv, with the action number in the error message.
            /// </summary>
            private static XElement CreateClientForAction7(MujZamestnanec z)
            {
                var oic = DigitsOnly(z.OIC);
                if (string.IsNullOrWhiteSpace(oic))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí OIČ pro akci 7.");

                var xClient = new XElement(Ns + "client");
                xClient.SetAttributeValue("ikmpsv", oic);
                return xClient;
            }

            /// <summary>
            /// Action 8 client: only ikmpsv, with the action number in the error message.
            /// </summary>
            private static XElement CreateClientForAction8(MujZamestnanec z)
            {
                var oic = DigitsOnly(z.OIC);
                if (string.IsNullOrWhiteSpace(oic))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí OIČ pro akci 8.");

                var xClient = new XElement(Ns + "client");
                xClient.SetAttributeValue("ikmpsv", oic);
                return xClient;
            }

            /// <summary>
            /// Builds the comp element with the digit-cleaned employer vs and the trimmed name.
            /// Unlike CreateCompForAction5, it does not validate either value first.
            /// </summary>
            private static XElement CreateComp(RegzecMinimalOptions o)
            {
                return new XElement(Ns + "comp",
                    new XAttribute("vs", DigitsOnly(o.EmployerVs)),
                    new XAttribute("nam", o.EmployerName.Trim()));
            }

            /// <summary>
            /// Appends the prof element to the given job element. CZISCO is trimmed and required
            /// for everyone. The edu code is required and written only for employees whom
            /// IsCzechCitizen does not treat as Czech citizens.
            /// </summary>
            private static void AddProf(XElement job, MujZamestnanec z)
            {
                var isCzechCitizen = IsCzechCitizen(z);
                var clas = z.CZISCO?.Trim();

                if (string.IsNullOrWhiteSpace(clas))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí údaj CZISCO.");

                var xProf = new XElement(Ns + "prof");
                xProf.SetAttributeValue("clas", clas);

                if (!isCzechCitizen)
                {
                    // The null-conditional chain turns a missing education object or missing code
                    // into null, so both cases end in the same exception.
                    var edu = z.VzdelaniPozadovaneNaVykonProfese?.Kod?.Trim();
                    if (string.IsNullOrWhiteSpace(edu))
                        throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí vzdělání požadované pro výkon profese.");

                    xProf.SetAttributeValue("edu", edu);
                }

                job.Add(xProf);
            }



            /// <summary>
            /// Builds the job element for action 1, reading the action number from the options. oid
            /// is written only when that number is not 1. When the number is 2, an end date is
            /// mandatory; otherwise the to attribute is written only if an end date exists.
            /// </summary>
            private static XElement CreateJobForAction1(MujZamestnanec z, RegzecMinimalOptions o)
            {
                var action = GetXmlAct(o);
                var isCzechCitizen = IsCzechCitizen(z);

                var xJob = new XElement(Ns + "job");

                if (action != 1)
                    SetIfHasValue(xJob, "oid", DigitsOnly(z.IDPPV));

                xJob.SetAttributeValue("fro", FormatDate(z.DatumNastupu));

                if (action == 2)
                {
                    if (!z.DatumUkonceni.HasValue)
                        throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí datum ukončení pro akci 2.");

                    xJob.SetAttributeValue("to", FormatDate(z.DatumUkonceni.Value));
                }
                else if (z.DatumUkonceni.HasValue)
                {
                    xJob.SetAttributeValue("to", FormatDate(z.DatumUkonceni.Value));
                }

                SetIfHasValue(xJob, "rel", z.DruhPracCinnosti);

                // For a follow-up report (JeDohlaseni), relDetail is forced to 1. Otherwise
                // EnumOrInt of BlizsiUrceniPPV is used, falling back to 1 when that result is
                // blank.
                if (o.JeDohlaseni)
                {
                    xJob.SetAttributeValue("relDetail", "1");
                }
                else
                {
                    SetIfHasValue(
                        xJob,
                        "relDetail",
                        string.IsNullOrWhiteSpace(EnumOrInt(z.BlizsiUrceniPPV)) ? "1" : EnumOrInt(z.BlizsiUrceniPPV));
                }

                // Boolean flags are written as A for true and N for false.
                xJob.SetAttributeValue("sme", z.MalehoRozsahuZamestnani ? "A" : "N");
                xJob.SetAttributeValue("cont", z.NepretrzityProvoz ? "A" : "N");
                // contractfro falls back to the start date when VznikZamestnani is null.
                xJob.SetAttributeValue("contractfro", FormatDate(z.VznikZamestnani ?? z.DatumNastupu));

                // CZ-ICSE is trimmed, then must be non-blank and exactly four characters long.
                // Example: " 1234 " trims to 1234 and passes, while 123 throws with the offending
                // value in the message.
                var relat = z.CZICSE?.Trim();

                if (string.IsNullOrWhiteSpace(relat))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí postavení v zaměstnání (CZ-ICSE).");

                if (relat.Length != 4)
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} má postavení v zaměstnání (CZ-ICSE) hodnotu '{relat}', ale musí mít přesně 4 znaky.");

                xJob.SetAttributeValue("relat", relat);

                // workmode is passed only for a positive PracovniRezim; zero or a negative value
                // is handed to SetIfHasValue as null.
                SetIfHasValue(xJob, "workmode", z.PracovniRezim > 0 ? z.PracovniRezim.ToString() : null);


                // The expected place of work prefers PredpokladaneMistoVykonuPrace via
                // FirstNotEmpty. It is required and written only for employees who are not treated
                // as Czech citizens.
                var preplace = FirstNotEmpty(z.PredpokladaneMistoVykonuPrace, z.MistoVykonuPrace)?.Trim();

                if (!isCzechCitizen)
                {
                    if (string.IsNullOrWhiteSpace(preplace))
                        throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí předpokládané místo výkonu práce.");

                    xJob.SetAttributeValue("preplace", preplace);
                }

                SetIfHasValue(xJob, "contractplace", z.MistoVykonuPraceVeSmlouve?.Trim());
                SetIfHasValue(xJob, "cit", z.Obec?.Trim());
                SetIfHasValue(xJob, "municode", DigitsOnly(z.KodObceMistaVykonuPrace));

                // AddProf runs before the position element is added, so prof precedes position
                // inside the job element.
                AddProf(xJob, z);

                if (string.IsNullOrWhiteSpace(z.NazevPozice))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí údaj Pozice.");

                // The position name is required and trimmed, and lead carries the JeVedouci flag
                // as A or N.
                var xPos = new XElement(Ns + "position");
                xPos.SetAttributeValue("name", z.NazevPozice.Trim());
                xPos.SetAttributeValue("lead", z.JeVedouci ? "A" : "N");
                xJob.Add(xPos);

                return xJob;
            }

            /// <summary>
            /// Employer element for action 5: vs, the new vs (nvs) and the name are all mandatory.
            /// They are checked in that order, so the first missing value decides which exception
            /// is thrown.
            /// </summary>
            private static XElement CreateCompForAction5(RegzecMinimalOptions o)
            {
                var vs = DigitsOnly(o.EmployerVs);
                if (string.IsNullOrWhiteSpace(vs))
                    throw new InvalidOperationException("EmployerVs je povinný.");

                var nvs = DigitsOnly(o.NewEmployerVs);
                if (string.IsNullOrWhiteSpace(nvs))
                    throw new InvalidOperationException("NewEmployerVs je povinný pro akci 5.");

                if (string.IsNullOrWhiteSpace(o.EmployerName))
                    throw new InvalidOperationException("EmployerName je povinný.");

                return new XElement(Ns + "comp",
                    new XAttribute("vs", vs),
                    new XAttribute("nvs", nvs),
                    new XAttribute("nam", o.EmployerName.Trim()));
            }

            /// <summary>
            /// Job element for action 2: oid and the end date are mandatory, and there is no fro
            /// attribute. relDetail always uses the BlizsiUrceniPPV fallback rule, because no
            /// options are passed in to force 1. endbydeath is written as A or N.
            /// </summary>
            private static XElement CreateJobForAction2(MujZamestnanec z)
            {
                var xJob = new XElement(Ns + "job");

                var oid = DigitsOnly(z.IDPPV);
                if (string.IsNullOrWhiteSpace(oid))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí ID PPV pro akci 2.");

                if (!z.DatumUkonceni.HasValue)
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí datum ukončení pro akci 2.");

                xJob.SetAttributeValue("oid", oid);
                xJob.SetAttributeValue("to", FormatDate(z.DatumUkonceni.Value));

                SetIfHasValue(xJob, "rel", z.DruhPracCinnosti);

                var relDetail = string.IsNullOrWhiteSpace(EnumOrInt(z.BlizsiUrceniPPV)) ? "1" : EnumOrInt(z.BlizsiUrceniPPV);
                xJob.SetAttributeValue("relDetail", relDetail);

                xJob.SetAttributeValue("endbydeath", z.ZamestnaniUkoncenoSmrti ? "A" : "N");

                return xJob;
            }

            /// <summary>
            /// Job element for actions 3 and 4: oid is mandatory, and the rest mirrors action 1.
            /// Differences: sme is not written, oid is always written, and no action number is
            /// checked for the end date.
            /// </summary>
            private static XElement CreateJobForAction3And4(MujZamestnanec z, RegzecMinimalOptions o)
            {
                var isCzechCitizen = IsCzechCitizen(z);
                var xJob = new XElement(Ns + "job");

                var oid = DigitsOnly(z.IDPPV);
                if (string.IsNullOrWhiteSpace(oid))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí ID PPV pro akci 3/4.");

                xJob.SetAttributeValue("oid", oid);
                xJob.SetAttributeValue("fro", FormatDate(z.DatumNastupu));

                if (z.DatumUkonceni.HasValue)
                    xJob.SetAttributeValue("to", FormatDate(z.DatumUkonceni.Value));

                SetIfHasValue(xJob, "rel", z.DruhPracCinnosti);

                if (o.JeDohlaseni)
                {
                    xJob.SetAttributeValue("relDetail", "1");
                }
                else
                {
                    SetIfHasValue(
                        xJob,
                        "relDetail",
                        string.IsNullOrWhiteSpace(EnumOrInt(z.BlizsiUrceniPPV)) ? "1" : EnumOrInt(z.BlizsiUrceniPPV));
                }

                xJob.SetAttributeValue("cont", z.NepretrzityProvoz ? "A" : "N");
                xJob.SetAttributeValue("contractfro", FormatDate(z.VznikZamestnani ?? z.DatumNastupu));

                var relat = z.CZICSE?.Trim();

                // These checks run on the trimmed CZ-ICSE copy and follow the same four-character
                // rule as action 1.
                if (string.IsNullOrWhiteSpace(relat))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí postavení v zaměstnání (CZ-ICSE).");

                if (relat.Length != 4)
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} má postavení v zaměstnání (CZ-ICSE) hodnotu '{relat}', ale musí mít přesně 4 znaky.");

                SetIfHasValue(xJob, "relat", z.CZICSE);


                SetIfHasValue(xJob, "workmode", z.PracovniRezim > 0 ? z.PracovniRezim.ToString() : null);

                // The place-of-work rule is the same as in action 1: required and written only for
                // employees who are not treated as Czech citizens.
                var preplaceAct34 = FirstNotEmpty(z.PredpokladaneMistoVykonuPrace, z.MistoVykonuPrace)?.Trim();

                if (!isCzechCitizen)
                {
                    if (string.IsNullOrWhiteSpace(preplaceAct34))
                        throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí předpokládané místo výkonu práce.");

                    xJob.SetAttributeValue("preplace", preplaceAct34);
                }

                SetIfHasValue(xJob, "contractplace", z.MistoVykonuPraceVeSmlouve);
                SetIfHasValue(xJob, "cit", z.Obec);
                SetIfHasValue(xJob, "municode", DigitsOnly(z.KodObceMistaVykonuPrace));

                // A blank CZISCO throws here before AddProf is called, and AddProf repeats the
                // check on the trimmed value.
                if (!string.IsNullOrWhiteSpace(z.CZISCO))
                {
                    AddProf(xJob, z);
                }
                else
                {
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí údaj CZISCO.");
                }

                // A missing position name throws after prof has already been appended. The
                // exception still aborts building this element.
                if (string.IsNullOrWhiteSpace(z.NazevPozice))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí údaj Pozice.");

                var xPos = new XElement(Ns + "position");
                xPos.SetAttributeValue("name", z.NazevPozice.Trim());
                xPos.SetAttributeValue("lead", z.JeVedouci ? "A" : "N");
                xJob.Add(xPos);

                return xJob;
            }


            /// <summary>
            /// Job element for action 5: only the mandatory oid.
            /// </summary>
            private static XElement CreateJobForAction5(MujZamestnanec z)
            {
                var xJob = new XElement(Ns + "job");

                var oid = DigitsOnly(z.IDPPV);
                if (string.IsNullOrWhiteSpace(oid))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí ID PPV pro akci 5.");

                xJob.SetAttributeValue("oid", oid);
                return xJob;
            }

            /// <summary>
            /// Job element for action 6: mandatory oid, then rel, then relDetail with the fallback
            /// to 1 when EnumOrInt returns a blank value.
            /// </summary>
            private static XElement CreateJobForAction6(MujZamestnanec z)
            {
                var xJob = new XElement(Ns + "job");

                var oid = DigitsOnly(z.IDPPV);
                if (string.IsNullOrWhiteSpace(oid))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí ID PPV pro akci 6.");

                xJob.SetAttributeValue("oid", oid);

                SetIfHasValue(xJob, "rel", z.DruhPracCinnosti);

                var relDetail = string.IsNullOrWhiteSpace(EnumOrInt(z.BlizsiUrceniPPV)) ? "1" : EnumOrInt(z.BlizsiUrceniPPV);
                xJob.SetAttributeValue("relDetail", relDetail);

                return xJob;
            }

            /// <summary>
            /// Job element for action 7: the same content and rules as action 6, differing only in
            /// the action number in the error message.
            /// </summary>
            private static XElement CreateJobForAction7(MujZamestnanec z)
            {
                var xJob = new XElement(Ns + "job");

                var oid = DigitsOnly(z.IDPPV);
                if (string.IsNullOrWhiteSpace(oid))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí ID PPV pro akci 7.");

                xJob.SetAttributeValue("oid", oid);

                SetIfHasValue(xJob, "rel", z.DruhPracCinnosti);

                var relDetail = string.IsNullOrWhiteSpace(EnumOrInt(z.BlizsiUrceniPPV)) ? "1" : EnumOrInt(z.BlizsiUrceniPPV);
                xJob.SetAttributeValue("relDetail", relDetail);

                return xJob;
            }


        }
    }
}
