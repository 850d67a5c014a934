#region pouzite NameSpace
using System;
using System.Collections.Generic;
using System.Linq;

using Torravio.Framework;

using DevExpress.Xpo;

#endregion

namespace Alvilia.Aplikace {
    // *************************************************************************************
    // *** Třída obsluhující přímo tabulku v DB
    // *************************************************************************************
    public partial class DodaciList : Doklad {
        #region Nedělené parametry

        #endregion

        #region Konstruktory třídy

        #endregion

        #region Destruktory třídy

        #endregion

        #region Chráněné a privátní metody

        #endregion

        #region Chráněné a privátní parametry

        #endregion

        #region Virtuální metody třídy

        #endregion

        #region Asociace třídy

        #endregion

        #region Public chování třídy

        /// <summary>
        /// Builds the payment-settlement entries of this document and returns true when every step
        /// succeeded. Error text goes into chyby, mostly appended. It needs an accounting month
        /// covering Datum, and each payment needs a payment type whose receivable account is set.
        /// </summary>
        public bool ZuctujPlatby(ref string chyby) {
            bool ret = true;

            // Compares dates without time and takes the first monthly-turnover month whose
            // DatumOd..DatumDo range contains the document date. Every entry created below is
            // assigned to this month.
            var mesic = Session.Query<UcetniMesic>().Where(x => x.DatumOd.Date <= this.Datum.Date && x.DatumDo.Date >= this.Datum.Date && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat).FirstOrDefault();

            // Fails before any entry is created, so the finally block has nothing to delete.
            if (mesic == null) {
                chyby += $"Nenalezeno účetní období pro datum {Datum}";
                return false;
            }

            Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);
            // Holds the payment-side debit entries, or the single zero entry. The finally block
            // deletes exactly these entries whenever the method does not reach its successful end.
            List<UcetniZapis> ucetniZapisy = new List<UcetniZapis>();
            // Stays false on early returns and exceptions, and is set to ret only at the end. It
            // decides whether the finally block deletes the collected entries.
            Boolean zmaz = false;
            try {

                // Max over int? gives null on an empty collection, so numbering starts at 0. With
                // existing records 3 and 7 the next record becomes 8.
                int cisloZapisu = UcetniZapisy.Max(x => (int?)x.Zapis).GetValueOrDefault();
                // Set to the receivable account of the last cash payment. It is used as the credit
                // account of the advance-deduction header further down.
                Ucet ucetZalohy = null;

                // Running total of all payment debits. It is compared with the document total and
                // reused in the final balancing step.
                decimal platby = 0m;

                decimal castkaTrzbaValCelkem = 0m;

                // A failing payment only records an error and continues, so every payment is
                // checked before the method returns false.
                foreach (PlatbaProdejky pro in Platby) {
                    #region Pohledavka
                    Decimal castkaPlatby = 0m;
                    if (pro.Druh == null) {
                        chyby = "Interní chyba - chybí druh platby";
                        ret = false;
                        continue;
                    }
                    Ucet ucetPohledavky = pro.Druh.UcetPohledavky;
                    if (ucetPohledavky == null) {
                        chyby += "Interní chyba - chybí účet u druhu platby hotově";
                        ret = false;
                        continue;
                    }
                    // The payment is taken in national-currency amount.
                    castkaPlatby = pro.CastkaNarMena;

                    // A cash payment also carries the advance deduction. With 800 paid in cash and
                    // 200 deducted, the debit is 1000; the 200 is credited back on the same
                    // account by the advance header later.
                    if (pro.Druh.Platidlo == SystemoveDruhyPlatbyEnum.Hotovost) {
                        castkaPlatby += CastkaOdpocetZalohy;
                        ucetZalohy = ucetPohledavky;
                    }

                    // Zero payments create no entry, but they can still set ucetZalohy above.
                    if (castkaPlatby != 0m) {
                        PolozkaSaldokonta ps = null;
                        // A payment on a saldo account must point to its saldo item through
                        // PohybSalda, otherwise the entry could not be matched.
                        if (ucetPohledavky.JeSaldokontni) {
                            if (pro.PohybSalda == null || pro.PohybSalda.PolozkaSalda == null) {
                                chyby += "Interní chyba - chybí saldokontní položka platby hotově";
                                ret = false;
                                continue;
                            }
                            else {
                                ps = pro.PohybSalda.PolozkaSalda;
                            }
                        }

                        UcetniZapis UcetniZapisPlatba = new UcetniZapis(DatovyProstor);
                        UcetniZapisPlatba.Datum = Datum;
                        UcetniZapisPlatba.UcetniMesic = mesic;
                        UcetniZapisPlatba.Ucet = ucetPohledavky;

                        UcetniZapisPlatba.PolozkaSalda = ps;
                        UcetniZapisPlatba.Strana = StranaObratuUctuEnum.MD;
                        UcetniZapisPlatba.Mena = Mena;
                        UcetniZapisPlatba.KurzMeny = KurzMeny;
                        // Both the currency amount and the national amount get the same national
                        // value.
                        UcetniZapisPlatba.Castka = castkaPlatby;
                        UcetniZapisPlatba.CastkaKC = castkaPlatby;
                        UcetniZapisPlatba.Poznamka = string.Format("Platba prodejky č. {0}", Cislo);

                        ucetniZapisy.Add(UcetniZapisPlatba);

                        platby += castkaPlatby;
                    }
                    #endregion
                }

                // Stops after all payments are checked if any of them failed; entries already
                // collected are deleted in finally.
                if (!ret)
                    return false;

                // The payments must match to the cent. For example, 1000 net + 210 VAT + 0.40
                // rounding requires the payments to total exactly 1210.40.
                decimal castkaKPlatbe = CastkaBezDPH + CastkaDPH + CastkaZaokrouhleni;
                if (platby != castkaKPlatbe) {
                    chyby += string.Format("Nesouhlasí částky platby {0:C} na částku tržby {1:C}", platby, castkaKPlatbe);
                    return false;
                }

                // A zero-total document with no payments still gets one zero entry on the linking
                // account from settings. This way a header exists for the revenue lines.
                if (ucetniZapisy.Count == 0) {
                    if (castkaKPlatbe == 0m) {
                        string KodSpojovaciho  = SupervisorKlasikCore.Nastaveni.KodSpojovacihoUctuPlatbyProdejek;
                        Ucet ucet = null;
                        if (!string.IsNullOrWhiteSpace(KodSpojovaciho))
                            ucet = Ucet.DejUcetPodleKodu(KodSpojovaciho, DatovyProstor);
                        if (ucet == null) {
                            chyby += "Chybí spojovací účet pro rozpis plateb";
                            return false;
                        }

                        UcetniZapis platba = new UcetniZapis(DatovyProstor);
                        platba.Datum = Datum;
                        platba.UcetniMesic = mesic;
                        platba.Ucet = ucet;
                        platba.Strana = StranaObratuUctuEnum.MD;
                        platba.Mena = Mena;
                        platba.KurzMeny = KurzMeny;
                        platba.Castka = 0m;
                        platba.CastkaKC = 0m;
                        platba.Poznamka = String.Format("Proúčtování tržby +-0");

                        ucetniZapisy.Add(platba);
                    }
                    else {
                        chyby += "Chybí rozpis plateb pro doklad";
                        return false;
                    }

                }

                UcetniZapis ModryPlatby;

                // With one payment entry, that entry becomes the header of a new record, and the
                // revenue and VAT lines are added under it.
                if (ucetniZapisy.Count == 1) {
                    ModryPlatby = ucetniZapisy[0];
                    cisloZapisu += 1;
                    ModryPlatby.Zapis = cisloZapisu;
                    ModryPlatby.Radek = 0;
                    UcetniZapisy.Add(ModryPlatby);
                }
                else {
                    var KodSpojovacihoP = SupervisorKlasikCore.Nastaveni.KodSpojovacihoUctuPlatbyProdejek;
                    if (string.IsNullOrWhiteSpace(KodSpojovacihoP)) {
                        chyby += "Není nastaven spojovací účet pro rozpis plateb";
                        return false;
                    }

                    var ucet = Ucet.DejUcetPodleKodu(KodSpojovacihoP, DatovyProstor);

                    ModryPlatby = new UcetniZapis(DatovyProstor);
                    cisloZapisu += 1;
                    ModryPlatby.Zapis = cisloZapisu;
                    ModryPlatby.Radek = 0;
                    ModryPlatby.Strana = StranaObratuUctuEnum.MD;
                    ModryPlatby.Ucet = ucet;
                    ModryPlatby.Datum = Datum;
                    ModryPlatby.UcetniMesic = mesic;
                    ModryPlatby.Mena = Mena;
                    ModryPlatby.KurzMeny = KurzMeny;
                    UcetniZapisy.Add(ModryPlatby);

                    UcetniZapis ModryPlatbyDal = new UcetniZapis(DatovyProstor);
                    cisloZapisu += 1;
                    ModryPlatbyDal.Zapis = cisloZapisu;
                    ModryPlatbyDal.Radek = 0;
                    ModryPlatbyDal.Strana = StranaObratuUctuEnum.Dal;
                    ModryPlatbyDal.Ucet = ucet;
                    ModryPlatbyDal.Datum = Datum;
                    ModryPlatbyDal.UcetniMesic = mesic;
                    ModryPlatbyDal.Mena = Mena;
                    ModryPlatbyDal.KurzMeny = KurzMeny;
                    UcetniZapisy.Add(ModryPlatbyDal);

                    int radek = 0;
                    // Moves every payment entry under the credit header's record, numbering lines
                    // from 1.
                    foreach (UcetniZapis sub in ucetniZapisy) {
                        sub.Zapis = ModryPlatbyDal.Zapis;
                        radek += 1;
                        sub.Radek = radek;
                        UcetniZapisy.Add(sub);
                    }
                }

                // Cost centre, activity and job of the first revenue line on a result account. The
                // rounding entry inherits them.
                Stredisko strediskoTrzby = null;
                Cinnost cinnostTrzby = null;
                Zakazka zakazkaTrzby = null;
                // National and currency totals of all credit lines, plus separate excise totals.
                // The final step compares these with the payments.
                decimal celkemCastkaTrzbaKc = 0m;
                decimal celkemKCastkaTrzbaKc = 0m;
                decimal celkemCastkaTrzbaVal = 0m;
                // The last revenue line touched; it absorbs the final rounding difference.
                UcetniZapis poslednizapis = null;

                // Only movements with a movement type, a product and the product's MS entry are
                // posted as revenue.
                foreach (PohybProduktu pp in PohybyProduktu.Where(x => x.DP != null && x.Produkt != null && x.Produkt.MS != null)) {
                    Decimal castkaTrzbaKc = 0m;
                    Decimal castkaTrzbaVal = 0m;
                    Decimal spotrebniDanKc = 0m;
                    Decimal spotrebniDanVal = 0m;
                    // With indirect quotation the amount is divided by the rate, otherwise
                    // multiplied, and rounded to 2 decimals. For 100 at rate 25 this gives 4
                    // indirect or 2500 direct.
                    if (SupervisorKlasikCore.Nastaveni.NeprimaKotace) {
                        castkaTrzbaKc = AXMath.Round(pp.CastkaBezDph / Convert.ToDecimal(KurzMeny), 2);
                    }
                    else {
                        castkaTrzbaKc = AXMath.Round(pp.CastkaBezDph * Convert.ToDecimal(KurzMeny), 2);
                    }
                    castkaTrzbaVal = pp.CastkaBezDph;
                    // Excise is split out only for tax warehouses, for document types other than
                    // Dodací_list, and when the movement carries excise.
                    if (pp.Sklad != null)
                        if (pp.Sklad.JeDanovySklad && this.Typ != TypDodacihoListuEnum.Dodací_list && pp.SpotrebniDan != 0) {
                            // The excise is taken as the national amount as is. Its currency
                            // figure gets the same rounded rate conversion as the revenue, and
                            // both are removed from the revenue line.
                            spotrebniDanKc = pp.SpotrebniDan;
                            if (SupervisorKlasikCore.Nastaveni.NeprimaKotace) {
                                spotrebniDanVal = AXMath.Round(pp.SpotrebniDan / Convert.ToDecimal(KurzMeny), 2);
                            }
                            else {
                                spotrebniDanVal = AXMath.Round(pp.SpotrebniDan * Convert.ToDecimal(KurzMeny), 2);
                            }
                            castkaTrzbaKc = castkaTrzbaKc - spotrebniDanKc;
                            castkaTrzbaVal = castkaTrzbaVal - spotrebniDanVal;

                            celkemKCastkaTrzbaKc += spotrebniDanKc;
                            celkemCastkaTrzbaVal += spotrebniDanVal;
                        }

                    // Uses the product's revenue account and falls back to the revenue account of
                    // the product's MS entry.
                    Ucet ucetBily = pp.Produkt.UcetTrzby;
                    if (ucetBily == null)
                        ucetBily = pp.Produkt.MS.UcetVynos;
                    StranaObratuUctuEnum stranaBila = StranaObratuUctuEnum.Dal;
                    Subjekt vztah = null;
                    Stredisko stredisko = null;
                    Cinnost cinnost = null;
                    Zakazka zakazka = null;
                    if (ucetBily != null) {
                        // Only result accounts carry the subject and the cost centre, activity and
                        // job of the movement. Other accounts leave these null, so they also
                        // aggregate without them.
                        if (ucetBily.JeVysledkovy) {
                            vztah = Subjekt;
                            stredisko = pp.Stredisko;
                            cinnost = pp.Cinnost;
                            zakazka = pp.Zakazka;

                            if (strediskoTrzby == null) {
                                strediskoTrzby = stredisko;
                            }
                            if (cinnostTrzby == null) {
                                cinnostTrzby = cinnost;
                            }
                            if (zakazkaTrzby == null) {
                                zakazkaTrzby = zakazka;
                            }
                        }
                    }

                    // Movements with the same account, side and dimensions are added into one line
                    // of the header's record instead of creating a new line each time.
                    UcetniZapis UcetniZapisTrzba = UcetniZapisy.Where(x => x.Zapis == ModryPlatby.Zapis && x.Ucet == ucetBily && x.Strana == stranaBila && x.Stredisko == stredisko && x.Cinnost == cinnost && x.Zakazka == zakazka).FirstOrDefault();

                    if (UcetniZapisTrzba == null) {
                        UcetniZapisTrzba = new UcetniZapis(Session);
                        UcetniZapisTrzba.Zapis = ModryPlatby.Zapis;

                        // The header with the same record number is already in the collection, so
                        // the maximum is at least 0 and the first added line gets number 1.
                        UcetniZapisTrzba.Radek = UcetniZapisy.Count > 0 ? (UcetniZapisy.Where(x => x.Zapis == ModryPlatby.Zapis
                                                                        ).Max(x => x.Radek)) + 1 : 0 + 1;
                        UcetniZapisTrzba.Datum = Datum;
                        UcetniZapisTrzba.UcetniMesic = mesic;
                        UcetniZapisTrzba.Ucet = ucetBily;
                        UcetniZapisTrzba.Strana = stranaBila;
                        UcetniZapisTrzba.Subjekt = vztah;
                        UcetniZapisTrzba.Stredisko = stredisko;
                        UcetniZapisTrzba.Cinnost = cinnost;
                        UcetniZapisTrzba.Zakazka = zakazka;
                        UcetniZapisTrzba.Mena = Mena;
                        UcetniZapisTrzba.KurzMeny = KurzMeny;
                        UcetniZapisy.Add(UcetniZapisTrzba);
                    }
                    UcetniZapisTrzba.Mena = Mena;
                    UcetniZapisTrzba.KurzMeny = KurzMeny;
                    UcetniZapisTrzba.CastkaKC += castkaTrzbaKc;
                    UcetniZapisTrzba.Castka += castkaTrzbaVal;

                    celkemCastkaTrzbaKc += castkaTrzbaKc;
                    castkaTrzbaValCelkem += castkaTrzbaVal;

                    // Points to the line touched last, even when it is an existing line reused by
                    // aggregation.
                    poslednizapis = UcetniZapisTrzba;
                }

                string kodUctuDanPP = SupervisorKlasikCore.Nastaveni.KodUctuDaneZPevnychPaliv;
                // The excise line is created only when the currency excise total is non-zero and
                // an account code is set. It is credited with both excise totals and added to the
                // credit totals.
                if (celkemCastkaTrzbaVal != 0m && !string.IsNullOrWhiteSpace(kodUctuDanPP)) {
                    Ucet ucetPP = Session.Query<Ucet>().Where(x => x.Kod == kodUctuDanPP).FirstOrDefault();

                    UcetniZapis UcetniZapisTrzba = new UcetniZapis(Session);
                    UcetniZapisTrzba.Zapis = ModryPlatby.Zapis;

                    UcetniZapisTrzba.Radek = UcetniZapisy.Count > 0 ? (UcetniZapisy.Where(x => x.Zapis == ModryPlatby.Zapis
                                                                    ).Max(x => x.Radek)) + 1 : 0 + 1;
                    UcetniZapisTrzba.Datum = Datum;
                    UcetniZapisTrzba.UcetniMesic = mesic;
                    UcetniZapisTrzba.Ucet = ucetPP;
                    UcetniZapisTrzba.Strana = StranaObratuUctuEnum.Dal;
                    UcetniZapisTrzba.Mena = Mena;
                    UcetniZapisTrzba.KurzMeny = KurzMeny;
                    UcetniZapisTrzba.Subjekt = Subjekt;
                    UcetniZapisy.Add(UcetniZapisTrzba);
                    UcetniZapisTrzba.CastkaKC = celkemKCastkaTrzbaKc;
                    UcetniZapisTrzba.Castka = celkemCastkaTrzbaVal;
                    celkemCastkaTrzbaKc += celkemKCastkaTrzbaKc;
                    castkaTrzbaValCelkem += celkemCastkaTrzbaVal;
                }

                // Rounding is credited to the account with the fixed key, converted by the same
                // rate rule. The conversion goes through float before returning to decimal.
                if (CastkaZaokrouhleni != 0m) {

                    decimal castkaZaokrouhleniKc = 0m;
                    if (SupervisorKlasikCore.Nastaveni.NeprimaKotace) {
                        castkaZaokrouhleniKc = Convert.ToDecimal(AXMath.Round((float)CastkaZaokrouhleni / KurzMeny, 2));
                    }
                    else {
                        castkaZaokrouhleniKc = Convert.ToDecimal(AXMath.Round((float)CastkaZaokrouhleni * KurzMeny, 2));
                    }

                    Ucet ucetZZ = Session.GetObjectByKey<Ucet>(Ucet.OidUcetZaokrohleni);
                    StranaObratuUctuEnum stranaZZ = StranaObratuUctuEnum.Dal;
                    Subjekt vztahZZ = null;
                    if (ucetZZ != null) {
                        // The subject is attached only when the rounding account is a result
                        // account.
                        if (ucetZZ.JeVysledkovy) {
                            vztahZZ = Subjekt;
                        }
                    }
                    UcetniZapis UcetniZapisZaokrouhleni = new UcetniZapis(Session);
                    UcetniZapisZaokrouhleni.Zapis = ModryPlatby.Zapis;
                    UcetniZapisZaokrouhleni.Radek = UcetniZapisy.Count > 0 ? (UcetniZapisy.Where(x => x.Zapis == ModryPlatby.Zapis
                                                                             ).Max(x => x.Radek)) + 1 : 0 + 1;
                    UcetniZapisZaokrouhleni.Datum = Datum;
                    UcetniZapisZaokrouhleni.UcetniMesic = mesic;
                    UcetniZapisZaokrouhleni.Ucet = ucetZZ;
                    UcetniZapisZaokrouhleni.Strana = stranaZZ;
                    UcetniZapisZaokrouhleni.Subjekt = vztahZZ;
                    // Dimensions come from the first revenue line on a result account and may be
                    // null.
                    UcetniZapisZaokrouhleni.Stredisko = strediskoTrzby;
                    UcetniZapisZaokrouhleni.Cinnost = cinnostTrzby;
                    UcetniZapisZaokrouhleni.Zakazka = zakazkaTrzby;
                    UcetniZapisy.Add(UcetniZapisZaokrouhleni);
                    UcetniZapisZaokrouhleni.Mena = Mena;
                    UcetniZapisZaokrouhleni.KurzMeny = KurzMeny;
                    UcetniZapisZaokrouhleni.CastkaKC += castkaZaokrouhleniKc;
                    UcetniZapisZaokrouhleni.Castka += CastkaZaokrouhleni;
                    celkemCastkaTrzbaKc += castkaZaokrouhleniKc;
                    castkaTrzbaValCelkem += CastkaZaokrouhleni;
                }

                // VAT rows not tied to an advance document and with non-zero national VAT are
                // credited, one line per VAT account, on the header's record.
                foreach (RadekDPH rdph in RadkyDPH.Where(x => x.DokladZaloha == null && x.DanPovinnostKC != 0)) {
                    Ucet ucetDPH = rdph.SkupinaDPH?.UcetPovinnost;
                    // A missing VAT account lets the loop go on. The method then ends with ret
                    // false, which triggers deletion of the payment entries.
                    if (ucetDPH == null) {
                        chyby += "Chybí účet DPH";
                        ret = false;
                        continue;
                    }

                    StranaObratuUctuEnum stranaZZ = StranaObratuUctuEnum.Dal;

                    UcetniZapis UcetniZapisDPH = UcetniZapisy.Where(x => x.Zapis == ModryPlatby.Zapis && x.Ucet == ucetDPH && x.Strana == stranaZZ).FirstOrDefault();
                    if (UcetniZapisDPH == null) {
                        UcetniZapisDPH = new UcetniZapis(Session);
                        UcetniZapisDPH.Zapis = ModryPlatby.Zapis;

                        UcetniZapisDPH.Radek = UcetniZapisy.Count > 0 ? (UcetniZapisy.Where(x => x.Zapis == ModryPlatby.Zapis
                                                                        ).Max(x => x.Radek)) + 1 : 0 + 1;
                        UcetniZapisDPH.Datum = Datum;
                        UcetniZapisDPH.UcetniMesic = mesic;
                        UcetniZapisDPH.Ucet = ucetDPH;
                        UcetniZapisDPH.Strana = stranaZZ;
                        UcetniZapisDPH.Subjekt = Subjekt;
                        UcetniZapisDPH.Mena = Mena;
                        UcetniZapisDPH.KurzMeny = KurzMeny;
                        UcetniZapisy.Add(UcetniZapisDPH);
                    }
                    UcetniZapisDPH.Mena = Mena;
                    UcetniZapisDPH.KurzMeny = KurzMeny;
                    UcetniZapisDPH.CastkaKC += rdph.DanPovinnostKC;
                    UcetniZapisDPH.Castka += rdph.DanPovinnostCM;
                    castkaTrzbaValCelkem += rdph.DanPovinnostCM;
                    celkemCastkaTrzbaKc += rdph.DanPovinnostKC;
                }


                // Converts the payment total by the rate rule so it can be compared with the
                // national credit total.
                Decimal castkaTrzbaValC = 0;
                if (SupervisorKlasikCore.Nastaveni.NeprimaKotace) {
                    castkaTrzbaValC = AXMath.Round(platby / System.Convert.ToDecimal(KurzMeny), 2);
                }
                else {
                    castkaTrzbaValC = AXMath.Round(platby * System.Convert.ToDecimal(KurzMeny), 2);
                }

                // Any difference goes to the last revenue line so the record balances. If payments
                // are 25000.00 national and the credits total 24999.99, that line gains 0.01.
                // Without a revenue line nothing is adjusted.
                if (platby != castkaTrzbaValCelkem || castkaTrzbaValC != celkemCastkaTrzbaKc) {
                    if (poslednizapis != null) {
                        poslednizapis.CastkaKC += castkaTrzbaValC - celkemCastkaTrzbaKc;
                        poslednizapis.Castka += platby - castkaTrzbaValCelkem;
                    }

                }

                // Advance deductions form a new record whose header credits ucetZalohy. That
                // account is null when no cash payment was posted.
                if (OdpoctyZaloh.Count > 0) {
                    UcetniZapis ModryZalohy = new UcetniZapis(DatovyProstor);
                    ModryZalohy.Datum = Datum;
                    ModryZalohy.UcetniMesic = mesic;

                    // The next record number follows the highest record that has a header line,
                    // which includes the records created above.
                    int zmax = UcetniZapisy.Where(x => x.Radek == 0).Max(x => x.Zapis);
                    ModryZalohy.Zapis = zmax + 1;
                    ModryZalohy.Radek = 0;

                    ModryZalohy.Ucet = ucetZalohy;

                    ModryZalohy.Strana = StranaObratuUctuEnum.Dal;
                    ModryZalohy.Mena = this.Mena;
                    ModryZalohy.KurzMeny = KurzMeny;
                    ModryZalohy.Subjekt = Subjekt;

                    UcetniZapisy.Add(ModryZalohy);

                    // Each deduction debits the account of the advance's saldo item, linked to
                    // that item and its movement.
                    foreach (OdpocetZalohy oze in OdpoctyZaloh) {

                        PolozkaSaldokonta ps = oze.PolozkaSaldaZalohy;
                        decimal castkaUhZal = oze.Castka;

                        Ucet ucet = ps?.Ucet;
                        StranaObratuUctuEnum strana = StranaObratuUctuEnum.MD;

                        UcetniZapis UcetniZapisPrijataZaloha = new UcetniZapis(Session);
                        UcetniZapisPrijataZaloha.Zapis = ModryZalohy.Zapis;

                        UcetniZapisPrijataZaloha.Radek = UcetniZapisy.Count > 0 ? (UcetniZapisy.Where(x => x.Zapis == ModryZalohy.Zapis
                                                                        ).Max(x => x.Radek)) + 1 : 0 + 1;
                        UcetniZapisPrijataZaloha.Datum = Datum;
                        UcetniZapisPrijataZaloha.UcetniMesic = mesic;
                        UcetniZapisPrijataZaloha.PolozkaSalda = ps;
                        UcetniZapisPrijataZaloha.PohybSalda = oze.PohybSaldaZalohy;
                        UcetniZapisPrijataZaloha.Ucet = ucet;
                        UcetniZapisPrijataZaloha.Strana = strana;
                        UcetniZapisPrijataZaloha.Subjekt = Subjekt;

                        UcetniZapisy.Add(UcetniZapisPrijataZaloha);
                        UcetniZapisPrijataZaloha.Mena = Mena;
                        UcetniZapisPrijataZaloha.KurzMeny = KurzMeny;
                        UcetniZapisPrijataZaloha.Castka = castkaUhZal;
                        decimal castkaZal = 0m;
                        // The national amount uses the same rate rule and rounding as the revenue
                        // lines.
                        if (SupervisorKlasikCore.Nastaveni.NeprimaKotace) {
                            castkaZal = AXMath.Round(castkaUhZal / System.Convert.ToDecimal(KurzMeny), 2);
                        }
                        else {
                            castkaZal = AXMath.Round(castkaUhZal * System.Convert.ToDecimal(KurzMeny), 2);
                        }
                        UcetniZapisPrijataZaloha.CastkaKC = castkaZal;

                        // For saldo items in a foreign currency the entry is handed to
                        // BLUcetnictvi.RozepisUhraduSalda.
                        if (UcetniZapisPrijataZaloha.PolozkaSalda != null && UcetniZapisPrijataZaloha.PolozkaSalda.Mena != null && !UcetniZapisPrijataZaloha.PolozkaSalda.Mena.JeNarodniMena) {
                            BLUcetnictvi.RozepisUhraduSalda(UcetniZapisPrijataZaloha);
                        }
                    }

                    UcetniZapis zapisDPHZalohy = null;
                    // Each VAT row tied to an advance document gets its own record. A debit header
                    // on the account found by a fixed code is followed by a credit line on the VAT
                    // account.
                    foreach (RadekDPH rdph in RadkyDPH.Where(x => x.DokladZaloha != null && x.DanPovinnostKC != 0) ) {
                        string kodUctuDPHPrijateZalohy = "324343";
                        Ucet ucetDPHPrijateZalohy = Session.Query<Ucet>().Where(x => x.Kod == kodUctuDPHPrijateZalohy).FirstOrDefault();
                        // A missing account ends the method with false, and the payment entries
                        // are deleted.
                        if (ucetDPHPrijateZalohy == null) {
                            chyby += "Není nastaven účet zúčtování DPH přijaté zálohy";
                            return false;
                        }

                        zapisDPHZalohy = new UcetniZapis(DatovyProstor);
                        zapisDPHZalohy.Datum = Datum;
                        zapisDPHZalohy.UcetniMesic = mesic;

                        zmax = UcetniZapisy.Where(x => x.Radek == 0).Max(x => x.Zapis);
                        zapisDPHZalohy.Zapis = zmax + 1;
                        zapisDPHZalohy.Radek = 0;

                        zapisDPHZalohy.Ucet = ucetDPHPrijateZalohy;
                        // On a saldo account the header is linked to a saldo item keyed by the
                        // advance document number. The item is created when the lookup finds none.
                        if (ucetDPHPrijateZalohy.JeSaldokontni) { 
                            string kodPolozky = string.Format("J324343-{0}", rdph.DokladZaloha.Cislo);
                            PolozkaSaldokonta saldo = Session.Query<PolozkaSaldokonta>().Where(x => x.Druh == DruhPolozkySaldaEnum.Jiné_saldokonto && x.Ucet == ucetDPHPrijateZalohy && x.Polozka == kodPolozky).FirstOrDefault();
                            if (saldo == null) {
                                saldo = new PolozkaSaldokonta(Session);
                                saldo.Druh = DruhPolozkySaldaEnum.Jiné_saldokonto;
                                saldo.Polozka = kodPolozky;
                                saldo.Ucet = ucetDPHPrijateZalohy;
                            }
                            zapisDPHZalohy.PolozkaSalda = saldo;
                        }

                        zapisDPHZalohy.Strana = StranaObratuUctuEnum.MD;
                        zapisDPHZalohy.Mena = this.Mena;
                        zapisDPHZalohy.KurzMeny = KurzMeny;

                        UcetniZapisy.Add(zapisDPHZalohy);

                        Ucet ucetDPH = rdph.SkupinaDPH?.UcetPovinnost;
                        // The header of this record has already been added when the VAT account
                        // turns out to be missing.
                        if (ucetDPH == null) {
                            chyby += "Chybí účet DPH";
                            ret = false;
                            continue;
                        }

                        StranaObratuUctuEnum stranaDPH = StranaObratuUctuEnum.Dal;

                        // Rows with the same VAT account within the same record are summed into
                        // one line.
                        UcetniZapis UcetniZapisDPH = UcetniZapisy.Where(x => x.Zapis == zapisDPHZalohy.Zapis && x.Ucet == ucetDPH && x.Strana == stranaDPH).FirstOrDefault();
                        if (UcetniZapisDPH == null) {
                            UcetniZapisDPH = new UcetniZapis(Session);
                            UcetniZapisDPH.Zapis = zapisDPHZalohy.Zapis;

                            UcetniZapisDPH.Radek = UcetniZapisy.Count > 0 ? (UcetniZapisy.Where(x => x.Zapis == zapisDPHZalohy.Zapis
                                                                            ).Max(x => x.Radek)) + 1 : 0 + 1;
                            UcetniZapisDPH.Datum = Datum;
                            UcetniZapisDPH.UcetniMesic = mesic;
                            UcetniZapisDPH.Ucet = ucetDPH;
                            UcetniZapisDPH.Strana = stranaDPH;
                            UcetniZapisy.Add(UcetniZapisDPH);
                        }
                        UcetniZapisDPH.Mena = Mena;
                        UcetniZapisDPH.KurzMeny = KurzMeny;
                        UcetniZapisDPH.CastkaKC += rdph.DanPovinnostKC;
                        UcetniZapisDPH.Castka += rdph.DanPovinnostCM;
                    }

                }


                // Only here can zmaz become true, so the collected entries survive only when every
                // step returned success.
                zmaz = ret;
                return ret;
            }
            finally {
                // Runs on every exit, including exceptions, and deletes only the entries held in
                // the local list.
                if (!zmaz) {
                    Session.Delete(ucetniZapisy);
                }
            }
        }
        /// <summary>
        /// Copies the customer from the Zakazka with the given key into Subjekt. If no record is
        /// found, the error text is overwritten and the document stays unchanged.
        /// </summary>
        public void NactiHlavickuZeZapujcky(int KlicZapujcky, ref string textChyby) {
            var zapujcka = Session.Query<Zakazka>().Where(x => x.Oid == KlicZapujcky).FirstOrDefault();
            if (zapujcka == null) {
                textChyby = "Nepodařilo se načíst hlavičku ze zápůjčky";
                return;
            }
            this.Subjekt = zapujcka.Odberatel;
        }
        #endregion

