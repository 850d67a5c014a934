/*
 * Reacts to lifecycle events of Zamestnanec objects: it sets up new ones, keeps related fields in
 * step as properties change, and checks the object before it is saved. A static helper computes an
 * hour balance from shifts. OnChanged receives the object and an event-args value, and the value's
 * Reason and BecomeEditable flag choose which branches run; problems are reported by setting
 * e.Error. The branches share the object's current monthly and annual records
 * (AktualniMesicniUdaje, AktualniRocniUdaje). The New branch creates these records, and later
 * branches look them up, adjust them or fill them with leave figures from BLMzdy. Personal numbers
 * already used in the data space are read at the top of every call, both to propose a number and
 * to reject a duplicate on save.
 */
using Torravio.Framework;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;

using DevExpress.Xpo;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Validation logic bound by the attribute to Zamestnanec; the constructor only passes the data
    /// space on to the base Validace.
    /// </summary>
    [AXProxy(typeof(Zamestnanec))]
    public class ZamestnanecValidace : Validace<Zamestnanec>
    {
        public ZamestnanecValidace(AXSpace dataSpace) : base(dataSpace)
        {

        }

        /// <summary>
        /// Runs the base handler first, then tests e.Reason and e.BecomeEditable in independent
        /// ifs, so one call can run several branches. Within PropertyChanged, each block compares
        /// e.PropertyName with one property.
        /// </summary>
        public override void OnChanged(Zamestnanec data, IAXObjectChangedEventArgs e)
        {
            // Reads the OsobniCislo of every Zamestnanec in the data space into a list before
            // anything else. The VydelecnaCinnost branch uses it to pick a free number, and the
            // SaveChanges branch uses it to reject a duplicate on a new object.
            List<int> uzitOsobniCislaVeFarme = data.DatovyProstor.Query<Zamestnanec>().Select(zam => zam.OsobniCislo).ToList();
            base.OnChanged(data, e);

            if (e.Reason == IAXObjectChangedReasonEnum.New)
            {
                // Month and year come from UzaverkaMezd.AktualniUzaverka, or 0 when there is none.
                // A year of 0 skips creating the monthly and annual records below.
                data.Mesic = UzaverkaMezd.AktualniUzaverka?.Mesic ?? 0;
                data.Rok = UzaverkaMezd.AktualniUzaverka?.Rok ?? 0;
                if (data.IsNew)
                {
                    // A new object starts with NaDobuNeurcitou false, which the save check later
                    // treats as requiring DobaUrcitaDo.
                    data.NaDobuNeurcitou = false;
                    if (data.IsNew && data.Osoba == null)
                    {
                        // The empty Osoba is created in the same session; if it is later replaced,
                        // the save branch deletes it because it is new and no longer referenced.
                        data.Osoba = new Osoba(data.Session);
                    }
                    // The BecomeEditable branch below makes the same PridejValidacniLogiku call
                    // for the Osoba type.
                    data.DatovyProstor.PridejValidacniLogiku(typeof(Osoba));
                    if (data.Rok > 0)
                    {
                        // Creates the monthly and annual records for the closing period, makes
                        // them current and links each back to this object.
                        ZamestnanecMesic mesicniZaznam = new ZamestnanecMesic(data.DatovyProstor);
                        mesicniZaznam.Rok = data.Rok;
                        mesicniZaznam.Mesic = data.Mesic;
                        mesicniZaznam.Zamestnanec = data;
                        data.AktualniMesicniUdaje = mesicniZaznam;

                        ZamestnanecRok rocniZaznam = new ZamestnanecRok(data.DatovyProstor);
                        rocniZaznam.Rok = data.Rok;
                        rocniZaznam.Zamestnanec = data;
                        data.AktualniRocniUdaje = rocniZaznam;

                        // A setting that is not positive falls back to 4; e.g. a setting of 0
                        // stores 4, while a setting of 5 stores 5.
                        if (SupervisorKlasikCore.Nastaveni.DovolenaTydny > 0)
                        {
                            data.AktualniRocniUdaje.DovolenaTydny = SupervisorKlasikCore.Nastaveni.DovolenaTydny;
                        }
                        else
                        {
                            data.AktualniRocniUdaje.DovolenaTydny = 4;
                        }                       
                    }
                }
            }

            if (e.BecomeEditable)
            {
                data.DatovyProstor.PridejValidacniLogiku(typeof(Osoba));
            }

            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged)
            {
                // Copies the contract place into PredpokladaneMistoVykonuPrace on every change,
                // overwriting whatever was entered there.
                if (e.PropertyName == nameof(Zamestnanec.MistoVykonuUvedeneVPracovniSmlouve))
                {
                    data.PredpokladaneMistoVykonuPrace = data.MistoVykonuUvedeneVPracovniSmlouve;
                }

                // Only switching the flag on copies the address. The text comes from the Osoba's
                // SoukromaVazba Sidlo and becomes null if any link in that chain is null;
                // switching the flag off leaves ManzelkaAdresa as it was.
                if (e.PropertyName == nameof(Zamestnanec.ManzelkaAdresaStejna) && data.ManzelkaAdresaStejna)
                {
                    data.ManzelkaAdresa = data.Osoba?.SoukromaVazba?.Sidlo?.ToString();
                }

                if (e.PropertyName == nameof(Zamestnanec.OsobniCislo))
                {
                    // Limits OsobniCislo to five digits: 99999 passes, while 100000 sets the
                    // error.
                    if (data.OsobniCislo > 99999)
                        e.Error = SupervisorCore.Translate("Číslo zaměstnance nesmí mít víc než 5 číslic");
                }

                if (e.PropertyName == nameof(Zamestnanec.Osoba))
                {
                    // If the Osoba is cleared while the previous one is already persisted (not
                    // IsNew), the old Osoba is put back. A previous Osoba that is still new may be
                    // cleared.
                    Osoba osobaPred = e.OldValue as Osoba;
                    if( osobaPred != null)
                    {
                        if( data.Osoba == osobaPred || osobaPred.IsNew == false)
                        {
                            if(data.Osoba == null && osobaPred.IsNew == false)
                            {
                                data.Osoba = osobaPred;
                            }
                        }
                    }

                    // Without an Osoba there can be no concurrent employment, so the link is
                    // cleared.
                    if (data.Osoba == null)
                    {
                        data.SoubehZamestnani = null;
                    }
                    else
                    {
                        // Takes the first other Zamestnanec of the same Osoba that is not itself
                        // linked to a further one. It is linked only if the user answers Yes; No
                        // leaves SoubehZamestnani unchanged.
                        Zamestnanec dalsiZamestnani = data.Session.Query<Zamestnanec>().Where(x => x != data && x.Osoba == data.Osoba && x.SoubehZamestnani == null).FirstOrDefault();
                        if (dalsiZamestnani != null)
                        {
                            if (SupervisorCore.ShowDialogMessage($"Osoba {data.Osoba.CeleJmeno} má ve firmě jiný pracovní poměr {data.VydelecnaCinnost}{Environment.NewLine}Souběh pracovních poměrů?",
                                "Další zaměstnání osoby", SupervisorCore.AXDialogButtons.YesNo, SupervisorCore.AXDialogIcons.Question) == SupervisorCore.AXDialogResultEnum.Yes)
                            {
                                data.SoubehZamestnani = dalsiZamestnani;
                            }
                        }
                    }
                }

                // Selecting a header or footer note appends its text to the print note with no
                // separator, e.g. "A" plus "B" gives "AB". Selecting a note again appends it
                // again.
                if (e.PropertyName == nameof(data.PoznamkaZahlavi) && data.PoznamkaZahlavi != null)
                {
                    data.PoznamkaTisk1 = data.PoznamkaTisk1 + data.PoznamkaZahlavi.Poznamka;
                }

                if (e.PropertyName == nameof(data.PoznamkaZapati) && data.PoznamkaZapati != null)
                {
                    data.PoznamkaTisk2 = data.PoznamkaTisk2 + data.PoznamkaZapati.Poznamka;
                }
                // Choosing a monthly record moves Mesic and then Rok to that record's period.
                if (e.PropertyName == nameof(data.AktualniMesicniUdaje) && data.AktualniMesicniUdaje != null)
                {
                    int mesicZamestnance = data.AktualniMesicniUdaje.Mesic;
                    int rokZamestnance = data.AktualniMesicniUdaje.Rok;
                    data.Mesic = mesicZamestnance;
                    data.Rok = rokZamestnance;
                }
                // When the period changes and both parts are positive, the current monthly record
                // is replaced by the one in MesicniUdaje for that year and month, unless it
                // already matches. If no such record exists, it becomes null; e.g. Rok 2024 and
                // Mesic 3 select the 2024/3 record.
                if (e.PropertyName == nameof(Zamestnanec.Mesic) && data.Rok > 0 && data.Mesic > 0)
                {
                    if( data.AktualniMesicniUdaje == null || data.AktualniMesicniUdaje.Mesic != data.Mesic || data.AktualniMesicniUdaje.Rok != data.Rok)
                    {
                        data.AktualniMesicniUdaje = data.MesicniUdaje.Where(x => x.Rok == data.Rok && x.Mesic == data.Mesic).FirstOrDefault();
                    }
                }
                // A year change, while Mesic is also positive, moves AktualniRocniUdaje to this
                // object's annual record for the new year, or to null if there is none.
                if (e.PropertyName == nameof(Zamestnanec.Rok) && data.Rok > 0 && data.Mesic > 0)
                {
                    if (data.AktualniMesicniUdaje == null || data.AktualniMesicniUdaje.Mesic != data.Mesic || data.AktualniMesicniUdaje.Rok != data.Rok)
                    {
                        data.AktualniMesicniUdaje = data.MesicniUdaje.Where(x => x.Rok == data.Rok && x.Mesic == data.Mesic).FirstOrDefault();
                    }
                    if (data.AktualniRocniUdaje == null || data.AktualniRocniUdaje.Rok != data.Rok)
                    {
                        data.AktualniRocniUdaje = data.RocniUdaje.Where(x => x.Zamestnanec == data && x.Rok == data.Rok).FirstOrDefault();
                    }
                }
                // Linking a concurrent employment copies PodepsalProhlaseniKDani from that
                // employment's annual record with the highest Rok into the current annual record.
                // The VydelecnaCinnost handler below repeats the same copy.
                if (e.PropertyName == nameof(data.SoubehZamestnani) && data.SoubehZamestnani != null && data.AktualniRocniUdaje != null)
                {
                    ZamestnanecRok rocniUdajeDalsihoZam = data.SoubehZamestnani.RocniUdaje.OrderByDescending(x=> x.Rok).FirstOrDefault();
                    if(rocniUdajeDalsihoZam != null)
                    {
                        data.AktualniRocniUdaje.PodepsalProhlaseniKDani = rocniUdajeDalsihoZam.PodepsalProhlaseniKDani;
                    }
                }
                // NaDobuUrcitou follows DobaUrcitaDo: any date sets it true, and null sets it
                // false.
                if(e.PropertyName == nameof(Zamestnanec.DobaUrcitaDo))
                {                    
                    if(data.DobaUrcitaDo != null)
                    {
                        data.NaDobuUrcitou = true;

                    }
                    else
                    {
                        data.NaDobuUrcitou= false;
                    }
                }

                if (e.PropertyName == nameof(Zamestnanec.VydelecnaCinnost))
                {
                    DateTime? KeDni = null;
                    // Clearing VydelecnaCinnost returns from OnChanged at once, so the second
                    // VydelecnaCinnost handler further down does not run either.
                    if (data.VydelecnaCinnost == null)
                        return;
                    // KeDni takes the first available of VypovedKeDni, DatumUkonceni and 31
                    // December of the DatumNastupu year; e.g. only DatumNastupu 2024-03-15 gives
                    // 2024-12-31. It stays null when DatumNastupu is DateTime.MinValue.
                    if(data.VypovedKeDni != null)
                    {
                        KeDni = data.VypovedKeDni.Value;
                    }
                    else if(data.DatumUkonceni != null)
                    {
                        KeDni = data.DatumUkonceni.Value;
                    }
                    else if (data.DatumNastupu > DateTime.MinValue)
                    {
                        KeDni = new DateTime(data.DatumNastupu.Year, 12, 31);
                    }
                    else
                    {
                        KeDni = null;
                    }

                    // Only new objects get these defaults: a leave basis on the annual card for
                    // the KeDni year, and a proposed OsobniCislo.
                    if (data.IsNew)
                    {
                        ZamestnanecRok rocniKarta = null;
                        if (KeDni != null)
                        {
                            rocniKarta = data.RocniUdaje.Where(x => x.Rok == KeDni.Value.Year).Select(x => x).ToList().FirstOrDefault();
                        }



                        // For codes DPP and DPČ with an annual card later than 2023, the basis
                        // comes from BLMzdy with 0 and the card's DovolenaTydny; for PRP it is set
                        // to 0. Other codes, or no card for that year, leave the card unchanged.
                        if (data.VydelecnaCinnost.Kod == "DPP" && rocniKarta != null && rocniKarta.Rok > 2023)
                        {
                            int narokNaDovolenou = BLMzdy.DejNarokNaDovolenouProDPPaDPC(0, (int)rocniKarta.DovolenaTydny);
                            rocniKarta.DovolenaNarokHodinZaklad = narokNaDovolenou;
                            
                        }
                        if (data.VydelecnaCinnost.Kod == "DPČ" && rocniKarta != null && rocniKarta.Rok > 2023)
                        {
                            int narokNaDovolenou = BLMzdy.DejNarokNaDovolenouProDPPaDPC(0, (int)rocniKarta.DovolenaTydny);
                            rocniKarta.DovolenaNarokHodinZaklad = narokNaDovolenou;
                        }

                        if (data.VydelecnaCinnost.Kod == "PRP" && rocniKarta != null)
                        {
                            rocniKarta.DovolenaNarokHodinZaklad = 0;
                        }

                        int CisloZamestnance = 0;

                        var query = data.DatovyProstor.Query<Zamestnanec>();
                        // A number is proposed only while OsobniCislo is still 0, so a number
                        // typed earlier is kept. DPP and DPČ take their maximum from their own
                        // pair, and any other code takes the maximum over PRP, JED, ČD and SPO.
                        if (!string.IsNullOrEmpty(data.VydelecnaCinnost?.Kod) && data.OsobniCislo == 0)
                        {
                            if(data.VydelecnaCinnost.Kod == "DPP" || data.VydelecnaCinnost.Kod == "DPČ")
                            {
                                // An empty group gives 0, which the fallback below handles.
                                CisloZamestnance = query.Where(zam => zam.VydelecnaCinnost.Kod == "DPP" || zam.VydelecnaCinnost.Kod == "DPČ").Max(zam => (int?)zam.OsobniCislo) ?? 0;
                            }
                            else
                             CisloZamestnance = query.Where(zam => zam.VydelecnaCinnost.Kod == "PRP" || zam.VydelecnaCinnost.Kod == "JED" || zam.VydelecnaCinnost.Kod == "ČD" || zam.VydelecnaCinnost.Kod == "SPO").Max(zam => (int?)zam.OsobniCislo) ?? 0;
                            

                            // test jestli existuje - a pokud ano tak najdi volné nejvyšší
                            bool jeVeFarme = uzitOsobniCislaVeFarme.Contains(CisloZamestnance + 1);
                            // The group maximum plus one is used unless the group is empty or that
                            // number is taken; then the overall maximum plus one is used, or 1
                            // when no numbers exist. E.g. a group maximum of 12 with 13 free gives
                            // 13; with 13 taken and an overall maximum of 40, it gives 41.
                            if (CisloZamestnance == 0 || jeVeFarme)
                            {
                                if(uzitOsobniCislaVeFarme.Count() == 0)
                                {
                                    CisloZamestnance = 0;
                                }
                                else
                                {
                                    CisloZamestnance = uzitOsobniCislaVeFarme.Max();
                                }
                            }
                            data.OsobniCislo = CisloZamestnance + 1;
                        }
                    }
                }
                // Any change to an end-related date recomputes the leave entitlement for the year
                // of that date. A cleared date falls back to the year of the current closing,
                // which is 0 when no closing exists, so no annual card matches.
                if(e.PropertyName == nameof(Zamestnanec.VypovedKeDni) || e.PropertyName == nameof(Zamestnanec.DatumUkonceni) || e.PropertyName == nameof(Zamestnanec.DobaUrcitaDo) 
                    || e.PropertyName == nameof(Zamestnanec.NaDobuUrcitou))
                {
                    // For a NaDobuUrcitou change these stay at 0 and the default DateTime, so the
                    // card lookup uses year 0, and the final else-if suppresses the missing-card
                    // message for that property.
                    int RokVystupu = 0;
                    DateTime datumProNarokNaDovolenou = new DateTime();
                    // A set date supplies both the year and the date. A cleared date takes 31
                    // December of the fallback year, e.g. 2024-12-31 for 2024, or the default
                    // DateTime when that year is 0.
                    if (e.PropertyName == nameof(Zamestnanec.VypovedKeDni))
                    {
                        if (data.VypovedKeDni != null)
                        {
                            RokVystupu = data.VypovedKeDni.Value.Year;
                            datumProNarokNaDovolenou = data.VypovedKeDni.Value;
                        }
                        else
                        {
                            RokVystupu = UzaverkaMezd.AktualniUzaverka?.Rok ?? 0;
                            datumProNarokNaDovolenou = RokVystupu > 0 ? new DateTime(RokVystupu, 12, 31) : new DateTime();
                        }
                    }
                    else if (e.PropertyName == nameof(Zamestnanec.DatumUkonceni))
                    {
                        if (data.DatumUkonceni != null)
                        {
                            RokVystupu = data.DatumUkonceni.Value.Year;
                            datumProNarokNaDovolenou = data.DatumUkonceni.Value;
                        }
                        else
                        {
                            RokVystupu = UzaverkaMezd.AktualniUzaverka?.Rok ?? 0;
                            datumProNarokNaDovolenou = RokVystupu > 0 ? new DateTime(RokVystupu, 12, 31) : new DateTime();
                        }
                    }
                    else if (e.PropertyName == nameof(Zamestnanec.DobaUrcitaDo))
                    {
                        if (data.DobaUrcitaDo != null)
                        {
                            RokVystupu = data.DobaUrcitaDo.Value.Year;
                            datumProNarokNaDovolenou = data.DobaUrcitaDo.Value;
                            data.NaDobuUrcitou = true;
                        }
                        else
                        {
                            RokVystupu = UzaverkaMezd.AktualniUzaverka?.Rok ?? 0;
                            datumProNarokNaDovolenou = RokVystupu > 0 ? new DateTime(RokVystupu, 12, 31) : new DateTime();
                            data.NaDobuUrcitou = false;
                        }
                    }
                    else if (e.PropertyName == nameof(Zamestnanec.NaDobuUrcitou))
                    {
                        // Switching NaDobuUrcitou off also clears DobaUrcitaDo; switching it on
                        // keeps the date.
                        if (data.NaDobuUrcitou == false)
                        {
                            data.DobaUrcitaDo = null;
                        }
                    }

                    // The annual card for RokVystupu decides the path. New objects with PRP get an
                    // entitlement for a period, and existing objects with PRP, DPČ or DPP get a
                    // leave statement shown to the user. New objects with DPP or DPČ get the
                    // BLMzdy figure for those codes.
                    ZamestnanecRok rocniUdaje = data.RocniUdaje.Where(x => x.Zamestnanec == data && x.Rok == RokVystupu).FirstOrDefault();
                    if (rocniUdaje != null && data.VydelecnaCinnost != null)
                    {
                        if (data.IsNew && data.VydelecnaCinnost.Kod == "PRP")
                        {
                            // The period end takes DatumUkonceni first, then VypovedKeDni, then
                            // DobaUrcitaDo, else 31 December of the current annual record's year.
                            DateTime dovolenaDo =
                                data.DatumUkonceni != null ? data.DatumUkonceni.Value :
                                (data.VypovedKeDni != null ? data.VypovedKeDni.Value :
                                (data.DobaUrcitaDo != null ? data.DobaUrcitaDo.Value : new DateTime(data.AktualniRocniUdaje.Rok, 12, 31)));
                            // The start is 1 January of Rok when employment began in an earlier
                            // year, otherwise DatumNastupu; e.g. DatumNastupu 2021-05-01 with Rok
                            // 2024 starts at 2024-01-01. The weekly load comes from the last entry
                            // of MesicniUdaje.
                            rocniUdaje.DovolenaNarokHodinZaklad = BLMzdy.DejNarokNaDovolenou(data.DatumNastupu.Year < data.Rok ? new DateTime(data.Rok, 1, 1) : data.DatumNastupu, dovolenaDo, (int)rocniUdaje.DovolenaTydny, data.MesicniUdaje.LastOrDefault().TydenniUvazek);
                        }
                        else
                        {
                            if (!data.IsNew && (data.VydelecnaCinnost.Kod == "PRP" || data.VydelecnaCinnost.Kod == "DPČ" || data.VydelecnaCinnost.Kod == "DPP"))
                            {
                                 
                                // The month is the closing month when RokVystupu is the closing
                                // year, 12 for an earlier year, and 0 for a later year or no
                                // closing, because comparisons with a null year are false. E.g.
                                // with closing 2024/5, exit 2024 gives 5, exit 2023 gives 12 and
                                // exit 2025 gives 0.
                                int mesicPracovniho = 0;
                                if (RokVystupu == UzaverkaMezd.AktualniUzaverka?.Rok)
                                {
                                    mesicPracovniho = UzaverkaMezd.AktualniUzaverka?.Mesic ?? 0;
                                }
                                else if(RokVystupu < UzaverkaMezd.AktualniUzaverka?.Rok)
                                {
                                    mesicPracovniho = 12;
                                }

                                // suma dovolena keDni = čistý nárok z evidence (rocniKarta a v něm dovolena keDni)
                                // převod dovolené = přenesená dovolena z roku před tímto výstupem - pokud je starší tak propadly - museli byt přeneseny hodiny do dalšiho roku (u výstupu nemusí být pokud se nestihly přenest)
                                // čerpání dovolené = nyní jsou v rocni karte zaevidovány celkem čerpane hod dovolene v roce výstupu, ale vyčerpaná dovolená se započítá teprve při uzávěrce daného obdobi(kdy se vydávají výplaty), 
                                // evidují se na měsíčním listu za danný měsíc
                                // zustatek dovolene = suma - krácení + převod - čerpání
                                BLMzdy.DovolenaZamestnance infoDovolené = BLMzdy.DejDovolenou(data, RokVystupu, mesicPracovniho);
                                // The template joins a plain string with interpolated ones. Braces
                                // are doubled in the interpolated parts so that placeholders 2 to
                                // 5 survive interpolation and are filled by string.Format below.
                                string zprava = "Nový nárok na dovolenou k {0:dd.MM.yyyy} je {1:F2} hodin. " +
                                    $"{Environment.NewLine}Krácení dovolené z důvodu nemocenské nebo NA je: {{2:F2}} hodin" +
                                    $"{Environment.NewLine}Převod dovolené {{3:F2}} hodin" +
                                    $"{Environment.NewLine}Čerpání dovolené {{4:F2}} hodin" +
                                    $"{Environment.NewLine}Zůstatek dovolené {{5:F2}} hodin"; ;

                                // The sixth value is DovolenaKeDni minus KraceniZaNemoc plus
                                // PrevodDovolene minus CerpaniDovolene; e.g. 160 - 8 + 16 - 40 =
                                // 128 hours. Only the entitlement and the reduction are stored on
                                // the card.
                                SupervisorCore.ShowDialogMessage(string.Format(zprava, datumProNarokNaDovolenou, infoDovolené.DovolenaKeDni,
                                                                infoDovolené.KraceniZaNemoc, infoDovolené.PrevodDovolene, infoDovolené.CerpaniDovolene,
                                                                infoDovolené.DovolenaKeDni - infoDovolené.KraceniZaNemoc + infoDovolené.PrevodDovolene - infoDovolené.CerpaniDovolene));

                                rocniUdaje.DovolenaNarokHodinZaklad = infoDovolené.DovolenaKeDni;
                                rocniUdaje.DovolenaNarokHodinSnizeni = infoDovolené.KraceniZaNemoc;                                
                            }
                            else
                            {
                                if(data.IsNew && (data.VydelecnaCinnost.Kod == "DPP" ||data.VydelecnaCinnost.Kod == "DPČ")) 
                                {
                                    // Both month counts stay 0 on this path, so every BLMzdy call
                                    // here gets 0 and the card's DovolenaTydny. The value stored
                                    // last comes from the call after the DPČ block.
                                    int prumerMesic = 0;
                                    int dohodaMesic = 0;
                                    if (data.VydelecnaCinnost.Kod == "DPČ")
                                    {
                                        // For DPČ the end date follows the same order as above,
                                        // and a start in an earlier year is moved to 1 January of
                                        // the end year.
                                        DateTime dohodaDo = data.DatumUkonceni != null ? data.DatumUkonceni.Value :
                                            (data.VypovedKeDni != null ? data.VypovedKeDni.Value :
                                            (data.DobaUrcitaDo != null ? data.DobaUrcitaDo.Value : new DateTime(data.AktualniRocniUdaje.Rok, 12, 31)));
                                        DateTime dohodaOd = data.DatumNastupu;
                                        if (dohodaOd > DateTime.MinValue)
                                        {
                                            if (dohodaOd.Year < dohodaDo.Year)
                                            {
                                                dohodaOd = new DateTime(dohodaDo.Year, 1, 1);
                                            }

                                            dohodaMesic = 0;
                                            int narokNaDovolenou = BLMzdy.DejNarokNaDovolenouProDPPaDPC(dohodaMesic, (int)rocniUdaje.DovolenaTydny);
                                            rocniUdaje.DovolenaNarokHodinZaklad = narokNaDovolenou;
                                        }
                                    }
                                        int narokNaDovolenouDPP = BLMzdy.DejNarokNaDovolenouProDPPaDPC(prumerMesic > 0 ? prumerMesic : dohodaMesic, (int)rocniUdaje.DovolenaTydny);
                                    rocniUdaje.DovolenaNarokHodinZaklad = narokNaDovolenouDPP;
                                }
                            }
                        }
                    }
                    else if(e.PropertyName != nameof(Zamestnanec.NaDobuUrcitou))
                    {
                        // Shown when no annual card matches RokVystupu or VydelecnaCinnost is
                        // null, except on NaDobuUrcitou changes.
                        SupervisorCore.ShowDialogMessage("Nenalezena roční karta.\nPro zadaný rok výstupu nelze zatím určit nárok na dovolenou.");
                    }
                }

                // For a new object with a current monthly record, both insurance flags are set
                // true and the social and health variants are chosen for PRP, DPČ and DPP; other
                // codes leave the record as it is.
                if (e.PropertyName == nameof(Zamestnanec.VydelecnaCinnost))
                {
                    if (data.IsNew)
                    {
                        var vydelecnaCinnost = data.VydelecnaCinnost;
                        if (vydelecnaCinnost != null && data.AktualniMesicniUdaje != null)
                        {
                            if (vydelecnaCinnost.Kod == "PRP")
                            {
                                data.AktualniMesicniUdaje.SocialniPojisteni = true;
                                data.AktualniMesicniUdaje.VariantaSP = VariantaSocialnihoPojisteniEnum.Nemocenské_a_důchodové;
                                data.AktualniMesicniUdaje.ZdravotniPojisteni = true;
                                data.AktualniMesicniUdaje.VariantaZP = VariantaZdravotnihoPojisteniEnum.Ze_všech_zdanitelných_příjmů;
                            }
                            else if (vydelecnaCinnost.Kod == "DPČ")
                            {
                                data.AktualniMesicniUdaje.SocialniPojisteni = true;
                                data.AktualniMesicniUdaje.VariantaSP = VariantaSocialnihoPojisteniEnum.Při_zam_malého_rozsahu_nad_limit;
                                data.AktualniMesicniUdaje.ZdravotniPojisteni = true;
                                data.AktualniMesicniUdaje.VariantaZP = VariantaZdravotnihoPojisteniEnum.Při_zam_malého_rozsahu_nad_limit;
                            }
                            else if (vydelecnaCinnost.Kod == "DPP")
                            {
                                data.AktualniMesicniUdaje.SocialniPojisteni = true;
                                data.AktualniMesicniUdaje.VariantaSP = VariantaSocialnihoPojisteniEnum.Při_DPP_nad_limit;
                                data.AktualniMesicniUdaje.ZdravotniPojisteni = true;
                                data.AktualniMesicniUdaje.VariantaZP = VariantaZdravotnihoPojisteniEnum.Při_DPP_nad_limit;
                            }

                        }
                    }
                    if(data.SoubehZamestnani != null && data.AktualniRocniUdaje != null)
                    {
                        ZamestnanecRok rocniUdajeDalsihoZam = data.SoubehZamestnani.RocniUdaje.OrderByDescending(x => x.Rok).FirstOrDefault();
                        if (rocniUdajeDalsihoZam != null)
                        {
                            data.AktualniRocniUdaje.PodepsalProhlaseniKDani = rocniUdajeDalsihoZam.PodepsalProhlaseniKDani;
                        }
                    }
                }

                if(e.PropertyName == nameof(data.DatumNastupu))
                {
                    // DatumNastupu and DatumVzniku fill each other. When one gets a year from 1900
                    // on while the other still has a year of 1900 or earlier, such as the default
                    // year 1, the other is copied. Once both years are after 1900, the mirrored
                    // handler stops copying.
                    if(data.DatumNastupu.Year >= 1900)
                    {
                        if(data.DatumVzniku.Year <= 1900)
                        {
                            data.DatumVzniku = data.DatumNastupu;
                        }
                    }
                }
                if (e.PropertyName == nameof(data.DatumVzniku))
                {
                    if (data.DatumVzniku.Year >= 1900)
                    {
                        if (data.DatumNastupu.Year <= 1900)
                        {
                            data.DatumNastupu = data.DatumVzniku;
                        }
                    }
                }
            }

            // Save checks run only when the data space's UrcujiciTypDatLogiky is Zamestnanec. Each
            // failing check overwrites e.Error, so the latest one wins; e.g. OsobniCislo 0 on a
            // new object without VydelecnaCinnost reports the missing VydelecnaCinnost.
            if (e.Reason == IAXObjectChangedReasonEnum.SaveChanges && DatovyProstor.UrcujiciTypDatLogiky == typeof(Zamestnanec))
            {
                string warnMessage = "";
                // Deletes new Osoba objects pending save that are not this object's Osoba, such as
                // one created on New and then replaced. The list is copied with ToList before any
                // Delete runs.
                foreach (Osoba osoba in data.DatovyProstor.GetObjectsToSave<Osoba>().ToList())
                {
                    if (osoba.IsNew && data.Osoba != osoba)
                    {
                        osoba.Delete();
                    }
                }
                // Sets the back-reference only when it is empty, so an Osoba already pointing to
                // another Zamestnanec keeps that link.
                if(data.Osoba != null && data.Osoba.Zamestnanec == null)
                {
                    data.Osoba.Zamestnanec = data;
                }
                // With NaDobuNeurcitou false, DobaUrcitaDo must be set and must differ from
                // DateTime.MinValue.
                if(data.NaDobuNeurcitou == false && (data.DobaUrcitaDo == null || data.DobaUrcitaDo.Value == DateTime.MinValue))
                {
                    e.Error = "Nezadána doba určitá do";
                }
                // Duplicates are rejected only for new objects, using the list read at the start
                // of the call.
                if(data.IsNew && uzitOsobniCislaVeFarme.Contains(data.OsobniCislo))
                {
                    e.Error = $"Zaměstnanec s osobním číslem {data.OsobniCislo} již existuje.";
                }
                if(data.OsobniCislo <= 0)
                {
                    e.Error = "Nezadáno osobní číslo";
                }
                // Only the first missing item among surname, first name, DatumNastupu and birth
                // date is reported. DatumNastupu is checked only for new objects, and the birth
                // date only for a new Osoba.
                if(data.Osoba != null)
                {
                    if (string.IsNullOrWhiteSpace(data.Osoba.Prijmeni))
                        e.Error = "Nezadáno příjmení zaměstnance";
                    else if (string.IsNullOrWhiteSpace(data.Osoba.Jmeno))
                        e.Error = "Nezadáno jméno zaměstnance";
                    else if (data.IsNew && data.DatumNastupu.Year <= 1900)
                        e.Error = "Chybné datum nástupu do zaměstnání";
                    else if (data.Osoba.IsNew && data.Osoba.DatumNarozeni == null)
                        e.Error = "Nezadáno datum narození zaměstnance";
                }
                else
                {
                    e.Error = "Neočekávaná chyba - chybí osoba zaměstnance";
                }
                if(data.IsNew)
                {
                    var maVydelecnouCinnost = data.VydelecnaCinnost;
                    if (maVydelecnouCinnost != null)
                    {
                        if (maVydelecnouCinnost.Kod == "PRP" && data.AktualniMesicniUdaje != null && !data.AktualniMesicniUdaje.SocialniPojisteni)
                        {
                            warnMessage += $"Pracovní poměr x Nazakládá účast na soc.pojištění{Environment.NewLine}";
                        }
                        if (maVydelecnouCinnost.Kod == "PRP" && data.AktualniMesicniUdaje != null && !data.AktualniMesicniUdaje.ZdravotniPojisteni)
                        {
                            warnMessage += $"Pracovní poměr x Nazakládá účast na zdr.pojištění.{Environment.NewLine}";
                        }
                        // A health insurance flag without ZdravotniPojistovna blocks saving for
                        // PRP and only adds a warning for other codes.
                        if (data.AktualniMesicniUdaje != null && data.AktualniMesicniUdaje.ZdravotniPojisteni && data.AktualniMesicniUdaje.ZdravotniPojistovna == null)
                        {
                            if(maVydelecnouCinnost.Kod == "PRP")
                            {
                                e.Error = "Nezadána zdravotní pojišťovna";
                            }
                            else
                            {
                                warnMessage += $"Nezadána zdravotní pojišťovna.{Environment.NewLine}";
                            }
                        }
                    }
                    else
                    {
                        e.Error = "Nezadán pracovní poměr";
                    }
                }
                // Warnings are offered only for new objects that have no error so far. Only the
                // answer No turns them into the error; Yes and Cancel let the save continue.
                if (e.Error == null && !string.IsNullOrWhiteSpace(warnMessage) 
                    && data.IsNew
                    && SupervisorCore.ShowDialogMessage($"{warnMessage}{Environment.NewLine}Přesto uložit?",
                    "Ověřte správnost", SupervisorCore.AXDialogButtons.YesNoCancel, SupervisorCore.AXDialogIcons.Question) == SupervisorCore.AXDialogResultEnum.No)
                {
                    e.Error = warnMessage;
                }
            }
        }

        /// <summary>
        /// Builds a new collection on each read, naming the properties that the PropertyChanged
        /// branches of OnChanged test.
        /// </summary>
        public override Collection<string> PropertiesToValidate
        {
            get
            {
                return new Collection<string>()
                {
                    nameof(Zamestnanec.OsobniCislo),
                    nameof(Zamestnanec.Osoba),
                    nameof(Zamestnanec.PoznamkaZahlavi),
                    nameof(Zamestnanec.PoznamkaZapati),
                    nameof(Zamestnanec.AktualniMesicniUdaje),
                    nameof(Zamestnanec.Mesic),
                    nameof(Zamestnanec.Rok),
                    nameof(Zamestnanec.NaDobuUrcitou),
                    nameof(Zamestnanec.DobaUrcitaDo),
                    nameof(Zamestnanec.SoubehZamestnani),
                    nameof(Zamestnanec.VydelecnaCinnost),
                    nameof(Zamestnanec.DatumNastupu),
                    nameof(Zamestnanec.DatumUkonceni),
                    nameof(Zamestnanec.VypovedKeDni),
                    nameof(Zamestnanec.ManzelkaAdresaStejna),
                    nameof(Zamestnanec.MistoVykonuUvedeneVPracovniSmlouve)
                };
            }
        }


        /// <summary>
        /// Returns the hours worked beyond the fund for the Osoba of zamestnanec, from the first
        /// day of keDni's month through keDni; a null zamestnanec gives zero. It opens its own
        /// session and disposes of it before returning.
        /// </summary>
        public static TimeSpan Nadpracovano(Zamestnanec zamestnanec, DateTime keDni, bool zahrniJizPrevedene = true)
        {
            if (zamestnanec == null)
                return new TimeSpan();
            using (Session session = SupervisorCore.GetSession())
            {
                // A shift counts when ZakladniDobaOd lies between the first of the month and keDni
                // inclusive, so with keDni at midnight, a shift starting later that day is left
                // out.
                var prvniho = new DateTime(keDni.Year, keDni.Month, 1);
                var smeny = session.Query<PracovniSmena>().Where(s => s.Subjekt.Oid == zamestnanec.Osoba.Oid && s.ZakladniDobaOd >= prvniho && s.ZakladniDobaOd <= keDni);
                TimeSpan docasnaCinnost = TimeSpan.Zero;
                TimeSpan mlusKvuliSmene = TimeSpan.Zero;

                foreach (PracovniSmena s in smeny)
                {
                    // Adds each shift's DenniFond as hours to the fund and its VykaznoBezNV to the
                    // reported time.
                    mlusKvuliSmene += TimeSpan.FromHours((double)s.DenniFond);
                    docasnaCinnost += s.VykaznoBezNV;
                }

                // The previous month comes from the day before the first, so January 2024 looks up
                // December 2023. The current month's record is read only when zahrniJizPrevedene
                // is true.
                ZamestnanecMesic mesicniZaznamPredchozi = session.Query<ZamestnanecMesic>().FirstOrDefault(z => z.Zamestnanec.Oid == zamestnanec.Oid && z.Mesic == prvniho.AddDays(-1).Month && z.Rok == prvniho.AddDays(-1).Year);
                ZamestnanecMesic mesicniZaznamUdaj = zahrniJizPrevedene ? session.Query<ZamestnanecMesic>().FirstOrDefault(z => z.Zamestnanec.Oid == zamestnanec.Oid && z.Mesic == prvniho.Month && z.Rok == prvniho.Year) : null;


                // The balance is fund minus reported time, plus this month's PrevodHodin, minus
                // last month's, then negated. E.g. a fund of 160 h, 170 h reported, 0 h this month
                // and 5 h last month give -15 h, which is returned as 15 h.
                TimeSpan result = (mlusKvuliSmene - docasnaCinnost) + (mesicniZaznamUdaj == null ? TimeSpan.Zero : mesicniZaznamUdaj.PrevodHodin) - (mesicniZaznamPredchozi == null ? TimeSpan.Zero : mesicniZaznamPredchozi.PrevodHodin);
                result = result.Negate();

                return result;
            }
        }
    }
}
