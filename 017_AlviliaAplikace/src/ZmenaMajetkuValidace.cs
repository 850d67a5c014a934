/*
 * Keeps the lines (Radky) of a ZmenaMajetku document in step with its header and checks the
 * document against the asset closing date. For a loaded, non-deleted document, OnChanged calls
 * NastavDokladMajetku when a watched header field changes. When e.Reason is Initialized, OnChanged
 * appends an error if the document falls into the closed period. NastavDokladMajetku pauses
 * validations and rebuilds lines by DruhDokladu for Zařazení, Technické_zhodnocení, Vyřazení or
 * Počáteční_stav.
 */
using System.Linq;

namespace Alvilia.Aplikace
{
    [Torravio.Framework.AXProxyAttribute(new System.Type[] {
        typeof(ZmenaMajetku)})]
    public class ZmenaMajetkuValidace : DokladValidace<ZmenaMajetku>
    {

        public ZmenaMajetkuValidace(Torravio.Framework.AXSpace dataSpace) :
                base(dataSpace)
        {
        }

        // The base handler runs before both branches, so any message it puts in e.Error comes
        // before the closing-date message appended below.
        public override void OnChanged(ZmenaMajetku data, Torravio.Framework.IAXObjectChangedEventArgs e)
        {
            base.OnChanged(data, e);
            if (e.Reason == Torravio.Framework.IAXObjectChangedReasonEnum.Loaded && (!data.IsDeleted))
            {
                // Plain strings matching those added in PropertiesToValidate; a renamed property
                // must be changed in both places.
                if (e.PropertyName == "DruhDokladu" || e.PropertyName == "MajetekZ" || e.PropertyName == "MajetekNa" || e.PropertyName == "CastkaZmeny" || e.PropertyName == "KlicSalda" || e.PropertyName == "DatumZmeny")
                {
                    NastavDokladMajetku(data);
                }

                // NastavDokladMajetku returns at once for Všeobecný_doklad, so for that kind the
                // only header-to-line sync is copying Datum into every line's DatumZmeny.
                if (e.PropertyName == "Datum" && data.DruhDokladu == DruhZmenovehoDokladuMajetkuEnum.Všeobecný_doklad)
                {
                    foreach (var r in data.Radky)
                    {
                        r.DatumZmeny = data.Datum;
                    }
                }

                // Re-raises a Datum change after JeDrobny changes; JeDrobny decides below whether
                // the closing-date check applies at all.
                if (e.PropertyName == "JeDrobny")
                {
                    data.TriggerPropertyChanged(nameof(data.Datum));
                }
            }
            // The closing-date check never applies to Uzáverkový_doklad. For JeDrobny documents it
            // applies only when the setting UzavritDrobnySDlouhodobym is on.
            if (e.Reason == Torravio.Framework.IAXObjectChangedReasonEnum.Initialized && data.DruhDokladu != DruhZmenovehoDokladuMajetkuEnum.Uzávěrkový_doklad)
            {

                if (!data.JeDrobny || SupervisorKlasikCore.Nastaveni.UzavritDrobnySDlouhodobym)
                {
                    if (data.Datum <= UzaverkaMajetku.UzavrenoPoDen)
                    {
                        // Change-kind codes treated as opening balance; NastavDokladMajetku writes
                        // 01, 31, 81 and 91 for Počáteční_stav.
                        System.Collections.Generic.List<string> kodyPocStavu = new System.Collections.Generic.List<string> { "01", "02", "03", "31", "81", "91" };
                        // jeJenPocstav becomes true when any line has one of these codes.
                        // jeJenJinePohyby becomes true when any line has another code. Lines
                        // without DruhZmeny count for neither.
                        bool jeJenPocstav = false;
                        if (data.Radky.Any(x => x.DruhZmeny != null && kodyPocStavu.Contains(x.DruhZmeny.Kod)))
                        {
                            jeJenPocstav = true;
                        }
                        bool jeJenJinePohyby = false;
                        if (data.Radky.Any(x => x.DruhZmeny != null && !kodyPocStavu.Contains(x.DruhZmeny.Kod)))
                        {
                            jeJenJinePohyby = true;
                        }
                        if (!(jeJenPocstav && !jeJenJinePohyby))
                        {
                            // With OtevrenJenKZuctovani set, a document still passes when its
                            // Datum is in the same month and year as UzavrenoPoDen. Example:
                            // closing day in March, flagged document in March of that year, no
                            // error; in February, error.
                            if(!data.OtevrenJenKZuctovani || (data.Datum.Year != UzaverkaMajetku.UzavrenoPoDen.Year || data.Datum.Month != UzaverkaMajetku.UzavrenoPoDen.Month))
                            {
                                // Appends on a new line after any earlier message instead of
                                // replacing it; a blank earlier value is cleared first.
                                e.Error = string.IsNullOrWhiteSpace(e.Error) ? "" : (e.Error + System.Environment.NewLine);
                                e.Error += string.Format("Evidence majetku je uzavřena po datum {0}", UzaverkaMajetku.UzavrenoPoDen.ToShortDateString());
                            }
                            
                        }
                    } 
                }
            }

        }

