/*
 * Builds the child elements of a REGZEC registration XML for one employee and checks the data they
 * need, then turns schema validation messages into Czech user text and collects business
 * validation findings. Each Create* helper in RegzecMinimalGenerator reads a MujZamestnanec. It
 * returns null when its element does not apply, throws InvalidOperationException with a Czech
 * message naming the employee when a required value is missing, or returns an XElement in the Ns
 * namespace. The small helpers at the end of the generator trim, format and filter the values
 * those builders write. RegzecValidationTranslator rewrites raw XSD messages.
 * RegzecBusinessValidator.Validate checks batch-level limits, then calls ValidateOptions and
 * ValidateOne, which add their findings to a RegzecValidationResult that groups them by employee
 * for display.
 */
using Torravio.Model;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Xpo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraTreeList;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Core;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace.Core;
using MimeKit;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO.Compression;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.DocumentLayoutAnalysis.WordExtractor;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    public partial class JMHZ_RegistraceForm : FormSestavaTyp2<Zamestnanec>
    {
        public static partial class RegzecMinimalGenerator
        {
            /// <summary>
            /// Every element built here is created in this namespace; the attributes are set
            /// without a namespace.
            /// </summary>
            private static readonly XNamespace Ns = "http://schemas.cssz.cz/REGZEC/2025";
            private static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";

            /// <summary>
            /// Builds the job element that carries only the PPV identifier, reduced to its digits,
            /// so "PPV-0012" is written as oid="0012". It throws when the identifier is blank or
            /// has no digits, because DigitsOnly then returns null.
            /// </summary>
            private static XElement CreateJobForAction8(MujZamestnanec z)
            {
                var el = new XElement(Ns + "job");

                string ppv = DigitsOnly(z.IDPPV);

                if (string.IsNullOrWhiteSpace(ppv))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí ID PPV pro akci 8.");

                el.SetAttributeValue("oid", ppv);

                return el;
            }

            /// <summary>
            /// The pension type falls back to one mapped from the health restriction, and the start
            /// date falls back to a date derived from that restriction. With nothing to report the
            /// method returns null unless forceBasicFlags is set. In that case the element holds
            /// only early="N" and reducedAge="N".
            /// </summary>
            private static XElement CreatePens(MujZamestnanec z, bool forceBasicFlags = false)
            {
                string druhDuchodu =
                    FirstNotEmpty(
                        z.DruhDuchodu,
                        MapDruhDuchoduZeZdravotnihoOmezeni(z.DruhZdravotnihoOmezeni)
                    );

                DateTime? duchodOdeDne = z.DuchodOdeDne ?? GetDuchodOdeDneZeZdravotnihoOmezeni(z);

                // All four sources are empty here, so no pens element is produced and the caller
                // must handle null.
                if (!forceBasicFlags &&
                    string.IsNullOrWhiteSpace(druhDuchodu) &&
                    !duchodOdeDne.HasValue &&
                    !z.PredcasnyDuchod &&
                    !z.PozivatelStarDuchoduSNizsimVekem)
                {
                    return null;
                }

                var el = new XElement(Ns + "pens");

                SetIfHasValue(el, "typ", druhDuchodu);

                if (duchodOdeDne.HasValue)
                    el.SetAttributeValue("tak", FormatDate(duchodOdeDne.Value));

                // Once the element exists, both flags are always written as A/N, even when false.
                el.SetAttributeValue("early", z.PredcasnyDuchod ? "A" : "N");
                el.SetAttributeValue("reducedAge", z.PozivatelStarDuchoduSNizsimVekem ? "A" : "N");

                return el;
            }

            /// <summary>
            /// Decides whether the employee falls under the action-1 "other" case. A blank activity
            /// code gives true, and codes 10–14 or M give false. Otherwise the result is false only
            /// for a numeric code 1–9 combined with a closer specification of "2". Example: code
            /// "3" with BlizsiUrceniPPV 2 gives false, but the same data in a follow-up filing
            /// (JeDohlaseni) forces "1" and gives true.
            /// </summary>
            private static bool JeRegzecAction1Ost(MujZamestnanec z, RegzecMinimalOptions o)
            {
                string druhPrac = z.DruhPracCinnosti?.Trim().ToUpperInvariant();

                if (string.IsNullOrWhiteSpace(druhPrac))
                    return true;

                if (druhPrac == "10" || druhPrac == "11" || druhPrac == "12" ||
                    druhPrac == "13" || druhPrac == "14" || druhPrac == "M")
                    return false;

                // A follow-up filing always uses "1". Otherwise a missing or non-positive
                // specification also defaults to "1", because EnumOrInt returns null for those.
                string blizsi = o.JeDohlaseni
                    ? "1"
                    : (string.IsNullOrWhiteSpace(EnumOrInt(z.BlizsiUrceniPPV)) ? "1" : EnumOrInt(z.BlizsiUrceniPPV));

                return !(
                    int.TryParse(druhPrac, NumberStyles.Integer, CultureInfo.InvariantCulture, out int drujVycCinnosti) &&
                    drujVycCinnosti >= 1 &&
                    drujVycCinnosti <= 9 &&
                    blizsi == "2"
                );
            }

            /// <summary>
            /// Builds the health insurer element. The blank check runs on the raw code, so a code
            /// with no digits passes the check. DigitsOnly then yields null, and SetAttributeValue
            /// with null writes no cnr attribute.
            /// </summary>
            private static XElement CreateInsh(MujZamestnanec z)
            {
                var el = new XElement(Ns + "insh");

                if (string.IsNullOrWhiteSpace(z.KodZP))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí kód zdravotní pojišťovny.");

                el.SetAttributeValue("cnr", DigitsOnly(z.KodZP));

                return el;
            }

            /// <summary>
            /// Builds the personal facts element: the education code is required and ZTP is written
            /// as A/N. A healtrest child is added only for a positive restriction kind, and its
            /// type and dates are written only when they have a value.
            /// </summary>
            private static XElement CreateFact(MujZamestnanec z)
            {
                var el = new XElement(Ns + "fact");

                if (string.IsNullOrWhiteSpace(z.NejvyssiDosazeneVzdelani?.Kod))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí nejvyšší dosažené vzdělání.");

                el.SetAttributeValue("highedu", z.NejvyssiDosazeneVzdelani?.Kod);
                el.SetAttributeValue("ztp", z.DrzitelKartyZTP ? "A" : "N");

                if (z.DruhZdravotnihoOmezeni > 0)
                {
                    var zo = new XElement(Ns + "healtrest");

                    SetIfHasValue(zo, "type", MapTypZdravotnihoOmezeniProRegzec(z.DruhZdravotnihoOmezeni));
                    SetIfHasValue(zo, "fro", z.ZdravOmezeniOd.HasValue ? FormatDate(z.ZdravOmezeniOd.Value) : null);
                    SetIfHasValue(zo, "to", z.ZdravOmezeniDo.HasValue ? FormatDate(z.ZdravOmezeniDo.Value) : null);

                    el.Add(zo);
                }

                return el;
            }

            /// <summary>
            /// Builds the foreign identity document element. It returns null for Czech citizens.
            /// For everyone else the document data must exist, and type, number, issuing authority
            /// and state are each required in that order, so the first missing one determines the
            /// message.
            /// </summary>
            private static XElement CreateProofId(MujZamestnanec z)
            {
                if (JMHZ_RegistraceForm.IsCzechCitizen(z))
                    return null;

                if (!JMHZ_RegistraceForm.HasForeignProof(z))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí údaje o identifikačním dokladu cizince.");

                // An unspecified document type yields null here and leads to the "missing type"
                // exception below. A blank result from MapTypDokladu does the same.
                string typ = z.TypDokladu != TypDokladuEnum.Neuvedeno
                    ? JMHZ_RegistraceForm.MapTypDokladu(z.TypDokladu)
                    : null;

                string number = z.CisloDokladu?.Trim();
                string foreignInst = z.OrganKteryVydalDoklad?.Trim();
                string stat = z.StatKteryDokladVydal?.Trim();

                if (string.IsNullOrWhiteSpace(typ))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí typ dokladu cizince.");

                if (string.IsNullOrWhiteSpace(number))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí číslo dokladu cizince.");

                if (string.IsNullOrWhiteSpace(foreignInst))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí orgán, který v zahraničí vydal doklad.");

                if (string.IsNullOrWhiteSpace(stat))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí stát, který vydal doklad.");

                var el = new XElement(Ns + "proofid");

                el.SetAttributeValue("type", typ);
                el.SetAttributeValue("num", number);
                el.SetAttributeValue("foreigninst", foreignInst);
                el.SetAttributeValue("stat", stat);

                return el;
            }

            /// <summary>
            /// Builds the unemployment compensation block for the labour office. It returns null
            /// when employment ended by death. Reason code 2 stops after writing rsn. Otherwise the
            /// average earnings are required. Employment kind and termination reason are required
            /// unless the reason is 3 or the activity code is M–S. At least one pension insurance
            /// period must follow.
            /// </summary>
            private static XElement CreateUnemplComp(MujZamestnanec z)
            {
                if (z.ZamestnaniUkoncenoSmrti)
                    return null;

                int duvodNeposkytnuti = (int)z.DuvodNeposkytnuti;

                bool jePlatbaSocNej = duvodNeposkytnuti == 2;
                bool jePlatbaLekJLS = duvodNeposkytnuti == 3;
                bool jeCinnostMS = JeDruhCinnostiMS(z);

                var el = new XElement(Ns + "unemplcomp");

                // A zero reason means none was given, so rsn is omitted and the full set of checks
                // below applies.
                if (duvodNeposkytnuti > 0)
                    el.SetAttributeValue("rsn", JMHZ_RegistraceForm.IntToString(duvodNeposkytnuti));

                if (jePlatbaSocNej)
                {
                    // V případě rsn = 2 se nepředávají další atributy ani doby pojištění.
                    return el;
                }

                // A zero or negative average earnings value is treated as missing and throws.
                if (z.PrumernyVydelek > 0)
                {
                    el.SetAttributeValue("avgmonear", JMHZ_RegistraceForm.IntToString(z.PrumernyVydelek));
                }
                else
                {
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí průměrný měsíční čistý (pravděpodobný) výdělek.");
                }

                // Employment kind is required only outside reason 3 and outside activity codes
                // M–S. The termination reason is additionally required only for a labour-law
                // relationship.
                if (!jePlatbaLekJLS && !jeCinnostMS)
                {
                    if (z.DruhZamestnani > 0)
                    {
                        el.SetAttributeValue("typeempl", JMHZ_RegistraceForm.IntToString((int)z.DruhZamestnani));
                    }
                    else
                    {
                        throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí druh zaměstnání pro ÚP.");
                    }

                    if (z.DruhZamestnani == DruhZamestnaniZamestnance.Pracovně_právní_vztah)
                    {
                        if (!string.IsNullOrEmpty(z.DuvodUkonceniPracovnepravnihoVztahu?.Kod))
                        {
                            el.SetAttributeValue("rsnterempl", z.DuvodUkonceniPracovnepravnihoVztahu.Kod);
                        }
                        else
                        {
                            throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí důvod ukončení pracovněprávního vztahu.");
                        }
                    }
                }

                // The severance block is written when the termination code is "4" or "5" or
                // severance is flagged. Example: code "4" without the flag gives belong="N" and no
                // amounts. With the flag it gives belong="A", fullpay and the amounts.
                string kodDuvoduUkonceniPPV = z.DuvodUkonceniPracovnepravnihoVztahu?.Kod;
                if (kodDuvoduUkonceniPPV == "4" || kodDuvoduUkonceniPPV == "5" || z.NaleziOdstupne)
                {
                    el.SetAttributeValue("belong", z.NaleziOdstupne ? "A" : "N");

                    if (z.NaleziOdstupne)
                    {
                        el.SetAttributeValue("fullpay", z.VyplacenoVPlneVysi ? "A" : "N");

                        // Counts the positive amounts written, so the flag cannot be sent without
                        // at least one of the four sums.
                        int pocetNaleziciOdstupnych = 0;
                        if (z.OdstupnePar67Odst2 > 0)
                        {
                            el.SetAttributeValue("replacement", JMHZ_RegistraceForm.DecimalToString(z.OdstupnePar67Odst2));
                            pocetNaleziciOdstupnych++;
                        }

                        if (z.OdstupnePar67Odst1 > 0)
                        {
                            el.SetAttributeValue("goldenhandshake", JMHZ_RegistraceForm.DecimalToString(z.OdstupnePar67Odst1));
                            pocetNaleziciOdstupnych++;
                        }

                        if (z.Odchodne > 0)
                        {
                            el.SetAttributeValue("severancepay", JMHZ_RegistraceForm.DecimalToString(z.Odchodne));
                            pocetNaleziciOdstupnych++;
                        }

                        if (z.Odbytne > 0)
                        {
                            el.SetAttributeValue("disposal", JMHZ_RegistraceForm.DecimalToString(z.Odbytne));
                            pocetNaleziciOdstupnych++;
                        }

                        if (pocetNaleziciOdstupnych == 0)
                            throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} je nastaveno, že odstupné/odchodné/odbytné náleží, ale není vyplněna žádná částka.");
                    }
                }

                // Null entries do not count, so a list holding only nulls is rejected like an
                // empty one.
                if (z.DobyPojisteni == null || !z.DobyPojisteni.Any(d => d != null))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí doba trvání důchodového pojištění.");

                foreach (var doba in z.DobyPojisteni)
                {
                    if (doba == null)
                        continue;

                    // Each non-null period becomes its own pensionperiod child in list order, with
                    // both dates formatted as yyyy-MM-dd.
                    var pensionPeriod = new XElement(Ns + "pensionperiod",
                        new XAttribute("fro", FormatDate(doba.DobaPojisteniOd)),
                        new XAttribute("to", FormatDate(doba.DobaPojisteniDo)));

                    el.Add(pensionPeriod);
                }

                return el;
            }

            /// <summary>
            /// Public check used by CreateUnemplComp. It is true for the single-letter activity
            /// codes M through S after trimming and upper-casing, so " m" also matches. Blank or
            /// numeric codes give false.
            /// </summary>
            public static bool JeDruhCinnostiMS(MujZamestnanec z)
            {
                string druhPrac = z.DruhPracCinnosti?.Trim().ToUpperInvariant();

                return druhPrac == "M" ||
                       druhPrac == "N" ||
                       druhPrac == "O" ||
                       druhPrac == "P" ||
                       druhPrac == "Q" ||
                       druhPrac == "R" ||
                       druhPrac == "S";
            }

            /// <summary>
            /// Action 6 requires the foreign insurer's name, state and street, written trimmed.
            /// House numbers, city, postcode, insurance number and sector are optional and are
            /// skipped when blank.
            /// </summary>
            private static XElement CreateForinForAction6(MujZamestnanec z)
            {
                var el = new XElement(Ns + "forin");

                if (string.IsNullOrWhiteSpace(z.CizNositelPoj_Nazev))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí název cizozemského nositele pojištění pro akci 6.");

                if (string.IsNullOrWhiteSpace(z.CizNositel_Stat))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí stát cizozemského nositele pojištění pro akci 6.");

                if (string.IsNullOrWhiteSpace(z.CizNositel_Ulice))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí ulice cizozemského nositele pojištění pro akci 6.");

                el.SetAttributeValue("nam", z.CizNositelPoj_Nazev.Trim());
                el.SetAttributeValue("cur", z.CizNositel_Stat.Trim());
                el.SetAttributeValue("str", z.CizNositel_Ulice.Trim());

                SetIfHasValue(el, "num", z.CizNositel_CisloPopisne);
                SetIfHasValue(el, "onum", z.CizNositel_CisloOrientacni);
                SetIfHasValue(el, "cit", z.CizNositel_Obec);
                SetIfHasValue(el, "pnu", z.CizNositel_PSC);
                SetIfHasValue(el, "cnr", z.CizNositel_CisloPojisteni);

                if (!string.IsNullOrWhiteSpace(z.SektorCizozemskehoPojisteni))
                    el.SetAttributeValue("sec", z.SektorCizozemskehoPojisteni.Trim());

                return el;
            }

            /// <summary>
            /// Action 7 differs from action 6: the foreign insurance number becomes required and
            /// the street becomes optional.
            /// </summary>
            private static XElement CreateForinForAction7(MujZamestnanec z)
            {
                var el = new XElement(Ns + "forin");

                if (string.IsNullOrWhiteSpace(z.CizNositelPoj_Nazev))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí název cizozemského nositele pojištění pro akci 7.");

                if (string.IsNullOrWhiteSpace(z.CizNositel_Stat))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí stát cizozemského nositele pojištění pro akci 7.");

                // Při akci 7 je povinné číslo cizozemského pojištění.
                if (string.IsNullOrWhiteSpace(z.CizNositel_CisloPojisteni))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí cizozemské číslo pojištění pro akci 7.");

                el.SetAttributeValue("nam", z.CizNositelPoj_Nazev.Trim());
                el.SetAttributeValue("cur", z.CizNositel_Stat.Trim());
                el.SetAttributeValue("cnr", z.CizNositel_CisloPojisteni.Trim());

                SetIfHasValue(el, "str", z.CizNositel_Ulice);
                SetIfHasValue(el, "num", z.CizNositel_CisloPopisne);
                SetIfHasValue(el, "onum", z.CizNositel_CisloOrientacni);
                SetIfHasValue(el, "cit", z.CizNositel_Obec);
                SetIfHasValue(el, "pnu", z.CizNositel_PSC);
                SetIfHasValue(el, "sec", z.SektorCizozemskehoPojisteni);

                return el;
            }

            /// <summary>
            /// For action 6 the foreign-legislation element always says the employee is not subject
            /// to foreign law and carries no state.
            /// </summary>
            private static XElement CreateForinregForAction6()
            {
                var el = new XElement(Ns + "forinreg");
                el.SetAttributeValue("juris", "N");
                return el;
            }

            /// <summary>
            /// For action 7 the element says the employee is subject to foreign law and requires
            /// the state, written trimmed.
            /// </summary>
            private static XElement CreateForinregForAction7(MujZamestnanec z)
            {
                if (string.IsNullOrWhiteSpace(z.StatPrislusnostiKCizimStatPredpisum))
                    throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí stát příslušnosti k cizím právním předpisům pro akci 7.");

                var el = new XElement(Ns + "forinreg");
                el.SetAttributeValue("juris", "A");
                el.SetAttributeValue("state", z.StatPrislusnostiKCizimStatPredpisum.Trim());
                return el;
            }

            /// <summary>
            /// Builds the non-citizen work permission element and returns null for Czech citizens.
            /// With free labour-market access only a positive reason code is required. Without it,
            /// permit kind, identifier and both validity dates are required, in that order. Permit
            /// kind 1 also requires the issuing regional labour office branch.
            /// </summary>
            private static XElement CreateNocitizen(MujZamestnanec z)
            {
                if (JMHZ_RegistraceForm.IsCzechCitizen(z))
                    return null;

                var el = new XElement(Ns + "nocitizen");

                el.SetAttributeValue("freeacc", z.VolnyPristupNaTrhPrace ? "A" : "N");

                if (z.VolnyPristupNaTrhPrace)
                {
                    if (z.DuvodProVolnyPristup <= 0)
                        throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí důvod pro volný přístup na trh práce.");

                    el.SetAttributeValue("perm", z.DuvodProVolnyPristup.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    if (z.DruhPracovnihoOpravneni <= 0)
                        throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí druh pracovního oprávnění.");

                    el.SetAttributeValue("permtype", z.DruhPracovnihoOpravneni.ToString(CultureInfo.InvariantCulture));

                    if (string.IsNullOrWhiteSpace(z.IdentifikatorPracOpravneni))
                        throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí identifikátor pracovního oprávnění.");

                    el.SetAttributeValue("permid", z.IdentifikatorPracOpravneni.Trim());

                    if (!z.TrvaniOpravneniOd.HasValue)
                        throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí trvání oprávnění od.");

                    el.SetAttributeValue("permfro", FormatDate(z.TrvaniOpravneniOd.Value));

                    if (!z.TrvaniOpravneniDo.HasValue)
                        throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí trvání oprávnění do.");

                    el.SetAttributeValue("permto", FormatDate(z.TrvaniOpravneniDo.Value));

                    // Only permit kind 1 needs the issuing branch. Any other positive kind is sent
                    // without the issue attribute.
                    if (z.DruhPracovnihoOpravneni == 1)
                    {
                        string issue = JMHZ_RegistraceForm.MapKrajskouPobocku(z.VydalaKrajskaPobocka);

                        if (string.IsNullOrWhiteSpace(issue))
                            throw new InvalidOperationException($"U zaměstnance {z.Prijmeni} {z.Jmeno} chybí krajská pobočka ÚP ČR.");

                        el.SetAttributeValue("issue", issue);
                    }
                }

                return el;
            }

            /// <summary>
            /// Blank values are skipped, so an attribute already on the element is left unchanged.
            /// Non-blank values are stored trimmed.
            /// </summary>
            private static void SetIfHasValue(XElement el, string attrName, string value)
            {
                if (!string.IsNullOrWhiteSpace(value))
                    el.SetAttributeValue(attrName, value.Trim());
            }

            /// <summary>
            /// Dates are written with the invariant culture and the time part is dropped, so 5
            /// March 2025 at 14:30 becomes "2025-03-05".
            /// </summary>
            private static string FormatDate(DateTime d)
            {
                return d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            }

            /// <summary>
            /// Keeps only digit characters, so "12-34 5" becomes "12345". Blank input or input with
            /// no digits, such as "abc", gives null rather than an empty string.
            /// </summary>
            private static string DigitsOnly(string value)
            {
                if (string.IsNullOrWhiteSpace(value))
                    return null;
                    string digits = new string(value.Where(char.IsDigit).ToArray());
                    if (!string.IsNullOrWhiteSpace(digits))
                            return digits;
                    return null;
            }

            /// <summary>
            /// Returns the first non-blank argument as it is, untrimmed, or null when all are blank
            /// or the array is null.
            /// </summary>
            private static string FirstNotEmpty(params string[] values)
            {
                if (values == null)
                    return null;
                return values.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x));
            }

            /// <summary>
            /// Turns an optional enum into its numeric text. Null, zero and negative values give
            /// null, so an enum value 2 gives "2" while 0 is treated as not filled in.
            /// </summary>
            private static string EnumOrInt<T>(T? value) where T : struct, Enum
            {
                if (!value.HasValue)
                    return null;

                int i = Convert.ToInt32(value.Value, CultureInfo.InvariantCulture);
                if (i <= 0)
                    return null;

                return i.ToString(CultureInfo.InvariantCulture);
            }

            /// <summary>
            /// Same rule for a non-nullable enum: only positive underlying values produce text.
            /// </summary>
            private static string EnumOrInt<T>(T value) where T : struct, Enum
            {
                int i = Convert.ToInt32(value, CultureInfo.InvariantCulture);

                if (i <= 0)
                    return null;

                return i.ToString(CultureInfo.InvariantCulture);
            }

            /// <summary>
            /// Returns the first character of the trimmed text without changing its case, so " Muž"
            /// gives "M". Blank input gives null.
            /// </summary>
            private static string MapPohlavi(string pohlavi)
            {
                if (string.IsNullOrWhiteSpace(pohlavi))
                    return null;

                return pohlavi.Trim().Substring(0, 1);
            }

        }

        /// <summary>
        /// Holds one schema validation message in its raw and user-facing forms, together with the
        /// line and position it refers to.
        /// </summary>
        public sealed class ValidationMessage
        {
            public string OriginalMessage { get; set; }
            public string UserMessage { get; set; }
            public int LineNumber { get; set; }
            public int LinePosition { get; set; }
        }

        /// <summary>
        /// Rewrites the English messages produced by .NET XML schema validation into Czech text.
        /// Recognition depends on the exact English wording of those messages.
        /// </summary>
        public static class RegzecValidationTranslator
        {
            /// <summary>
            /// Lookup is by attribute local name only, so a label applies wherever that attribute
            /// name appears. Unlisted names are shown as "atribut 'x'".
            /// </summary>
            private static readonly Dictionary<string, string> AttrNames = new Dictionary<string, string>
            {
                ["mal"] = "Pohlaví",
                ["rel"] = "Druh výdělečné činnosti",
                ["vs"] = "Variabilní symbol zaměstnavatele",
                ["nam"] = "Název zaměstnavatele",
                ["bno"] = "Rodné číslo",
                ["ikmpsv"] = "OIČ",
                ["fro"] = "Datum od",
                ["to"] = "Datum do",
                ["oid"] = "ID PPV"
            };

            /// <summary>
            /// Tries three patterns in a fixed order, and the first match decides the text. Blank
            /// input is returned unchanged, and anything unrecognised is returned in full after a
            /// generic "failed XSD validation" prefix.
            /// </summary>
            public static string Translate(string message)
            {
                if (string.IsNullOrWhiteSpace(message))
                    return message;

                // Invalid value. The suffix checks run in order MaxLength, MinLength, Pattern.
                // Example: "The 'bno' attribute is invalid - The value '123' is invalid … Pattern
                // constraint failed" becomes "Rodné číslo má neplatný formát. Zadaná hodnota je
                // '123'."
                var m1 = Regex.Match(
                    message,
                    "The '([^']+)' attribute is invalid - The value '([^']*)' is invalid",
                    RegexOptions.IgnoreCase);

                if (m1.Success)
                {
                    string atr = m1.Groups[1].Value;
                    string value = m1.Groups[2].Value;

                    string name = AttrNames.TryGetValue(atr, out var friendly)
                        ? friendly
                        : "atribut '" + atr + "'";

                    if (message.Contains("actual length is greater than the MaxLength value", StringComparison.OrdinalIgnoreCase))
                        return name + " má neplatnou hodnotu '" + value + "'. Hodnota je delší, než je povoleno.";

                    if (message.Contains("actual length is less than the MinLength value", StringComparison.OrdinalIgnoreCase))
                        return name + " má neplatnou hodnotu '" + value + "'. Hodnota je kratší, než je povoleno.";

                    if (message.Contains("Pattern constraint failed", StringComparison.OrdinalIgnoreCase))
                        return name + " má neplatný formát. Zadaná hodnota je '" + value + "'.";

                    return name + " má neplatnou hodnotu '" + value + "'.";
                }

                // A missing required attribute becomes "Chybí povinný údaj:" followed by the
                // label.
                var m2 = Regex.Match(
                    message,
                    "The required attribute '([^']+)' is missing",
                    RegexOptions.IgnoreCase);

                if (m2.Success)
                {
                    string atr = m2.Groups[1].Value;
                    string name = AttrNames.TryGetValue(atr, out var friendly)
                        ? friendly
                        : "atribut '" + atr + "'";

                    return "Chybí povinný údaj: " + name + ".";
                }

                // Incomplete element content is reported with the element name exactly as captured
                // from the message.
                var m3 = Regex.Match(
                    message,
                    "The element '([^']+)' has incomplete content",
                    RegexOptions.IgnoreCase);

                if (m3.Success)
                {
                    string el = m3.Groups[1].Value;
                    return "Element '" + el + "' nemá kompletní obsah. Pravděpodobně chybí povinný podřízený údaj.";
                }

                return "XML neprošlo validací vůči XSD. Technický detail: " + message;
            }
        }

        private class VrepZpravaReference
        {
            public int Oid { get; set; }
            public string CorrelationID { get; set; }
        }

        /// <summary>
        /// One finding from business validation. Zamestnanec stays null for batch-level findings,
        /// which Validate marks with the code "GLOBAL".
        /// </summary>
        public sealed class RegzecValidationIssue
        {
            public MujZamestnanec Zamestnanec { get; set; }

            public string KodAtributu { get; set; }

            public string Popis { get; set; }
        }

        /// <summary>
        /// Collects findings. The result counts as valid exactly when the list is empty.
        /// </summary>
        public sealed class RegzecValidationResult
        {
            public List<RegzecValidationIssue> Issues { get; } = new List<RegzecValidationIssue>();

            public bool IsValid => Issues.Count == 0;

            /// <summary>
            /// Groups findings by employee reference in order of first appearance. A null employee
            /// is shown as "Neznámý zaměstnanec". Otherwise it is shown as "Surname Name (id)",
            /// with the first non-blank of birth number, OIČ and PPV id. Each finding follows on
            /// its own line as " - code: text", with a blank line between employees. The trailing
            /// blank is trimmed.
            /// </summary>
            public string ToUserMessage()
            {
                if (IsValid)
                    return "Všichni zaměstnanci mají vyplněné potřebné údaje pro zvolenou akci REGZEC.";

                StringBuilder sb = new StringBuilder();

                foreach (var g in Issues.GroupBy(x => x.Zamestnanec).ToList())
                {
                    MujZamestnanec z = g.Key;

                    string zamestnanec = z == null
                        ? "Neznámý zaměstnanec"
                        : $"{z.Prijmeni} {z.Jmeno} ({FirstNotEmpty(z.RodneCislo, z.OIC, z.IDPPV, "bez identifikace")})";

                    sb.AppendLine(zamestnanec);

                    foreach (var issue in g)
                    {
                        sb.AppendLine($" - {issue.KodAtributu}: {issue.Popis}");
                    }

                    sb.AppendLine();
                }

                return sb.ToString().TrimEnd();
            }

            /// <summary>
            /// Returns the first non-blank value untrimmed, or null. ToUserMessage always passes a
            /// non-blank last value, so it gets a text there.
            /// </summary>
            private static string FirstNotEmpty(params string[] values)
            {
                if (values == null)
                    return null;

                return values.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x));
            }
        }

        public static partial class RegzecBusinessValidator
        {
            /// <summary>
            /// Runs the batch checks in order: options null, employee collection null, no non-null
            /// employees, more than 1500 employees. Each returns immediately with a single GLOBAL
            /// finding and no per-employee checks. Example: 1501 non-null employees yield one
            /// finding only.
            /// </summary>
            public static RegzecValidationResult Validate(
                IEnumerable<MujZamestnanec> zamestnanci,
                RegzecMinimalOptions options)
            {
                RegzecValidationResult result = new RegzecValidationResult();

                if (options == null)
                {
                    result.Issues.Add(new RegzecValidationIssue
                    {
                        KodAtributu = "GLOBAL",
                        Popis = "Nebyla předána konfigurace RegzecMinimalOptions."
                    });

                    return result;
                }

                if (zamestnanci == null)
                {
                    result.Issues.Add(new RegzecValidationIssue
                    {
                        KodAtributu = "GLOBAL",
                        Popis = "Nebyla předána kolekce zaměstnanců."
                    });

                    return result;
                }

                // Null entries are dropped silently and do not count toward the 1500 limit.
                List<MujZamestnanec> zam = zamestnanci
                    .Where(x => x != null)
                    .ToList();

                if (zam.Count == 0)
                {
                    result.Issues.Add(new RegzecValidationIssue
                    {
                        KodAtributu = "GLOBAL",
                        Popis = "Nebyl vybrán žádný zaměstnanec."
                    });

                    return result;
                }

                if (zam.Count > 1500)
                {
                    result.Issues.Add(new RegzecValidationIssue
                    {
                        KodAtributu = "GLOBAL",
                        Popis = "REGZEC umožňuje maximálně 1500 zaměstnanců v jednom podání."
                    });

                    return result;
                }

                // Option findings are added first, but they do not stop the per-employee checks,
                // so both kinds can appear in one result.
                ValidateOptions(options, result);

                foreach (var z in zam)
                {
                    ValidateOne(z, options, result);
                }

                return result;
            }

            /// <summary>
            /// Wraps one employee in an array. A null employee is filtered out, which gives the "no
            /// employee selected" finding.
            /// </summary>
            public static RegzecValidationResult Validate(
                MujZamestnanec zamestnanec,
                RegzecMinimalOptions options)
            {
                return Validate(new[] { zamestnanec }, options);
            }
        }

    }
}
