/*
 * Builds one employee's wage-document groups for a month from recorded work, sickness periods,
 * public holidays and bonus entries. It first creates one DenSichtovnice per calendar day of the
 * document's Rok and Mesic. It then fills those days with the employee's PohybPrace records
 * grouped by date, the sickness periods overlapping the month and the holidays. Next it walks the
 * days and adds one SkupinaMzdovehoDokladu per work record, picking a MzdovyFormular by the
 * record's work code and the employee's monthly salary, and finally adds one group per bonus
 * entry. Change events of doklad.Skupiny are suspended around these additions and resumed at the
 * end.
 */
using System;
using System.Linq;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{
    /// <summary>
    /// Mzdový doklad
    /// </summary>
    public partial class MzdovyDokladValidace : DokladValidace<MzdovyDoklad>
    {

        /// <summary>
        /// Generuje základní doklad podle výpočtového plánu
        /// </summary>
        public virtual void NactiZakladniMzduPodleVPPoDnech(MzdovyDoklad doklad, Zamestnanec zamestnanec, ref string chyba)
        {
            // Both checks return before SuspendChangedEvents is called, so an early exit leaves
            // the document unchanged and reports the reason only through chyba.
            if (doklad.DatovyProstor.ReadOnly)
            {
                chyba = "Doklad není ve stavu editace";
                return;
            }
            // The employee is fetched again through the document's own session, so the object
            // assigned to doklad and to each group belongs to the same XPO session as the
            // document.
            Zamestnanec zam = doklad.Session.GetObjectByKey<Zamestnanec>(zamestnanec.Oid);

            if (zam.AktualniMesicniUdaje == null)
            {
                chyba = "Chybí mzdové údaje zaměstnance";
                return;
            }
            // Events stay suspended while the groups are added below; the matching
            // ResumeChangedEvents is the last call of the method.
            doklad.Skupiny.SuspendChangedEvents();
            doklad.Zamestnanec = zam;
            // Every form used later is resolved once here by its Kod, rather than being looked up
            // again for each record inside the loops.
            var formulareIndex = new UniqueCaseInsensitiveIndex<MzdovyFormular>(doklad.Session, x => x.Kod);
            MzdovyFormular formularVybuso = formulareIndex.Find("HVP");
            MzdovyFormular formularMzdaPrace = formulareIndex.Find("MVP");
            MzdovyFormular formularDovolena = formulareIndex.Find("DVP");
            MzdovyFormular formularNemocenska = formulareIndex.Find("N");
            MzdovyFormular formularOcrLety = formulareIndex.Find("OCR");
            MzdovyFormular formularSHM = formulareIndex.Find("SHM");
            MzdovyFormular formularSMM = formulareIndex.Find("SMM");
            MzdovyFormular formularPrekazkaKoure = formulareIndex.Find("PK");
            MzdovyFormular formularDoba = formulareIndex.Find("DO");
            MzdovyFormular formularOstatni = formulareIndex.Find("NM");
            MzdovyFormular formularOdmeny = formulareIndex.Find("ODM");
            // A positive monthly salary selects the MVP and SMM forms below; otherwise the HVP and
            // SHM forms are used.
            bool maMzducrozpisu = false;
            if (zamestnanec.AktualniMesicniUdaje.MesicniMzda > 0)
            {
                maMzducrozpisu = true;
            }
            DateTime datumOd = new DateTime(doklad.Rok, doklad.Mesic, 1);
            // The month is the closed range from its first to its last day. For Rok 2024 and Mesic
            // 2, datumDo is 1 March minus one day, which is 29 February, so pocetDniVMesici is 29.
            DateTime datumDo = datumOd.AddMonths(1).AddDays(-1);
            // Bonus entries for the month are read once and used twice: per work record to look up
            // PremieProcent by Zakazka, and at the end to create the bonus groups.
            var odmeny = doklad.Session.Query<ZamestnanecOdmeny>().Where(odm => odm.Zamestnanec == zamestnanec && odm.Rok == doklad.Rok && odm.Mesic == doklad.Mesic).ToList();
            // 1. Vytvoříme pole pro všechny dny v měsíci

            int pocetDniVMesici = (datumDo - datumOd).Days + 1;
            DenSichtovnice[] denSichtovniceArray = new DenSichtovnice[pocetDniVMesici];
            for (int i = 0; i < pocetDniVMesici; i++)
            {
                denSichtovniceArray[i] = new DenSichtovnice();

                DateTime e = datumOd.AddDays(i);
                denSichtovniceArray[i].Datum = e;
                // Saturdays and Sundays start as Volno and every other day as PracovniDen;
                // holidays are applied later in step 4.
                if (e.DayOfWeek == DayOfWeek.Saturday || e.DayOfWeek == DayOfWeek.Sunday)
                {
                    denSichtovniceArray[i].TypSmeny = TypSmenyZakladniDokladEnum.Volno;
                }
                else
                {
                    denSichtovniceArray[i].TypSmeny = TypSmenyZakladniDokladEnum.PracovniDen;
                }
            }


            // Records are grouped by calendar date, so all records of one day end up together in
            // that day's Pohybyprace list.
            var query = from pohyb in doklad.Session.Query<PohybPrace>()
                        where pohyb.Datum.Year == doklad.Rok && pohyb.Datum.Month == doklad.Mesic
                                                                    && pohyb.Zamestnanec.Oid == zamestnanec.Oid
                        group pohyb by pohyb.Datum.Date into newGroup
                        orderby newGroup.Key
                        select newGroup;
            // 2. Načteme záznamy a rozdělíme je do sloupců dle data
            foreach (var grp in query)
            {

                DateTime den = grp.Key;
                // grp.Key is a date with no time part, so it matches the midnight Datum values
                // given to the array entries above.
                DenSichtovnice denSichtovnice = denSichtovniceArray.Where(x => x.Datum == den).First();

                if (denSichtovnice != null)
                {
                    denSichtovnice.Pohybyprace = grp.ToList();
                }
                else
                {
                    throw new Exception("Neočekávaná chyba");
                }
            }



            // 3. Načteme nemocenské a naplníme jím dny
            var value = doklad.Session.Query<ZamestnanecNemocenska>().Where(x => x.Datum <= datumDo && (x.DatumDo >= datumOd || x.DatumDo == null) && x.Zamestnanec.Oid == zam.Oid);

            // A sickness period overlaps the month when it starts on or before the last day and
            // either ends on or after the first day or has no end.
            foreach (ZamestnanecNemocenska nem in value)
            {
                DateTime od = nem.Datum;
                // Clipping to the month keeps the day loop inside the array. For example, a
                // sickness from 20 January with no DatumDo, processed for February 2024, marks 1
                // to 29 February.
                if (od < datumOd)
                {
                    od = datumOd;
                }
                DateTime dn = nem.DatumDo ?? datumDo;
                if (dn > datumDo)
                {
                    dn = datumDo;
                }

                for (DateTime den = od; den <= dn; den = den.AddDays(1))
                {
                    DenSichtovnice den2 = denSichtovniceArray.Where(x => x.Datum == den).First();
                    if (den2 != null)
                    {
                        // Each covered day keeps a reference to its sickness period, so NEM and
                        // OSE groups created later for that day can link to it.
                        den2.Kod = "N";
                        den2.Nemocenska = nem;
                    }
                    else
                    {
                        throw new Exception("Neočekávaná chyba");
                    }
                }
            }
            // 4. Státní svátky připadající na pracovní den označíme jako svátek
            DateTime[] svatky = doklad.Session.Query<StatniSvatek>().Where(x => x.Datum >= datumOd && x.Datum <= datumDo).Select(x => x.Datum).ToArray();
            for (int x = 0; x < svatky.Length; x++)
            {
                DateTime dateSvatek = svatky[x];
                DenSichtovnice den2 = denSichtovniceArray.Where(x => x.Datum == dateSvatek).First();

                if (den2 != null)
                {
                    // Only holidays on a weekday become Svatek; a holiday on a weekend stays
                    // Volno, and that difference matters for the SVA rule below.
                    if (den2.TypSmeny == TypSmenyZakladniDokladEnum.PracovniDen)
                    {
                        den2.TypSmeny = TypSmenyZakladniDokladEnum.Svatek;
                    }
                }
                else
                {
                    throw new Exception("Neočekávaná chyba");
                }

            }

            // Days are visited in date order and their records in list order, so groups are added
            // to doklad.Skupiny chronologically.
            foreach (DenSichtovnice den in denSichtovniceArray)
            {
                foreach (PohybPrace pohypPrace in den.Pohybyprace)
                {

                    SkupinaMzdovehoDokladu skupinaF;
                    // Every record gets its own one-day group. A record whose work code matches
                    // none of the branches below still gets a group with its date and Zakazka, but
                    // no form.
                    skupinaF = new SkupinaMzdovehoDokladu(doklad.Session);
                    doklad.Skupiny.Add(skupinaF);
                    skupinaF.Zamestnanec = zam;
                    skupinaF.DatumOD = den.Datum;
                    skupinaF.DatumDO = den.Datum;
                    if (pohypPrace.Prace?.Kod == "SVA")
                    {
                        // For SVA, a zero-hour record on a Volno day uses the PK form. The same
                        // record on a weekday holiday, which is now Svatek, falls through to SMM
                        // or SHM.
                        if (pohypPrace.Hodin == 0d && den.TypSmeny == TypSmenyZakladniDokladEnum.Volno)
                        {
                            skupinaF.Formular = formularPrekazkaKoure;

                        }
                        else if (maMzducrozpisu)
                        {
                            skupinaF.Formular = formularSMM;
                        }
                        else
                        {
                            skupinaF.Formular = formularSHM;
                        }
                    }
                    else if (pohypPrace.Prace?.Kod == "VIK")
                    {
                        skupinaF.Formular = formularPrekazkaKoure;
                    }
                    else if (pohypPrace.Prace?.Kod == "PRA" || pohypPrace.Prace?.Kod == "D" || pohypPrace.Prace?.Kod == "P")
                    {

                        // These hold the fixed 4 hours split off D or P records, which are written
                        // to rows 3 and 4 respectively.
                        decimal zz4hodiny = 0;
                        decimal zz5hodiny = 0;
                        if (maMzducrozpisu)
                        {
                            skupinaF.Formular = formularMzdaPrace;

                            // jednotky 
                            MzdovaSlozka radek1 = skupinaF?.Radky?.FirstOrDefault(x => x.RadekFormulare.Radek == 1);
                            if (radek1 != null)
                            {
                                radek1.Dny = 1;
                                // A break is deducted first: 1 hour from 12 hours up, 0.5 hour
                                // above 4 hours, and nothing at 4 or less. Example: a D record of
                                // 13 hours gives 12, then 8 on row 1 and 4 on row 3; a PRA record
                                // of 8 hours gives 7.5.
                                decimal ssh = Convert.ToDecimal(pohypPrace.Hodin);
                                if (ssh >= 12)
                                {
                                    ssh -= 1;
                                }
                                else if (ssh > 4)
                                {
                                    ssh -= 0.5m;
                                }
                                if (pohypPrace.Prace?.Kod == "D") // z dodreveny je bez prěstávky
                                {
                                    ssh -= 4;
                                    zz4hodiny = 4;
                                }
                                if (pohypPrace.Prace?.Kod == "P") // z přesčasu je bez prěstávky
                                {
                                    ssh -= 4;
                                    zz5hodiny = 4;
                                }

                                // When the result is zero or negative, as with a P record of 3
                                // hours giving -1, row 1 keeps whatever Hodiny it had and only Dny
                                // is set.
                                if (ssh > 0)
                                {
                                    radek1.Hodiny = ssh;
                                }

                            }
                            // The first bonus entry with the same Zakazka supplies the percentage;
                            // without one, row 2 gets 0.
                            var s = odmeny.Where(x => x.Zakazka == pohypPrace.Zakazka).FirstOrDefault();
                            decimal zzOdmeny = 0;
                            if (s != null)
                            {

                                zzOdmeny = s.PremieProcent;
                            }


                            radek1 = skupinaF?.Radky?.FirstOrDefault(x => x.RadekFormulare.Radek == 2);
                            if (radek1 != null)
                            {
                                radek1.Mnozstvi = zzOdmeny;
                            }

                            if (zz4hodiny > 0)
                            {
                                radek1 = skupinaF?.Radky?.FirstOrDefault(x => x.RadekFormulare.Radek == 3);

                                if (radek1 != null)
                                {
                                    radek1.Hodiny = zz4hodiny;
                                }
                            }
                            if (zz5hodiny > 0)
                            {
                                radek1 = skupinaF?.Radky?.FirstOrDefault(x => x.RadekFormulare.Radek == 4);

                                if (radek1 != null)
                                {
                                    radek1.Hodiny = zz5hodiny;
                                }
                            }
                        }
                        else
                        {
                            // This branch repeats the MVP steps on the HVP form, except that row 1
                            // hours are floored at zero rather than left unset.
                            skupinaF.Formular = formularVybuso;
                            // jednotky 
                            var radek1 = skupinaF?.Radky?.FirstOrDefault(x => x.RadekFormulare.Radek == 1);
                            if (radek1 != null)
                            {
                                radek1.Dny = 1;
                                decimal ssh = Convert.ToDecimal(pohypPrace.Hodin);
                                if (ssh >= 12)
                                {
                                    ssh -= 1;
                                }
                                else if (ssh > 4)
                                {
                                    ssh -= 0.5m;
                                }
                                if (pohypPrace.Prace?.Kod == "D") // z dodreveny je bez prěstávky
                                {
                                    ssh -= 4;
                                    zz4hodiny = 4;
                                }
                                if (pohypPrace.Prace?.Kod == "P") // z přesčasu je bez prěstávky
                                {
                                    ssh -= 4;
                                    zz5hodiny = 4;
                                }

                                // Example: a P record of 3 hours gives -1, which is written as 0.
                                radek1.Hodiny = Math.Max(ssh, 0);


                            }
                            var s = odmeny.Where(x => x.Zakazka == pohypPrace.Zakazka).FirstOrDefault();
                            decimal zzOdmeny = 0;
                            if (s != null)
                            {

                                zzOdmeny = s.PremieProcent;
                            }


                            radek1 = skupinaF?.Radky?.FirstOrDefault(x => x.RadekFormulare.Radek == 2);
                            if (radek1 != null)
                            {
                                radek1.Mnozstvi = zzOdmeny;
                            }

                            if (zz4hodiny > 0)
                            {
                                radek1 = skupinaF?.Radky?.FirstOrDefault(x => x.RadekFormulare.Radek == 3);

                                if (radek1 != null)
                                {
                                    radek1.Hodiny = zz4hodiny;
                                }
                            }
                            if (zz5hodiny > 0)
                            {
                                radek1 = skupinaF?.Radky?.FirstOrDefault(x => x.RadekFormulare.Radek == 4);

                                if (radek1 != null)
                                {
                                    radek1.Hodiny = zz5hodiny;
                                }
                            }
                        }
                    }
                    else if (pohypPrace.Prace?.Kod == "PRP" || pohypPrace.Prace?.Kod == "SKO")
                    {
                        skupinaF.Formular = formularOstatni;
                        // PRP and SKO mark one day on row 5 of the NM form, while PAR marks one
                        // day on row 1 of the same form.
                        var radek5 = skupinaF?.Radky?.FirstOrDefault(x => x.RadekFormulare.Radek == 5);

                        if (radek5 != null)
                        {
                            radek5.Dny = 1;
                        }

                    }
                    else if (pohypPrace.Prace?.Kod == "PAR")
                    {
                        skupinaF.Formular = formularOstatni;
                        var radek1 = skupinaF?.Radky?.FirstOrDefault(x => x.RadekFormulare.Radek == 1);

                        if (radek1 != null)
                        {
                            radek1.Dny = 1;
                        }
                    }
                    else if (pohypPrace.Prace?.Kod == "DOV")
                    {
                        skupinaF.Formular = formularDovolena;
                    }
                    else if (pohypPrace.Prace?.Kod == "NEM")
                    {
                        skupinaF.Formular = formularNemocenska;
                        // den.Nemocenska is assigned only on days covered by a sickness period in
                        // step 3.
                        skupinaF.Nemocenska = den.Nemocenska;
                    }
                    else if (pohypPrace.Prace?.Kod == "OSE")
                    {
                        skupinaF.Formular = formularOcrLety;
                        skupinaF.Nemocenska = den.Nemocenska;
                    }
                    // Zakazka is copied for every record, whatever its work code.
                    skupinaF.Zakazka = pohypPrace.Zakazka;

                }
            }
            // Entries where both amounts are zero or less produce no group. For example, Odmena1
            // 1500 and Odmena2 500 give Castka 2000 on row 1. Unlike the daily groups, these
            // groups get no DatumOD or DatumDO here.
            foreach (ZamestnanecOdmeny odmena in odmeny.Where(x => x.Odmena1 > 0 || x.Odmena2 > 0))
            {
                SkupinaMzdovehoDokladu skupinaF;
                skupinaF = new SkupinaMzdovehoDokladu(doklad.Session);
                doklad.Skupiny.Add(skupinaF);
                skupinaF.Zamestnanec = zam;
                skupinaF.Formular = formularOdmeny;

                decimal o = odmena.Odmena1 + odmena.Odmena2;
                // jednotky 
                MzdovaSlozka radek1 = skupinaF?.Radky?.FirstOrDefault(x => x.RadekFormulare.Radek == 1);
                if (radek1 != null)
                {
                    radek1.Castka = o;
                }

                skupinaF.Zakazka = odmena.Zakazka;
            }

            SupervisorCore.HideWaitForm();
            // Events resume only after every group and its rows have been filled.
            doklad.Skupiny.ResumeChangedEvents();
        }
    }
}