        #region Neveřejné, nebo zděděnné chování a vlastnosti

        /// <summary>
        /// Stored document state, read and written through the persistent-object member helpers.
        /// </summary>
        [AXBindable("Stav"), NeKopirovat]
        public StavDodacihoListu Stav {
            get { return GetMemberValue<StavDodacihoListu>(nameof(Stav), ref _Stav); }
            set { SetMemberValue<StavDodacihoListu>(nameof(Stav), value, ref _Stav); }
        }

        [AXBindable("Zodpovědná osoba"), NeKopirovat]
        public Zamestnanec ZodpovednaOsoba {
            get {
                return GetMemberValue<Zamestnanec>("ZodpovednaOsoba", ref _ZodpovednaOsoba);
            }
            set {
                SetMemberValue<Zamestnanec>("ZodpovednaOsoba", value, ref _ZodpovednaOsoba);
            }
        }

        /// <summary>
        /// Evaluated from Stav by the alias, giving -1 when no state is set.
        /// </summary>
        [AXBindable("Systémový stav"), PersistentAlias("Iif(Stav is null,-1,Stav.SystemovyStav)")]
        public SystemoveStavyDLEnum SystemovyStav {
            get {
                return AXEvaluateAlias<SystemoveStavyDLEnum>(nameof(SystemovyStav), true, false);
            }
            set {
                // Neurčeno clears the state. Any other value selects the first stored state with
                // that system state; if none exists, the current state is kept.
                if (value == SystemoveStavyDLEnum.Neurčeno) {
                    Stav = null;
                }
                else {
                    StavDodacihoListu stav = Session.Query<StavDodacihoListu>().Where(x => x.SystemovyStav == value).FirstOrDefault();
                    if (stav != null) {
                        Stav = stav;
                        // Clears cached values so that the alias reflects the new Stav.
                        ResetCachedValues();
                    }
                }
            }
        }