        // Adds this document's header fields to what the base returns; OnChanged rebuilds lines
        // for the first six of them by name.
        public override System.Collections.ObjectModel.Collection<string> PropertiesToValidate
        {
            get
            {
                System.Collections.ObjectModel.Collection<string> vlastnosti = base.PropertiesToValidate;
                vlastnosti.Add("DruhDokladu");
                vlastnosti.Add("MajetekZ");
                vlastnosti.Add("MajetekNa");
                vlastnosti.Add("CastkaZmeny");
                vlastnosti.Add("KlicSalda");
                vlastnosti.Add("DatumZmeny");
                vlastnosti.Add(nameof(ZmenaMajetku.Datum));
                vlastnosti.Add(nameof(ZmenaMajetku.JeDrobny));
                return vlastnosti;
            }
        }

        // Rebuilds the lines from the header according to DruhDokladu. Validations are suspended
        // after the early return for Všeobecný_doklad and resumed at the end. The branches are
        // separate ifs, but each tests a different DruhDokladu value, so at most one runs.
        public void NastavDokladMajetku(ZmenaMajetku doklad)
        {
            if (doklad.DruhDokladu == DruhZmenovehoDokladuMajetkuEnum.Všeobecný_doklad)
            {
                return;
            }
            doklad.DataRules.SuspendValidations();
            if (doklad.DruhDokladu == DruhZmenovehoDokladuMajetkuEnum.Zařazení || doklad.DruhDokladu == DruhZmenovehoDokladuMajetkuEnum.Technické_zhodnocení)
            {
                if (doklad.MajetekZ != null)
                {
                    // With zero or one line, the header drives the line. With two or more lines,
                    // the lines drive the header amount.
                    if (doklad.Radky.Count <= 1)
                    {
                        // radka neexistuje, nebo existuje, ale je to radka při jiné akci a máme to smazat
                        // od dalších odebrat individuální hodnoty
                        RadekZmenaMajetku prvniRadka = null;
                        string kodDP;
                        // Iterates a copy so lines can be deleted inside the loop. It keeps the
                        // first line for MajetekZ whose tax kind is Pořízení (for Zařazení) or
                        // Technické_zhodnocení (otherwise). Every other line is deleted.
                        foreach (var r in doklad.Radky.ToList())
                        {
                            if (doklad.DruhDokladu == DruhZmenovehoDokladuMajetkuEnum.Zařazení)
                            {
                                if (prvniRadka == null && r.Majetek?.Oid == doklad.MajetekZ.Oid && r.DruhZmeny?.DruhZmenyDanovy == CastkaZmenyMajetkuEnum.Pořízení)
                                {
                                    prvniRadka = r;
                                }
                                else
                                {
                                    r.Delete();
                                }
                            }
                            else
                            {
                                if (prvniRadka == null && r.Majetek?.Oid == doklad.MajetekZ.Oid && r.DruhZmeny?.DruhZmenyDanovy == CastkaZmenyMajetkuEnum.Technické_zhodnocení)
                                {
                                    prvniRadka = r;
                                }
                                else
                                {
                                    r.Delete();
                                }
                            }
                        }
                        // radka je tu jen prazdna (novy doklad) nebo byla(doklad zmenen)

                        if (prvniRadka == null)
                        {
                            // fakt tu neni
                            prvniRadka = new RadekZmenaMajetku(doklad.Session)
                            {
                                Mnozstvi = 1
                            };

                            // The new line has Mnozstvi 1 and no DruhZmeny yet, so it receives the
                            // default kind below.
                            doklad.Radky.Add(prvniRadka);
                        }

                        // Effective date: DatumZmeny when set, otherwise the document Datum.
                        System.DateTime datumZmeny = doklad.Datum;
                        if (doklad.DatumZmeny.HasValue)
                        {
                            datumZmeny = doklad.DatumZmeny.Value;
                        }
                        // The default kind code is 10 for Zařazení and 30 for
                        // Technické_zhodnocení. It is applied only when the line has no kind, so
                        // an existing kind stays. If no kind has that code, the line keeps null.
                        if (doklad.DruhDokladu == DruhZmenovehoDokladuMajetkuEnum.Zařazení)
                        {
                            kodDP = "10";
                        }
                        else
                        {
                            kodDP = "30";
                        }
                        if (prvniRadka.DruhZmeny == null)
                        {
                            prvniRadka.DruhZmeny = doklad.DatovyProstor.Query<DruhZmenyMajetku>().FirstOrDefault(x => x.Kod == kodDP);
                        }
                        prvniRadka.Majetek = (doklad.MajetekZ ?? null);
                        prvniRadka.Castka = doklad.CastkaZmeny;
                        prvniRadka.DatumZmeny = datumZmeny;
                        prvniRadka.KlicSalda = doklad.KlicSalda;
                    }
                    else
                    {
                        // máme data z více řádků, částku dokladu sečteme z řádků
                        decimal sumOstatni = 0;
                        // Each line gets MajetekZ, the effective date and, if missing, the default
                        // kind. The header amount becomes the sum of the line amounts, e.g. lines
                        // of 1000 and 250 give CastkaZmeny 1250.
                        foreach (var r in doklad.Radky.ToList())
                        {
                            System.DateTime datumZmeny = doklad.Datum;
                            if (doklad.DatumZmeny.HasValue)
                            {
                                datumZmeny = doklad.DatumZmeny.Value;
                            }
                            string kodDP;
                            if (doklad.DruhDokladu == DruhZmenovehoDokladuMajetkuEnum.Zařazení)
                            {
                                kodDP = "10";
                            }
                            else
                            {
                                kodDP = "30";
                            }
                            if (r.DruhZmeny == null)
                            {
                                r.DruhZmeny = doklad.DatovyProstor.Query<DruhZmenyMajetku>().FirstOrDefault(x => x.Kod == kodDP);
                            }
                            r.Majetek = doklad.MajetekZ;
                            r.DatumZmeny = datumZmeny;
                            sumOstatni += r.Castka;
                        }
                        doklad.CastkaZmeny = sumOstatni;
                    }
                }
            }

            if (doklad.DruhDokladu == DruhZmenovehoDokladuMajetkuEnum.Vyřazení)
            {
                RadekZmenaMajetku prvniRadka = null;
                RadekZmenaMajetku prvniRadkaVstupkaDAN = null;
                RadekZmenaMajetku prvniRadkaOdpis = null;
                // For MajetekZ, keeps the first line of each accounting kind:
                // Vyřazení_cena_zůstatku, Vyřazení_vstupní_cena and Odpis. Each kept line's amount
                // is reset to 0 for recomputation, and every other line is deleted. When MajetekZ
                // is null the loop changes nothing.
                foreach (var r in doklad.Radky.ToList())
                {
                    if (doklad.MajetekZ != null)
                    {
                        if (prvniRadka == null && r.Majetek?.Oid == doklad.MajetekZ.Oid && r.DruhZmeny?.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Vyřazení_cena_zůstatku)
                        {
                            prvniRadka = r;
                            r.Castka = 0;
                            continue;
                        }
                        if (prvniRadkaVstupkaDAN == null && r.Majetek?.Oid == doklad.MajetekZ.Oid && r.DruhZmeny?.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Vyřazení_vstupní_cena)
                        {
                            prvniRadkaVstupkaDAN = r;
                            r.Castka = 0;
                            continue;
                        }
                        if (prvniRadkaOdpis == null && r.Majetek?.Oid == doklad.MajetekZ.Oid && r.DruhZmeny?.DruhZmenyUcetni == CastkaZmenyMajetkuEnum.Odpis)
                        {
                            prvniRadkaOdpis = r;
                            r.Castka = 0;
                            continue;
                        }
                        r.Delete();
                    }
                }
                if (doklad.MajetekZ != null)
                {
                    // An asset with DatumVyrazeni only gets a message; the kept lines stay at the
                    // zero amounts set above.
                    if (doklad.MajetekZ.DatumVyrazeni.HasValue)
                    {
                        Torravio.Framework.SupervisorCore.ShowDialogMessage(string.Format("Majetek již vyřazen dne {0}", doklad.MajetekZ.DatumVyrazeni));
                    }
                    else
                    {
                        if (prvniRadka == null)
                        {
                            // zde daná věc neexistovala, přidáme novou
                            prvniRadka = new RadekZmenaMajetku(doklad.Session);
                            doklad.Radky.Add(prvniRadka);
                            prvniRadka.Majetek = doklad.MajetekZ;
                        }

                        if (prvniRadkaVstupkaDAN == null)
                        {
                            // zde daná věc neexistovala, přidáme novou
                            prvniRadkaVstupkaDAN = new RadekZmenaMajetku(doklad.Session);
                            doklad.Radky.Add(prvniRadkaVstupkaDAN);
                            prvniRadkaVstupkaDAN.Majetek = doklad.MajetekZ;
                        }

                        // Unlike the other kinds, a missing DatumZmeny is written back to the
                        // header here.
                        if (!doklad.DatumZmeny.HasValue)
                        {
                            doklad.DatumZmeny = doklad.Datum;
                        }
                        System.DateTime datumZmeny = doklad.DatumZmeny.Value;

                        // Input-price line: default kind 69 and the asset's VstupniCenaDanova,
                        // edited with its own validations paused.
                        prvniRadkaVstupkaDAN.DataRules.SuspendValidations();
                        if (prvniRadkaVstupkaDAN.DruhZmeny == null)
                        {
                            prvniRadkaVstupkaDAN.DruhZmeny = doklad.DatovyProstor.Query<DruhZmenyMajetku>().FirstOrDefault(x => x.Kod == "69");
                        }
                        prvniRadkaVstupkaDAN.Majetek = doklad.MajetekZ;
                        prvniRadkaVstupkaDAN.Castka = doklad.MajetekZ.VstupniCenaDanova;
                        prvniRadkaVstupkaDAN.DatumZmeny = datumZmeny;
                        prvniRadkaVstupkaDAN.DataRules.ResumeValidations();

                        // Residual line: default kind 50 and the asset's ZustatkovaCena.
                        // Stredisko, Cinnost and Stroj come from NaStredisku, NaCinnost and Stroj.
                        prvniRadka.DataRules.SuspendValidations();
                        if (prvniRadka.DruhZmeny == null)
                        {
                            prvniRadka.DruhZmeny = doklad.DatovyProstor.Query<DruhZmenyMajetku>().FirstOrDefault(x => x.Kod == "50");
                        }
                        prvniRadka.Majetek = doklad.MajetekZ;
                        prvniRadka.Castka = doklad.MajetekZ.ZustatkovaCena;
                        prvniRadka.DatumZmeny = datumZmeny;
                        prvniRadka.Stredisko = doklad.MajetekZ.NaStredisku;
                        prvniRadka.Cinnost = doklad.MajetekZ.NaCinnost;
                        prvniRadka.Stroj = doklad.MajetekZ.Stroj;
                        prvniRadka.DataRules.ResumeValidations();

                        // pro uctovani odpis z MEU X datum vyrazeni
                        bool jsouZmeny = false;
                        // An Odpis line is produced only when the asset has ZpusobUcetnichOdpisu
                        // Účetní_jako_daňové and the document series has a UcetniRok.
                        if (doklad.MajetekZ.ZpusobUcetnichOdpisu == ZpusobUcetnihoOdpisuMajetkuEnum.Účetní_jako_daňové)
                        {
                            var oidRok = doklad.Rada?.UcetniRok?.Oid;
                            if (oidRok != null)
                            {
                                // Takes the MěsíčníObrat month of that year with the latest
                                // DatumDo; if none exists, null is passed to DejUcetniOdpis.
                                var mesic = doklad.DatovyProstor.Query<UcetniMesic>()
                                    .Where(x => x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat &&
                                                    x.UcetniRok.Oid == oidRok)
                                    .OrderByDescending(x => x.DatumDo)
                                    .FirstOrDefault();

                                var odpis = BLMajetek.DejUcetniOdpis(doklad.MajetekZ, mesic, true);

                                // A non-zero Item1 fills the Odpis line (default kind 99;
                                // NaZakazce also goes into Zakazka) and is subtracted from the
                                // residual line. For example, ZustatkovaCena 10000 and Item1 1500
                                // leave 8500.
                                if (odpis.Item1 != 0)
                                {
                                    if (prvniRadkaOdpis == null)
                                    {
                                        // zde daná věc neexistovala, přidáme novou
                                        prvniRadkaOdpis = new RadekZmenaMajetku(doklad.Session);
                                        doklad.Radky.Add(prvniRadkaOdpis);
                                        prvniRadkaOdpis.Majetek = doklad.MajetekZ;
                                    }
                                    prvniRadkaOdpis.DataRules.SuspendValidations();
                                    if (prvniRadkaOdpis.DruhZmeny == null)
                                    {
                                        prvniRadkaOdpis.DruhZmeny = doklad.DatovyProstor.Query<DruhZmenyMajetku>().FirstOrDefault(x => x.Kod == "99");
                                    }
                                    prvniRadkaOdpis.Majetek = doklad.MajetekZ;
                                    prvniRadkaOdpis.Castka = odpis.Item1;
                                    prvniRadkaOdpis.DatumZmeny = datumZmeny;
                                    prvniRadkaOdpis.Stredisko = doklad.MajetekZ.NaStredisku;
                                    prvniRadkaOdpis.Cinnost = doklad.MajetekZ.NaCinnost;
                                    prvniRadkaOdpis.Zakazka = doklad.MajetekZ.NaZakazce;
                                    prvniRadkaOdpis.Stroj = doklad.MajetekZ.Stroj;
                                    prvniRadkaOdpis.DataRules.ResumeValidations();
                                    prvniRadka.DataRules.SuspendValidations();
                                    prvniRadka.Castka -= prvniRadkaOdpis.Castka;
                                    prvniRadka.DataRules.ResumeValidations();
                                    jsouZmeny = true;
                                }
                            }
                        }
                        // An Odpis line kept by the loop but not refreshed here, because the rule
                        // did not apply or the amount was zero, is deleted.
                        if (!jsouZmeny && prvniRadkaOdpis != null)
                        {
                            // byl tu, ale už ne
                            prvniRadkaOdpis.Delete();
                        }
                    }
                }
            }
            if (doklad.DruhDokladu == DruhZmenovehoDokladuMajetkuEnum.Počáteční_stav)
            {
                // All existing lines are deleted first, so opening-balance lines are regenerated
                // on each call. With no MajetekZ or a zero CastkaZmeny, no lines are created.
                doklad.DatovyProstor.Session.Delete(doklad.Radky);
                if (doklad.MajetekZ != null && doklad.CastkaZmeny != 0)
                {
                    System.DateTime datumZporizeni = doklad.Datum;
                    if (doklad.DatumZmeny.HasValue)
                    {
                        datumZporizeni = doklad.DatumZmeny.Value;
                    }

                    // With acquisition year Y and document year D: datumOdpisuNastaven is 31
                    // December of Y+1, datumPOC is 31 December of D-1, and letPredOdpisy is
                    // (D-1)-Y+1. Example: D = Y+4 gives Y+1, Y+3 and 4 years.
                    System.DateTime datumOdpisuNastaven = new System.DateTime(datumZporizeni.Year + 1, 12, 31);
                    System.DateTime datumPOC = new System.DateTime(doklad.Datum.Year - 1, 12, 31);
                    int letPredOdpisy = (datumPOC.Year - datumZporizeni.Year + 1);

                    RadekZmenaMajetku r = new RadekZmenaMajetku(doklad.Session);
                    doklad.Radky.Add(r);
                    r.DruhZmeny = doklad.DatovyProstor.Query<DruhZmenyMajetku>().FirstOrDefault(x => x.Kod == "01");
                    r.Majetek = doklad.MajetekZ;
                    r.Castka = doklad.CastkaZmeny;
                    r.DatumZmeny = datumZporizeni;

                    if (doklad.Datum.Year - datumZporizeni.Year > 1)
                    {
                        r = new RadekZmenaMajetku(doklad.Session);
                        doklad.Radky.Add(r);
                        r.DruhZmeny = doklad.DatovyProstor.Query<DruhZmenyMajetku>().FirstOrDefault(x => x.Kod == "31");
                        r.Majetek = doklad.MajetekZ;
                        r.DatumZmeny = datumOdpisuNastaven;
                    }

                    r = new RadekZmenaMajetku(doklad.Session);
                    doklad.Radky.Add(r);
                    r.DruhZmeny = doklad.DatovyProstor.Query<DruhZmenyMajetku>().FirstOrDefault(x => x.Kod == "81");
                    r.Majetek = doklad.MajetekZ;
                    r.DatumZmeny = datumPOC;
                    r.LetOdpisovani = letPredOdpisy;

                    r = new RadekZmenaMajetku(doklad.Session);
                    doklad.Radky.Add(r);
                    r.DruhZmeny = doklad.DatovyProstor.Query<DruhZmenyMajetku>().FirstOrDefault(x => x.Kod == "91");
                    r.Majetek = doklad.MajetekZ;
                    r.DatumZmeny = datumPOC;
                }
            }
            doklad.DataRules.ResumeValidations();
        }

        // After the base template handling, a SablonaZmenaMajetku template sets JeDrobny from
        // DrobnyMajetek; other template types leave JeDrobny unchanged.
        public override void NastavHodnotyPodleSablony(ZmenaMajetku data)
        {
            base.NastavHodnotyPodleSablony(data);
            SablonaZmenaMajetku sablona = data.Sablona as SablonaZmenaMajetku;
            if (sablona != null)
            {
                data.JeDrobny = sablona.DrobnyMajetek;
            }
        }
    }
}
