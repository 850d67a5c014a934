/*
 * Checks payroll employee data for REGZEC registration submissions before any XML is built, shows
 * a text protocol in a dialog, and registers the employer-registration task.
 * RegzecBusinessValidator reads a RegzecMinimalOptions instance and one employee at a time, picks
 * the rule set from the action number, and appends each broken rule to a shared
 * RegzecValidationResult through Require, so one pass can report many problems.
 * RegzecGeneratorPrecheckValidator takes a different route: it runs
 * RegzecMinimalGenerator.Generate for each employee and turns any thrown exception into an issue.
 * Missing or inconsistent data is reported as issues rather than thrown, and the caller decides
 * whether to continue from the collected list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ
{
    public partial class JMHZ_RegistraceForm : FormSestavaTyp2<Zamestnanec>
    {
        public static partial class RegzecBusinessValidator
        {
            /// <summary>
            /// Checks the submission-wide options, not any employee, so issues added here leave
            /// Zamestnanec unset. A null options object adds nothing and returns quietly.
            /// </summary>
            private static void ValidateOptions(RegzecMinimalOptions o, RegzecValidationResult result)
            {
                if (o == null)
                {
                    return;
                }

                if (string.IsNullOrEmpty(o.Dep))
                {
                    result.Issues.Add(new RegzecValidationIssue
                    {
                        KodAtributu = "10004",
                        Popis = "Chybí pracoviště ÚSSZ (dep)."
                    });
                }

                if (string.IsNullOrWhiteSpace(o.EmployerVs))
                {
                    result.Issues.Add(new RegzecValidationIssue
                    {
                        KodAtributu = "10221",
                        Popis = "Chybí variabilní symbol zaměstnavatele."
                    });
                }

                if (string.IsNullOrWhiteSpace(o.EmployerName))
                {
                    result.Issues.Add(new RegzecValidationIssue
                    {
                        KodAtributu = "10120",
                        Popis = "Chybí název zaměstnavatele."
                    });
                }

                // The effective action is used, so a follow-up submission (JeDohlaseni) is treated
                // as action 3 even if o.Act holds another number, and the action 4 and 5 checks
                // below then do not fire.
                int act = GetXmlAct(o);

                if (act == 4)
                {
                    if (!o.DatumPuvodnihoChybnehoPodani.HasValue)
                    {
                        result.Issues.Add(new RegzecValidationIssue
                        {
                            KodAtributu = "10009",
                            Popis = "Pro akci 4 chybí datum původního chybného podání."
                        });
                    }
                }

                // Action 5 is the only action that needs NewEmployerVs; ValidateAction5 checks it
                // again per employee, so a missing value also appears once for each employee.
                if (act == 5 && string.IsNullOrWhiteSpace(o.NewEmployerVs))
                {
                    result.Issues.Add(new RegzecValidationIssue
                    {
                        KodAtributu = "10222",
                        Popis = "Pro akci 5 chybí nový variabilní symbol zaměstnavatele."
                    });
                }
            }

            /// <summary>
            /// Runs every per-employee rule for one employee. The name checks apply to all actions,
            /// the switch adds the action-specific checks, and the four calls at the end add
            /// cross-cutting checks, some of which look at the action again themselves.
            /// </summary>
            private static void ValidateOne(MujZamestnanec z, RegzecMinimalOptions o, RegzecValidationResult result)
            {
                int act = GetXmlAct(o);

                Require(result, z, !string.IsNullOrWhiteSpace(z.Jmeno), "10054", "Chybí jméno.");
                Require(result, z, !string.IsNullOrWhiteSpace(z.Prijmeni), "10053", "Chybí příjmení.");

                // Exactly one ValidateActionN method runs per employee; the number comes from
                // GetXmlAct, so a follow-up submission always lands in case 3.
                switch (act)
                {
                    case 1:
                        ValidateAction1(z, o, result);
                        break;
                    case 2:
                        ValidateAction2(z, o, result);
                        break;
                    case 3:
                        ValidateAction3(z, o, result);
                        break;
                    case 4:
                        ValidateAction4(z, o, result);
                        break;
                    case 5:
                        ValidateAction5(z, o, result);
                        break;
                    case 6:
                        ValidateAction6(z, o, result);
                        break;
                    case 7:
                        ValidateAction7(z, o, result);
                        break;
                    case 8:
                        ValidateAction8(z, o, result);
                        break;
                    // Any action number outside 1 to 8 gives a GLOBAL issue tied to this employee,
                    // but the shared checks below still run.
                    default:
                        result.Issues.Add(new RegzecValidationIssue
                        {
                            Zamestnanec = z,
                            KodAtributu = "GLOBAL",
                            Popis = $"Nepodporovaná akce REGZEC: {act}."
                        });
                        break;
                }

                // These run after the action switch, so their issues follow the action-specific
                // ones in the result list.
                ValidateIkMpsv(z, result);
                ValidateDuchodAZdravotniOmezeni(z, result, act);
                ValidateForeignSpecifics(z, o, result, act);
                ValidateAddressConsistency(z, result);
            }

            /// <summary>
            /// Checks the format of IK MPSV / OIČ only when a value contains digits. Non-digit
            /// characters are stripped first, so "123 456 789 5" is checked as "1234567895". A
            /// wrong length stops before the check-digit test, so the employee gets only one 10051
            /// issue from this method.
            /// </summary>
            private static void ValidateIkMpsv(MujZamestnanec z, RegzecValidationResult result)
            {
                string ikMpsv = DigitsOnlyForValidation(z.OIC);

                if (string.IsNullOrWhiteSpace(ikMpsv))
                {
                    // Chybějící IK MPSV je už samostatně hlídaný v akcích 2 až 8.
                    // Zde validuji jen ve chvíli, kdy je hodnota vyplněna.
                    return;
                }

                // Length is counted after stripping, so letters or separators in the raw value do
                // not affect it.
                bool lengthOk = ikMpsv.Length == 10;

                Require(
                    result,
                    z,
                    lengthOk,
                    "10051",
                    "IK MPSV / OIČ musí mít 10 číslic.");

                // HasValidIkMpsvCheckDigit reads positions 0 to 9 and needs exactly ten
                // characters, so it must not run when the length is wrong.
                if (!lengthOk)
                {
                    return;
                }

                bool checkOk = HasValidIkMpsvCheckDigit(ikMpsv);

                Require(
                    result,
                    z,
                    checkOk,
                    "10051",
                    "IK MPSV / OIČ má chybnou kontrolní číslici. Desátá číslice musí odpovídat modulo 11 z prvních 9 číslic.");
            }

            /// <summary>
            /// Returns only the digit characters of the value, or null when the input is blank or
            /// holds no digit at all, e.g. "ab-12 3" gives "123" and "abc" gives null.
            /// </summary>
            private static string DigitsOnlyForValidation(string value)
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    return null;
                }

                // char.IsDigit accepts any Unicode decimal digit, not only ASCII 0 to 9.
                var digits = value.Where(char.IsDigit).ToArray();
                return digits.Length == 0 ? null : new string(digits);
            }

            /// <summary>
            /// Treats the first nine digits as one number, takes it modulo 11, and expects the
            /// tenth digit to equal the remainder, with a remainder of 10 mapped to 0. For
            /// "1234567895": 123456789 % 11 = 5, so the last digit 5 passes. For "0000000100": 10 %
            /// 11 = 10, so the expected digit is 0 and the value passes.
            /// </summary>
            private static bool HasValidIkMpsvCheckDigit(string ikMpsv)
            {
                long prefix = 0;

                for (int i = 0; i < 9; i++)
                {
                    // Nine digits stay below 1,000,000,000, so the long accumulator cannot
                    // overflow; the caller guarantees every character is a digit.
                    prefix = prefix * 10 + (ikMpsv[i] - '0');
                }

                long remainder = prefix % 11;
                // A remainder of 10 cannot be written as one digit, so it is expected as 0.
                long expectedDigit = remainder == 10 ? 0 : remainder;
                int actualDigit = ikMpsv[9] - '0';

                return expectedDigit == actualDigit;
            }

            /// <summary>
            /// Pension and health-limitation rules apply only to actions 1, 3 and 4; other actions
            /// return before any check.
            /// </summary>
            private static void ValidateDuchodAZdravotniOmezeni(MujZamestnanec z, RegzecValidationResult result, int act)
            {
                bool relevant =
                    act == 1 ||
                    act == 3 ||
                    act == 4;

                if (!relevant)
                {
                    return;
                }

                // Any positive limitation kind needs a start date. Zero or less means no
                // limitation and skips the check.
                if (z.DruhZdravotnihoOmezeni > 0)
                {
                    Require(result, z, z.ZdravOmezeniOd.HasValue, "10086", "U zdravotního omezení musí být vyplněno datum od.");
                }

                // An invalidity pension of the first or second degree needs the matching
                // limitation kind. A pension that is neither invalidity of those degrees nor
                // old-age adds no check.
                if (JMHZ_RegistraceForm.JeDruhDuchoduInvaliditaPrvniNeboDruhyStupen(z.DruhDuchodu))
                {
                    Require(result, z, JMHZ_RegistraceForm.JeZdravotniOmezeniInvaliditaPrvniNeboDruhyStupen(z.DruhZdravotnihoOmezeni), "10085", "U důchodu invalidita 1. nebo 2. stupně doplňte konkrétní zdravotní omezení (I. nebo II. stupeň invalidity).");
                }
                else if (JMHZ_RegistraceForm.JeDruhDuchoduStarobni(z.DruhDuchodu))
                {
                    Require(result, z, z.DuchodOdeDne.HasValue, "10114", "U starobního důchodu musí být vyplněno datum od.");
                }
            }

            /// <summary>
            /// Rules for action 1. Nearly every field is required outright. Only the residence and
            /// tax-identifier rules at the end depend on other values.
            /// </summary>
            private static void ValidateAction1(MujZamestnanec z, RegzecMinimalOptions o, RegzecValidationResult result)
            {
                // An unset start date is the DateTime default (0001-01-01), so that value counts
                // as missing.
                Require(result, z, z.DatumNastupu != default(DateTime), "10227", "Chybí datum nástupu.");
                Require(result, z, !string.IsNullOrWhiteSpace(z.DruhPracCinnosti), "10223", "Chybí druh výdělečné činnosti.");
                Require(result, z, !string.IsNullOrWhiteSpace(z.KodZP), "10102", "Chybí kód zdravotní pojišťovny.");
                Require(result, z, !string.IsNullOrWhiteSpace(z.NejvyssiDosazeneVzdelani?.Kod), "10091", "Chybí nejvyšší dosažené vzdělání.");
                Require(result, z, !string.IsNullOrWhiteSpace(z.CZICSE), "10249", "Chybí postavení v zaměstnání.");
                Require(result, z, z.PracovniRezim > 0, "10255", "Chybí pracovní režim.");
                Require(result, z, !string.IsNullOrWhiteSpace(z.MistoVykonuPraceVeSmlouve), "10527", "Chybí místo výkonu práce uvedené ve smlouvě.");
                Require(result, z, !string.IsNullOrWhiteSpace(z.Obec), "10528", "Chybí název obce místa výkonu práce.");
                Require(result, z, !string.IsNullOrWhiteSpace(z.KodObceMistaVykonuPrace), "10529", "Chybí kód obce místa výkonu práce.");
                Require(result, z, !string.IsNullOrWhiteSpace(z.StatniObcanstvi), "10059", "Chybí státní občanství.");
                Require(result, z, !string.IsNullOrWhiteSpace(z.RodnePrijmeni), "10063", "Chybí rodné příjmení.");
                // Either the descriptive number or the house number satisfies this rule;
                // FirstNotEmpty returns the first one that is not blank.
                Require(result, z, !string.IsNullOrWhiteSpace(FirstNotEmpty(z.CisloPopisneTrvaly, z.CisloDomuTrvaly)), "10078", "Chybí číslo popisné trvalé adresy.");
                Require(result, z, !string.IsNullOrWhiteSpace(z.PSCTrvaly), "10080", "Chybí PSČ trvalé adresy.");
                Require(result, z, !string.IsNullOrWhiteSpace(z.ObecTrvaly), "10081", "Chybí obec trvalé adresy.");
                Require(result, z, !string.IsNullOrWhiteSpace(z.ZemeTrvaly), "10082", "Chybí stát trvalé adresy.");

                // A blank residence state is treated as CZ, so the foreign tax identifier below is
                // only required when a non-CZ state is actually filled in.
                string rezidence = string.IsNullOrWhiteSpace(z.StatRezidentstvi)
                    ? "CZ"
                    : z.StatRezidentstvi.Trim();

                // Employees flagged as tax non-residents must name a residence state other than
                // CZ. A blank state fails here, even though it counts as CZ for the next check.
                if (z.DanovyNerezident)
                {
                    Require(
                        result,
                        z,
                        !string.IsNullOrWhiteSpace(z.StatRezidentstvi) &&
                        !z.StatRezidentstvi.Trim().Equals("CZ", StringComparison.OrdinalIgnoreCase),
                        "10068",
                        "Zaměstnanec je v měsíčních údajích označený jako daňový nerezident, ale nemá vyplněný cizí stát rezidentství.");
                }

                // Compared case-insensitively after trimming, so " cz " counts as CZ.
                if (!rezidence.Equals("CZ", StringComparison.OrdinalIgnoreCase))
                {
                    Require(result, z, !string.IsNullOrWhiteSpace(z.DanovyIdentifikatorVeStateRezidentstvi), "10062", "Chybí daňový identifikátor ve státě rezidentství.");
                }
            }

            /// <summary>
            /// Rules for action 2. OIČ, employment ID, end date and activity kind are always
            /// required. The nested conditions below then switch off further requirements for
            /// specific exceptions.
            /// </summary>
            private static void ValidateAction2(MujZamestnanec z, RegzecMinimalOptions o, RegzecValidationResult result)
            {
                Require(result, z, !string.IsNullOrWhiteSpace(z.OIC), "10051", "Chybí OIČ.");
                Require(result, z, !string.IsNullOrWhiteSpace(z.IDPPV), "10228", "Chybí ID zaměstnání / ID PPV.");
                Require(result, z, z.DatumUkonceni.HasValue, "10229", "Chybí datum skončení zaměstnání.");
                Require(result, z, !string.IsNullOrWhiteSpace(z.DruhPracCinnosti), "10223", "Chybí druh výdělečné činnosti.");

                DuvodNeposkytnutiPodpory duvodNeposkytnuti = z.DuvodNeposkytnuti;

                // Three exception flags decide which end-of-employment details can be left out. MS
                // comes from RegzecMinimalGenerator.JeDruhCinnostiMS, so the validator and the
                // generator use the same rule.
                bool exceptionZaměstBezÚčastiNaPojištění = duvodNeposkytnuti == DuvodNeposkytnutiPodpory.Zaměst_bez_účasti_na_pojištění_nebo_starobní_důchod;
                bool exceptionVybraná = duvodNeposkytnuti == DuvodNeposkytnutiPodpory.Vybraná_zaměstnání;
                bool exceptionMS = RegzecMinimalGenerator.JeDruhCinnostiMS(z);

                // With the "no insurance participation or old-age pension" reason, neither the
                // average earnings nor the employment-type checks run. Employment ended by death
                // skips average earnings and employment type, but can still require the
                // termination reason.
                if (!exceptionZaměstBezÚčastiNaPojištění)
                {
                    if (!z.ZamestnaniUkoncenoSmrti)
                    {
                        Require(result, z, z.PrumernyVydelek > 0, "10377", "Chybí průměrný měsíční čistý výdělek.");
                    }

                    if (!exceptionVybraná)
                    {
                        if (!exceptionMS)
                        {
                            if (!z.ZamestnaniUkoncenoSmrti)
                            {
                                Require(result, z, z.DruhZamestnani > 0, "10525", "Chybí druh zaměstnání.");
                            }

                            if (z.DruhZamestnani == DruhZamestnaniZamestnance.Pracovně_právní_vztah)
                            {
                                Require(
                                result,
                                z,
                                z.DuvodUkonceniPracovnepravnihoVztahu != null &&
                                !string.IsNullOrWhiteSpace(z.DuvodUkonceniPracovnepravnihoVztahu.Kod),
                                "10380",
                                "Chybí důvod ukončení pracovněprávního vztahu.");
                            }
                        }
                    }
                }

                // The paid-in-full flag is only allowed together with the entitlement flag, so
                // this adds the issue directly whenever the two disagree.
                if (!z.NaleziOdstupne && z.VyplacenoVPlneVysi)
                {
                    result.Issues.Add(new RegzecValidationIssue
                    {
                        Zamestnanec = z,
                        KodAtributu = "10379",
                        Popis = "Vyplaceno v plné výši nesmí být vyplněno, pokud odstupné / odchodné / odbytné nenáleží."
                    });
                }

                // When severance, retirement or settlement pay is due, at least one of the four
                // amounts must be positive. The single issue carries the whole code range because
                // any of the four fields would satisfy it.
                if (z.NaleziOdstupne)
                {
                    bool anyAmount =
                        z.OdstupnePar67Odst1 > 0 ||
                        z.OdstupnePar67Odst2 > 0 ||
                        z.Odchodne > 0 ||
                        z.Odbytne > 0;

                    Require(result, z, anyAmount, "10530-10533", "Pokud odstupné / odchodné / odbytné náleží, musí být vyplněna alespoň jedna částka.");
                }
            }

            /// <summary>
            /// Rules for action 3, which also covers every follow-up submission through GetXmlAct.
            /// </summary>
            private static void ValidateAction3(MujZamestnanec z, RegzecMinimalOptions o, RegzecValidationResult result)
            {
                Require(result, z, !string.IsNullOrWhiteSpace(z.OIC), "10051", "Chybí OIČ.");
                Require(result, z, !string.IsNullOrWhiteSpace(z.IDPPV), "10228", "Chybí ID zaměstnání / ID PPV.");
                // An ordinary change report needs the date the change takes effect. A follow-up
                // submission does not need it and instead needs the workplace and insurance fields
                // checked further down.
                if (!o.JeDohlaseni)
                {
                    Require(result, z, z.ZmenaOd.HasValue, "10009", "Chybí datum, od kdy změna platí.");
                }

                if (z.DanovyNerezident)
                {
                    Require(
                        result,
                        z,
                        !string.IsNullOrWhiteSpace(z.StatRezidentstvi) &&
                        !z.StatRezidentstvi.Trim().Equals("CZ", StringComparison.OrdinalIgnoreCase),
                        "10068",
                        "Zaměstnanec je v měsíčních údajích označený jako daňový nerezident, ale nemá vyplněný cizí stát rezidentství.");
                }

                // A follow-up submission repeats the job data also required for action 1 (insurer,
                // status, work regime, place of work).
                if (o.JeDohlaseni)
                {
                    Require(result, z, !string.IsNullOrWhiteSpace(z.KodZP), "10102", "Chybí kód zdravotní pojišťovny.");
                    Require(result, z, !string.IsNullOrWhiteSpace(z.CZICSE), "10249", "Chybí postavení v zaměstnání.");
                    Require(result, z, z.PracovniRezim > 0, "10255", "Chybí pracovní režim.");
                    Require(result, z, !string.IsNullOrWhiteSpace(z.MistoVykonuPraceVeSmlouve), "10527", "Chybí místo výkonu práce uvedené ve smlouvě.");
                    Require(result, z, !string.IsNullOrWhiteSpace(z.Obec), "10528", "Chybí název obce místa výkonu práce.");
                    Require(result, z, !string.IsNullOrWhiteSpace(z.KodObceMistaVykonuPrace), "10529", "Chybí kód obce místa výkonu práce.");
                }
            }

            /// <summary>
            /// Action 4 also needs the original faulty submission date. ValidateOptions checks the
            /// same value, so a missing date gives one options-level issue plus one issue per
            /// employee.
            /// </summary>
            private static void ValidateAction4(MujZamestnanec z, RegzecMinimalOptions o, RegzecValidationResult result)
            {
                Require(result, z, !string.IsNullOrWhiteSpace(z.OIC), "10051", "Chybí OIČ.");
                Require(result, z, !string.IsNullOrWhiteSpace(z.IDPPV), "10228", "Chybí ID zaměstnání / ID PPV.");
                Require(result, z, o.DatumPuvodnihoChybnehoPodani.HasValue, "10009", "Chybí datum původního chybného podání.");
            }

            private static void ValidateAction5(MujZamestnanec z, RegzecMinimalOptions o, RegzecValidationResult result)
            {
                Require(result, z, !string.IsNullOrWhiteSpace(z.OIC), "10051", "Chybí OIČ.");
                Require(result, z, !string.IsNullOrWhiteSpace(z.IDPPV), "10228", "Chybí ID zaměstnání / ID PPV.");
                Require(result, z, z.ZmenaOd.HasValue, "10009", "Chybí datum převodu.");
                Require(result, z, !string.IsNullOrWhiteSpace(o.NewEmployerVs), "10222", "Chybí nový variabilní symbol.");
            }

            private static void ValidateAction6(MujZamestnanec z, RegzecMinimalOptions o, RegzecValidationResult result)
            {
                Require(result, z, !string.IsNullOrWhiteSpace(z.OIC), "10051", "Chybí OIČ.");
                Require(result, z, !string.IsNullOrWhiteSpace(z.IDPPV), "10228", "Chybí ID zaměstnání / ID PPV.");
                Require(result, z, z.ZmenaOd.HasValue, "10009", "Chybí datum vzniku příslušnosti k českým právním předpisům.");
                Require(result, z, !string.IsNullOrWhiteSpace(z.CizNositelPoj_Nazev), "10093", "Chybí název cizozemského nositele.");
                Require(result, z, !string.IsNullOrWhiteSpace(z.CizNositel_Stat), "10099", "Chybí stát cizozemského nositele.");
                Require(result, z, !string.IsNullOrWhiteSpace(z.CizNositel_Ulice), "10094", "Chybí ulice cizozemského nositele.");
            }

            private static void ValidateAction7(MujZamestnanec z, RegzecMinimalOptions o, RegzecValidationResult result)
            {
                Require(result, z, !string.IsNullOrWhiteSpace(z.OIC), "10051", "Chybí OIČ.");
                Require(result, z, !string.IsNullOrWhiteSpace(z.IDPPV), "10228", "Chybí ID zaměstnání / ID PPV.");
                Require(result, z, z.ZmenaOd.HasValue, "10009", "Chybí datum skončení příslušnosti k českým právním předpisům.");
                Require(result, z, !string.IsNullOrWhiteSpace(z.CizNositelPoj_Nazev), "10093", "Chybí název cizozemského nositele.");
                Require(result, z, !string.IsNullOrWhiteSpace(z.CizNositel_Stat), "10099", "Chybí stát cizozemského nositele.");
                Require(result, z, !string.IsNullOrWhiteSpace(z.CizNositel_CisloPojisteni), "10100", "Chybí cizozemské číslo pojištění.");
                Require(result, z, !string.IsNullOrWhiteSpace(z.StatPrislusnostiKCizimStatPredpisum), "10428", "Chybí stát příslušnosti k cizím právním předpisům.");
            }

            private static void ValidateAction8(MujZamestnanec z, RegzecMinimalOptions o, RegzecValidationResult result)
            {
                Require(result, z, !string.IsNullOrWhiteSpace(z.OIC), "10051", "Chybí OIČ.");
                Require(result, z, !string.IsNullOrWhiteSpace(z.IDPPV), "10228", "Chybí ID zaměstnání / ID PPV.");
                Require(result, z, z.ZmenaOd.HasValue, "10009", "Chybí datum storna.");
            }

            /// <summary>
            /// Checks for employees who are not Czech citizens. A blank citizenship counts as not
            /// Czech, so these checks run in that case too.
            /// </summary>
            private static void ValidateForeignSpecifics(MujZamestnanec z, RegzecMinimalOptions o, RegzecValidationResult result, int act)
            {
                // Only a citizenship of exactly CZ after trimming, in any letter case, skips the
                // foreign-worker rules.
                if (IsCzechCitizen(z))
                {
                    return;
                }

                if (z.VolnyPristupNaTrhPrace)
                {
                    Require(result, z, z.DuvodProVolnyPristup > 0, "10105", "Chybí důvod pro volný přístup na trh práce.");
                }
                else
                {
                    Require(result, z, z.DruhPracovnihoOpravneni > 0, "10106", "Chybí druh pracovního oprávnění.");
                    Require(result, z, !string.IsNullOrWhiteSpace(z.IdentifikatorPracOpravneni), "10108", "Chybí identifikátor pracovního oprávnění.");
                    Require(result, z, z.TrvaniOpravneniOd.HasValue, "10109", "Chybí trvání oprávnění od.");
                    Require(result, z, z.TrvaniOpravneniDo.HasValue, "10110", "Chybí trvání oprávnění do.");

                    // Permit kind 1 is the only kind that also needs the issuing regional labour
                    // office branch.
                    if (z.DruhPracovnihoOpravneni == 1)
                    {
                        Require(result, z, z.VydalaKrajskaPobocka > 0, "10107", "Chybí krajská pobočka ÚP ČR.");
                    }
                }

                // Unlike action 1, this comparison does not trim StatRezidentstvi, so a padded
                // "CZ" with spaces counts as a foreign residence here.
                if (!string.IsNullOrWhiteSpace(z.StatRezidentstvi) &&
                    !z.StatRezidentstvi.Equals("CZ", System.StringComparison.OrdinalIgnoreCase))
                {
                    Require(result, z, !string.IsNullOrWhiteSpace(z.ObecRezidentstvi), "10523", "Chybí obec adresy rezidentství.");
                    Require(result, z, !string.IsNullOrWhiteSpace(z.PSCRezidentstvi), "10522", "Chybí PSČ adresy rezidentství.");
                }

                if (z.PrislusnostKCizimStatPredpisum)
                {
                    Require(result, z, !string.IsNullOrWhiteSpace(z.StatPrislusnostiKCizimStatPredpisum), "10428", "Chybí kód státu příslušnosti k cizím právním předpisům.");
                }

                // Actions 6 and 7 need the foreign insurer's name and state here as well, on top
                // of the checks in ValidateAction6 and ValidateAction7.
                if (act == 6 || act == 7)
                {
                    Require(result, z, !string.IsNullOrWhiteSpace(z.CizNositelPoj_Nazev), "10093", "Chybí název cizozemského nositele.");
                    Require(result, z, !string.IsNullOrWhiteSpace(z.CizNositel_Stat), "10099", "Chybí stát cizozemského nositele.");
                }
            }

            /// <summary>
            /// Address rules for every action. The contact address is all-or-nothing. A domestic
            /// address is required when the permanent address is abroad outside the listed
            /// neighbouring states. A foreign residence address, once started, must hold its key
            /// parts.
            /// </summary>
            private static void ValidateAddressConsistency(MujZamestnanec z, RegzecValidationResult result)
            {
                ValidateAddressGroup(
                    z,
                    result,
                    z.CisloPopisneKontaktni, z.CisloDomuKontaktni, z.PSCKontaktni, z.ObecKontaktni, z.ZemeKontaktni,
                    "10508", "Kontaktní adresa je vyplněna neúplně.");

                // Upper-cased after trimming, so "sk " and "SK" are both treated as a neighbouring
                // state; a null ZemeTrvaly stays null.
                string trvalyStat = z.ZemeTrvaly?.Trim().ToUpperInvariant();
                bool tuzemskyTrvaly = trvalyStat == "CZ";
                // Permanent addresses in CZ, SK, PL, DE or AT do not need a separate Czech
                // address.
                bool hranicniTrvaly = trvalyStat == "SK" || trvalyStat == "PL" || trvalyStat == "DE" || trvalyStat == "AT";

                bool anyTuzemska =
                    !string.IsNullOrWhiteSpace(z.CisloPopisneTuzemska) ||
                    !string.IsNullOrWhiteSpace(z.CisloDomuTuzemska) ||
                    !string.IsNullOrWhiteSpace(z.PSCTuzemska) ||
                    !string.IsNullOrWhiteSpace(z.ObecTuzemska) ||
                    !string.IsNullOrWhiteSpace(z.UliceTuzemska) ||
                    !string.IsNullOrWhiteSpace(z.CisloOrientacniTuzemska);

                string cpTuzemska = FirstNotEmpty(z.CisloPopisneTuzemska, z.CisloDomuTuzemska);

                // Any filled domestic field, including only the street or orientation number,
                // makes number, postcode and municipality mandatory.
                if (anyTuzemska)
                {
                    bool ok = !string.IsNullOrWhiteSpace(cpTuzemska) &&
                              !string.IsNullOrWhiteSpace(z.PSCTuzemska) &&
                              !string.IsNullOrWhiteSpace(z.ObecTuzemska);
                    Require(result, z, ok, "10515", "Adresa v ČR je vyplněna neúplně.");
                }
                else if (!(tuzemskyTrvaly || hranicniTrvaly) && !string.IsNullOrWhiteSpace(trvalyStat))
                {
                    // Reached only when no domestic field is filled and the permanent state is
                    // known and outside the list, e.g. ZemeTrvaly "ua" becomes "UA", so issue
                    // 10515 is added. A blank permanent state adds nothing.
                    Require(result, z, false, "10515", "Chybí adresa pobytu v ČR.");
                }

                // The residence address is checked only when the residence state is not CZ and at
                // least one residence field, street included, holds a value.
                if (!string.IsNullOrWhiteSpace(z.StatRezidentstvi) &&
                    !z.StatRezidentstvi.Equals("CZ", StringComparison.OrdinalIgnoreCase) &&
                    (!string.IsNullOrWhiteSpace(z.CisloPopisneRezidentsvi) ||
                     !string.IsNullOrWhiteSpace(z.CisloOrientacniRezidentstvi) ||
                     !string.IsNullOrWhiteSpace(z.PSCRezidentstvi) ||
                     !string.IsNullOrWhiteSpace(z.ObecRezidentstvi) ||
                     !string.IsNullOrWhiteSpace(z.UliceRezidentstvi)))
                {
                    Require(result, z, !string.IsNullOrWhiteSpace(z.CisloPopisneRezidentsvi), "10520", "Chybí číslo popisné adresy rezidentství.");
                    Require(result, z, !string.IsNullOrWhiteSpace(z.PSCRezidentstvi), "10522", "Chybí PSČ adresy rezidentství.");
                    Require(result, z, !string.IsNullOrWhiteSpace(z.ObecRezidentstvi), "10523", "Chybí obec adresy rezidentství.");
                }
            }

            /// <summary>
            /// Shared all-or-nothing check for one address: an address with no parts is fine, a
            /// partly filled one must have a number (descriptive or house), postcode, municipality
            /// and state. Only one issue is added, however many parts are missing.
            /// </summary>
            private static void ValidateAddressGroup(
                MujZamestnanec z,
                RegzecValidationResult result,
                string cisloPopisne,
                string cisloDomu,
                string psc,
                string obec,
                string zeme,
                string kod,
                string message)
            {
                bool any =
                    !string.IsNullOrWhiteSpace(cisloPopisne) ||
                    !string.IsNullOrWhiteSpace(cisloDomu) ||
                    !string.IsNullOrWhiteSpace(psc) ||
                    !string.IsNullOrWhiteSpace(obec) ||
                    !string.IsNullOrWhiteSpace(zeme);

                if (!any)
                {
                    return;
                }

                // Either number field is enough, which matches the permanent-address rule in
                // ValidateAction1.
                bool complete =
                    !string.IsNullOrWhiteSpace(FirstNotEmpty(cisloPopisne, cisloDomu)) &&
                    !string.IsNullOrWhiteSpace(psc) &&
                    !string.IsNullOrWhiteSpace(obec) &&
                    !string.IsNullOrWhiteSpace(zeme);

                Require(result, z, complete, kod, message);
            }

            /// <summary>
            /// Every per-employee rule goes through here: a false condition adds exactly one issue
            /// with the employee, code and text, and a true one adds nothing.
            /// </summary>
            private static void Require(RegzecValidationResult result, MujZamestnanec z, bool condition, string kod, string popis)
            {
                if (!condition)
                {
                    result.Issues.Add(new RegzecValidationIssue
                    {
                        Zamestnanec = z,
                        KodAtributu = kod,
                        Popis = popis
                    });
                }
            }

            /// <summary>
            /// A follow-up submission always maps to action 3 whatever o.Act holds; otherwise o.Act
            /// is used unchanged, and values outside 1 to 8 reach the default branch in
            /// ValidateOne.
            /// </summary>
            private static int GetXmlAct(RegzecMinimalOptions o)
            {
                return o.JeDohlaseni ? 3 : o.Act;
            }

            /// <summary>
            /// Returns false for a blank citizenship, so missing citizenship is handled like a
            /// foreign one in ValidateForeignSpecifics.
            /// </summary>
            private static bool IsCzechCitizen(MujZamestnanec z)
            {
                return !string.IsNullOrWhiteSpace(z.StatniObcanstvi) &&
                       z.StatniObcanstvi.Trim().Equals("CZ", StringComparison.OrdinalIgnoreCase);
            }

            /// <summary>
            /// Returns the first argument that is not null or whitespace, or null when all are
            /// blank or the array itself is null.
            /// </summary>
            private static string FirstNotEmpty(params string[] values)
            {
                return values?.FirstOrDefault(x => !string.IsNullOrWhiteSpace(x));
            }
        }

        /// <summary>
        /// Pre-check that relies on the generator itself: an employee passes only if
        /// RegzecMinimalGenerator.Generate finishes without throwing for the given options.
        /// </summary>
        public static class RegzecGeneratorPrecheckValidator
        {
            /// <summary>
            /// Returns a result with a single GENERATOR issue when the options or the collection is
            /// missing. Otherwise it returns one issue for each employee whose generation threw,
            /// and the generated output is discarded.
            /// </summary>
            public static RegzecValidationResult Validate(
                IEnumerable<MujZamestnanec> zamestnanci,
                RegzecMinimalOptions options)
            {
                var result = new RegzecValidationResult();

                // Options are checked before the employee collection, so if both are null only the
                // options issue is reported.
                if (options == null)
                {
                    result.Issues.Add(new RegzecValidationIssue
                    {
                        KodAtributu = "GENERATOR",
                        Popis = "Nebyla předána konfigurace RegzecMinimalOptions."
                    });

                    return result;
                }

                if (zamestnanci == null)
                {
                    result.Issues.Add(new RegzecValidationIssue
                    {
                        KodAtributu = "GENERATOR",
                        Popis = "Nebyla předána kolekce zaměstnanců."
                    });

                    return result;
                }

                // Null entries are skipped without an issue. ToList fixes the set of employees
                // before any generation runs.
                foreach (var z in zamestnanci.Where(x => x != null).ToList())
                {
                    try
                    {
                        // Důležité: používáme stejnou doménu jako generátor.
                        // Pokud následující řádek vyhodí exception, generování je nejisté
                        // a nemá se spouštět.
                        RegzecMinimalGenerator.Generate(z, options);
                    }
                    catch (InvalidOperationException ex)
                    {
                        // InvalidOperationException text is passed to the user as it stands, so
                        // the generator's own messages appear without a prefix.
                        result.Issues.Add(new RegzecValidationIssue
                        {
                            Zamestnanec = z,
                            KodAtributu = "GENERATOR",
                            Popis = ex.Message
                        });
                    }
                    catch (Exception ex)
                    {
                        // Any other exception is also collected instead of rethrown, with a prefix
                        // marking it as unexpected, so one failing employee does not stop the
                        // others from being checked.
                        result.Issues.Add(new RegzecValidationIssue
                        {
                            Zamestnanec = z,
                            KodAtributu = "GENERATOR",
                            Popis = "Neočekávaná chyba při předběžné kontrole generátoru: " + ex.Message
                        });
                    }
                }

                return result;
            }
        }
    }

    /// <summary>
    /// Dialog that shows a protocol text in one memo field, captioned by Title.
    /// </summary>
    public class DialogTextovyProtokol : FormKlasik
    {
        public string Title { get; set; } = "Protokol";
        public string Protokol { get; set; } = "";
        private AXMemoDataField MemoDataFieldProtokol;

        public DialogTextovyProtokol(AXFormTask task = null) : base(task)
        {
        }

        /// <summary>
        /// Protokol is read only here, so it must be set before Init runs; changes made to the
        /// property afterwards are not picked up by this code.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            MemoDataFieldProtokol = new AXMemoDataField(this, "MemoDataFieldProtokol")
            {
                Caption = "Detail"
            };

            // An empty protocol shows a single line break. Otherwise trailing whitespace is
            // removed and four line breaks are appended, e.g. "OK\r\n" becomes "OK" plus four line
            // breaks.
            MemoDataFieldProtokol.Data = string.IsNullOrEmpty(Protokol) ? Environment.NewLine : Protokol.TrimEnd() + Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine;

            Add(MemoDataFieldProtokol);
        }

        /// <summary>
        /// The window caption follows Title, which defaults to "Protokol".
        /// </summary>
        public override string GetCaption()
        {
            return this.Title;
        }
    }

    /// <summary>
    /// Task entry for employer registration under JMHZ; the fixed Caption is set in the
    /// constructor.
    /// </summary>
    public class JMHZ_Registrace_Zamestnavatele : Uloha
    {
        public JMHZ_Registrace_Zamestnavatele()
        {
            Caption = "JMHZ - registrace zaměstnavatele";
        }

        /// <summary>
        /// Each call creates a new form and hands it this task instance.
        /// </summary>
        protected override object GetFormInternal()
        {
            return new JMHZ_Registrace_ZamestnavateleForm(this);
        }
    }
}
