/*
 * Works out how a delivery note counts for sales recording: for the Czech EET register,
 * PrepoctiEET sets the flags and builds the TrzbaEET record with its VAT breakdown, or clears it.
 * OdesliTrzbuNaRegPokladnuSK writes the note's product lines as a control-coded text file for a
 * Slovak cash register. ZuctujDoklad rebuilds the accounting entries from stock and, for taxable
 * sales receipts, from payments. PrepoctiEET reads Platby, OdpoctyZaloh and RadkyDPH, so those
 * collections must already be current when it runs.
 */
using System;
using System.Linq;
using System.Text;
using DevExpress.Spreadsheet;
using DevExpress.Xpo.DB.Helpers;
using System.IO;
using DevExpress.XtraPrinting;

using Torravio.Framework;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Alvilia.Komunikace;
using DevExpress.XtraRichEdit;
using System.Data;
using DevExpress.Xpo.Metadata;

namespace Alvilia.Aplikace
{
    public partial class DodaciList : Doklad
    {

        /// <summary>
        /// Decides the JeTrzbaEET and JeRegTrzbaSK flags first, then sums the EET amount from
        /// payments and deposit drawdowns. If the amount is nonzero it fills TrzbaEET with per-rate
        /// VAT figures scaled to that amount; otherwise it drops a new record or zeroes a stored
        /// one.
        /// </summary>
        public override void PrepoctiEET()
        {
            // Flag changes between here and ResumeTrackingChanges run with change tracking
            // suspended on DatovyProstor, when that is present.
            DatovyProstor?.SuspendTrackingChanges();
            if (Typ == TypDodacihoListuEnum.Prodejka)
            {
                // EET needs evidence switched on globally, an EET profile on the series and a
                // nonzero amount after deposit deduction. The Slovak flag is only considered when
                // EET does not apply, so the two flags are never both set by this method.
                if (SupervisorKlasikCore.Nastaveni.DruhEET != DruhEETEnum.Bez_evidence && Rada.ProfilEET != null && CastkaPoOdpoctuZalohy != 0)
                {
                    JeTrzbaEET = true;
                }
                else
                {
                    JeTrzbaEET = false;
                    if (SupervisorKlasikCore.Nastaveni.REGTrzebSK && CastkaPoOdpoctuZalohy != 0)
                    {
                        JeRegTrzbaSK = true;
                    }
                    else
                    {
                        JeRegTrzbaSK = false;
                    }
                }
            }
            else
            {
                JeTrzbaEET = false;
                JeRegTrzbaSK = false;
            }

            decimal celkem = 0;
            decimal tzbPlat = 0;
            decimal cerpani = 0;

            if (JeTrzbaEET)
            {
                // Only payments whose kind is marked JeEET count toward the recorded sale, in the
                // note's currency amount.
                foreach (var p in Platby)
                {
                    if (p.Druh.JeEET)
                    {
                        tzbPlat += p.CastkaNarMena;
                    }
                }

                foreach (var odzal in OdpoctyZaloh)
                {
                    // Only issued advance invoices that were themselves EET sales and are not tax
                    // documents add to the drawdown amount. Any other deduction is ignored.
                    var haha = odzal.ZalohovaFaktura as ZalohaVystavena;
                    if (haha != null && haha.JeTrzbaEET && !haha.JeDanovyDoklad)
                    {
                        decimal pal = 0;
                        // NeprimaKotace picks the direction of the rate conversion. Example: a
                        // deduction of 100 at rate 25 gives 4 when quoted indirectly and 2500
                        // otherwise.
                        if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                        {
                            pal = odzal.Castka / Convert.ToDecimal(KurzMeny);
                        }
                        else
                        {
                            pal = odzal.Castka * Convert.ToDecimal(KurzMeny);
                        }

                        cerpani += pal;
                        celkem += pal;
                    }
                }

                // The total is recomputed from its two parts, so this assignment sets celkem
                // whatever the loop added.
                celkem = tzbPlat + cerpani;

                // Nothing recordable remains, so EET is switched off and the branch below removes
                // or clears any record.
                if (celkem == 0)
                {
                    JeTrzbaEET = false;
                }
            }
            DatovyProstor?.ResumeTrackingChanges(false);
            if (JeTrzbaEET)
            {
                if (TrzbaEET == null)
                {

                    TrzbaEET = new TrzbaEET(Session);
                    TrzbaEET.Doklad = this;
                }

                // Header data and the sequence number are set only on a record not yet saved, so a
                // stored record keeps its original header.
                if (TrzbaEET.IsNew)
                {

                    Rada?.ProfilEET?.NastavHlavickuTrzby(TrzbaEET);
                    TrzbaEET.PoradoveCislo = EvidencniCisloDD;
                }

                // Amounts are reset before summing, so repeated calls rebuild the breakdown
                // instead of adding to it.
                TrzbaEET.CastkaCelkem = 0;
                TrzbaEET.ZakladZakladni = 0;
                TrzbaEET.DanZakladni = 0;
                TrzbaEET.ZakladSnizena = 0;
                TrzbaEET.DanSnizena = 0;
                TrzbaEET.ZakladDruhaSnizena = 0;
                TrzbaEET.DanDruhaSnizena = 0;
                TrzbaEET.CastkaOsvobozeno = 0;

                foreach (var radek in RadkyDPH)
                {
                    if (radek.SkupinaDPH != null)
                    {
                        if (radek.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba)
                        {
                            TrzbaEET.ZakladZakladni += radek.ZakladKC;
                            TrzbaEET.DanZakladni += radek.DanPovinnostKC;
                        }
                        else if (radek.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                        {
                            TrzbaEET.ZakladSnizena += radek.ZakladKC;
                            TrzbaEET.DanSnizena += radek.DanPovinnostKC;
                        }
                        else if (radek.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Druhá_snížená_Sazba)
                        {
                            TrzbaEET.ZakladDruhaSnizena += radek.ZakladKC;
                            TrzbaEET.DanDruhaSnizena += radek.DanPovinnostKC;
                        }
                        else TrzbaEET.CastkaOsvobozeno += radek.ZakladKC;
                    }
                }

                // The note's rounding difference is converted like the deductions, rounded to two
                // places and counted as exempt.
                if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                {
                    TrzbaEET.CastkaOsvobozeno += AXMath.Round(CastkaZaokrouhleni / Convert.ToDecimal(KurzMeny), 2);
                }
                else
                {
                    TrzbaEET.CastkaOsvobozeno += AXMath.Round(CastkaZaokrouhleni * Convert.ToDecimal(KurzMeny), 2);
                }


                TrzbaEET.CastkaNasledneCerpani = cerpani;

                TrzbaEET.CastkaCelkem = celkem;

                decimal vstCelkem = 0;
                vstCelkem = TrzbaEET.CastkaOsvobozeno + TrzbaEET.ZakladZakladni + TrzbaEET.DanZakladni + TrzbaEET.ZakladSnizena + TrzbaEET.DanSnizena + TrzbaEET.ZakladDruhaSnizena + TrzbaEET.DanDruhaSnizena;

                // Scales the breakdown so it matches the recorded total. Example: total 1000 and
                // breakdown sum 800 give dilek 1.25, so a base of 400 becomes 500. With a zero
                // breakdown, or one already equal, the factor stays 1.
                decimal dilek = 1;
                if ((vstCelkem != 0) && (vstCelkem != celkem))
                {
                    dilek = celkem / vstCelkem;
                }

                TrzbaEET.ZakladZakladni = AXMath.Round(TrzbaEET.ZakladZakladni * dilek, 2);
                TrzbaEET.DanZakladni = AXMath.Round(TrzbaEET.DanZakladni * dilek, 2);
                TrzbaEET.ZakladSnizena = AXMath.Round(TrzbaEET.ZakladSnizena * dilek, 2);
                TrzbaEET.DanSnizena = AXMath.Round(TrzbaEET.DanSnizena * dilek, 2);
                TrzbaEET.ZakladDruhaSnizena = AXMath.Round(TrzbaEET.ZakladDruhaSnizena * dilek, 2);
                TrzbaEET.DanDruhaSnizena = AXMath.Round(TrzbaEET.DanDruhaSnizena * dilek, 2);

                TrzbaEET.CastkaOsvobozeno = AXMath.Round(TrzbaEET.CastkaOsvobozeno * dilek, 2);

                vstCelkem = TrzbaEET.CastkaOsvobozeno + TrzbaEET.ZakladZakladni + TrzbaEET.DanZakladni + TrzbaEET.ZakladSnizena + TrzbaEET.DanSnizena + TrzbaEET.ZakladDruhaSnizena + TrzbaEET.DanDruhaSnizena;

                // Rounding each part to two places can leave a gap. Example: parts summing to
                // 999.99 against a total of 1000 add 0.01 to the exempt amount, so the parts
                // always sum exactly to CastkaCelkem.
                if (TrzbaEET.CastkaCelkem != vstCelkem)
                {
                    TrzbaEET.CastkaOsvobozeno += TrzbaEET.CastkaCelkem - vstCelkem;
                }

            }
            else
            {
                if (TrzbaEET != null)
                {
                    // A record never saved is deleted and the reference dropped. A saved one is
                    // kept with every amount zeroed.
                    if (TrzbaEET.IsNew)
                    {
                        TrzbaEET.Delete();
                        TrzbaEET = null;
                    }
                    else
                    {
                        TrzbaEET.CastkaCelkem = 0;
                        TrzbaEET.ZakladZakladni = 0;
                        TrzbaEET.DanZakladni = 0;
                        TrzbaEET.ZakladSnizena = 0;
                        TrzbaEET.DanSnizena = 0;
                        TrzbaEET.ZakladDruhaSnizena = 0;
                        TrzbaEET.DanDruhaSnizena = 0;
                        TrzbaEET.CastkaOsvobozeno = 0;
                        TrzbaEET.CastkaNasledneCerpani = 0;
                    }
                }
            }
        }


        /// <summary>
        /// Builds the receipt text in memory and writes it in one step as cesta\BLOCEK{Cislo}.txt.
        /// Any exception is caught and returned as false, with its message in chyba.
        /// </summary>
        public override bool OdesliTrzbuNaRegPokladnuSK(string cesta, bool vymaz, ref string chyba)
        {
            chyba = "";
            bool navrat = true;

            var myPath = cesta;

            string msgFilePath = string.Format("{0}\\BLOCEK{1}.txt", myPath, Cislo);
            string message = "";
            // Lines end with CR LF. The caret and escape character mark control sequences for the
            // register.
            string eol = string.Format("{0}{1}", '\x000D', '\x000A');


            try
            {
                message = string.Format("{0}b{1}tKladný pokladničný doklad{2}{2}", '\x001b', '^', eol);


                decimal celkem = 0;
                // Product lines with a zero amount including VAT are left off the receipt.
                foreach (PohybProduktu pp in PohybyProduktu.Where(x => x.CastkaSDph != 0))
                {
                    string nazev = "";
                    string nazsec = "";
                    string mj = "";
                    string mnozstvi = "";
                    string cena = "";
                    string castka = "";
                    string dan = "";

                    nazev = (pp.Text1 ?? "").Trim();
                    double mno = pp.Mnozstvi;
                    decimal cS = pp.CenaSDph;

                    decimal ceS = pp.CastkaSDph;
                    bool jeZaloha = pp.Produkt != null && pp.Produkt.Kod == "49";

                    // For lines with product code "49" or zero quantity, the unit price is the
                    // whole line amount. This also avoids dividing by zero. Example: 30.00 for
                    // quantity 4 prints 7.500.
                    if (jeZaloha || pp.Mnozstvi == 0)
                    {
                        cS = pp.CastkaSDph;
                    }
                    else
                    {
                        cS = pp.CastkaSDph / Convert.ToDecimal(pp.Mnozstvi);
                    }
                    if (ceS < 0)
                    {
                        string dssad = pp.Text2 ?? "";
                        // Negative lines take one group of tax codes when they are product "49" or
                        // when Text2 starts with "zlava" in any letter case. Other negative lines
                        // take a second group and print the note as an extra line.
                        if (jeZaloha || dssad.Length >= 5 && dssad.Substring(0, 5).ToLower() == "zlava")
                        {
                            if (pp.SkupinaDPH.JePrenesenaDanovaPovinnost)
                            {
                                dan = "6BNP";
                            }
                            else if (pp.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                            {
                                dan = "5BNN";
                            }
                            else if (pp.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Druhá_snížená_Sazba)
                            {
                                dan = "HBNN";
                            }
                            else if (pp.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba)
                            {
                                dan = "4BNN";
                            }
                            else
                            {
                                dan = "6BNN";
                            }
                        }
                        else
                        {
                            if (pp.SkupinaDPH.JePrenesenaDanovaPovinnost)
                            {
                                dan = "6ANP";
                            }
                            else if (pp.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                            {
                                dan = "5ANN";
                            }
                            else if (pp.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Druhá_snížená_Sazba)
                            {
                                dan = "HANN";
                            }
                            else if (pp.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba)
                            {
                                dan = "4ANN";
                            }
                            else
                            {
                                dan = "6ANN";
                            }



                            nazsec = (pp.Poznamka ?? "").Trim();
                        }


                    }
                    else
                    {
                        // Positive lines get their code from the VAT group. Reverse charge is
                        // checked before the rate kind, and exempt or unknown rates share one
                        // code.
                        if (pp.SkupinaDPH.JePrenesenaDanovaPovinnost)
                        {
                            dan = "3NNP";
                        }
                        else if (pp.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                        {
                            dan = "2NNN";
                        }
                        else if (pp.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Druhá_snížená_Sazba)
                        {
                            dan = "GNNN";
                        }
                        else if (pp.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba)
                        {
                            dan = "1NNN";
                        }
                        else if (pp.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Osvobozeno)
                        {
                            dan = "3NNN";
                        }
                        else
                        {
                            dan = "3NNN";
                        }
                    }
                    // The signed amount is summed, so negative lines lower the printed total.
                    celkem += ceS;
                    mj = pp.Jednotka?.Kod ?? "";
                    // Fixed widths keep the columns aligned: quantity in 8 characters with two
                    // decimals, unit price in 9 with three, amount in 11 with two.
                    mnozstvi = pp.Mnozstvi.ToString("F2").PadLeft(8);
                    cena = cS.ToString("F3").PadLeft(9);
                    castka = ceS.ToString("F2").PadLeft(11);


                    message += string.Format("{0}D{1}{0}k{2}{0}Q{3}{0}k{0}M{4}{0}k{0}J{5}{0}k", '^', nazev, eol, mnozstvi, mj, cena);
                    if (!string.IsNullOrWhiteSpace(nazsec))
                    {
                        message += string.Format("{0}R{1}{0}k", '^', nazsec);
                    }

                    message += string.Format("{0}{1}{2}EUR{3}", '\x001b', dan, castka, eol);
                }


                string celk = celkem.ToString("F2").PadLeft(12);

                message += string.Format("{0}k{1}{2}", '\x001b', celk, eol);//celkem
                message += string.Format("čdl.:{0}{1}", Cislo.ToString(), eol);
                message += string.Format("{0}e", '\x001b');



                // The file is written in code page 1250 so Central European characters such as č
                // reach the register as single bytes.
                System.IO.File.WriteAllText(msgFilePath, message, Encoding.GetEncoding(1250));
            }
            catch (Exception ex)
            {
                navrat = false;
                chyba = ex.Message;

            }
            return navrat;
        }



        /// <summary>
        /// Clears the existing entries, then re-posts stock and, for a sales receipt that is a tax
        /// document, payments. Success is stored in JeZuctovan and returned.
        /// </summary>
        public override bool ZuctujDoklad(ref string chyby)
        {
            base.ZuctujDoklad(ref chyby);
            // The current suppression setting is saved and restored at the end. Auto-completion of
            // entries therefore stays off only while the entries are rebuilt.
            bool potlacNeboBylSmazan = PotlacitDoplneniUcetnichZapisu;

            PotlacitDoplneniUcetnichZapisu = true;
            chyby = "";
            bool navrat = true;


            // Old entries are deleted first so that re-posting does not duplicate them.
            Session.Delete(UcetniZapisy);
            navrat &= ZuctujSklady(ref chyby);

            if (Typ == TypDodacihoListuEnum.Prodejka && JeDanovyDoklad)
            {
                // With the short-circuit &&, payments are not posted at all if stock posting has
                // already failed.
                navrat = navrat && ZuctujPlatby(ref chyby);
            }


            PrepoctiModryUcetniZapis(-1);
            JeZuctovan = navrat;

            PotlacitDoplneniUcetnichZapisu = potlacNeboBylSmazan;

            // After a failure, every entry created during this run is deleted, so a document is
            // never left half posted.
            if (!navrat)
            {
                Session.Delete(UcetniZapisy);
            }

            return navrat;
        }

        
    }
}