        /// <summary>
        /// Held only in memory and never stored.
        /// </summary>
        [AXBindable("defaultDP"), NonPersistent]
        public DruhPohybuMaterialu defaultDP {
            get {
                return _defaultDP;
            }
            set {
                _defaultDP = value;
            }
        }

        /// <summary>
        /// Held only in memory and never stored.
        /// </summary>
        [AXBindable("defaultSklad"), NonPersistent]
        public Sklad defaultSklad {
            get {
                return _defaultSklad;
            }
            set {
                _defaultSklad = value;
            }
        }


        #endregion

        #region Public vlastnosti třídy

        /// <summary>
        /// Joins the distinct HS_Obj values of the documents behind the movements' requests with ",
        /// ". For values A, B, A the result is "A, B".
        /// </summary>
        [AXBindable("SmlObj objednávek"), NonPersistent]
        public string HsObjObjednavek {
            get {
                if (PohybyProduktu.Any()) {
                    // When no movement has a request document, DefaultIfEmpty supplies one null
                    // and the result is null; with no movements at all the getter returns null
                    // directly.
                    return PohybyProduktu.Where(x => x.Pozadavek?.Doklad != null).Select(x => x.Pozadavek.Doklad.HS_Obj).DefaultIfEmpty().Distinct().Aggregate((x, y) => x + ", " + y);
                }
                return null;
            }
        } 
        #endregion

        #region Public chování - datová omezení třídy - spoušti se před jejich kontrolou

        #endregion

        #region Public vytvářecí metody třídy

        #endregion

    }
}
