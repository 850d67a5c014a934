/*
 * Stores a cash document (receipt or expense) and derives everything else from its rows. It
 * computes a signed turnover, opening and closing balances, and a VAT summary in RadkyDPH. It also
 * computes the totals EET needs and posts the document as accounting entries in UcetniZapisy. The
 * rows in Radky are the single source. PrepoctiDoklad and PrepoctiDPH turn them into document
 * totals and VAT summary rows, and ZuctujDoklad then reads both the rows and the summary to build
 * ledger entries, so the summary should be current before posting. For payments of issued
 * invoices, the document can also write per-invoice command files for a register whose format is
 * fixed by the control strings built below.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Torravio.Framework;
using DevExpress.Xpo;

namespace Alvilia.Aplikace
{

    [DataInfo("Pokladní doklad")]
    [Zkratka("PO")]
    public class PokladniDoklad : Doklad
    {
        /// <summary>
        /// Backing fields for the GetMemberValue/SetMemberValue pairs below; each property passes
        /// its own name as the member key to the base class.
        /// </summary>
        private DruhPokladnihoDokladuEnum _DruhDokladu;
        private Ucet _Ucet;
        private Pokladna _Pokladna;
        /// <summary>
        /// Backs a [NonPersistent] property, so the opening balance is not stored with the record;
        /// DoplnPocatecniZustatek is the method here that fills it.
        /// </summary>
        private decimal _PocatecniZustatek;

        public PokladniDoklad(Session session) : base(session)
        {
        }

        /// <summary>
        /// Lets code holding an AXSpace create the document; the explicit cast to Session fails at
        /// run time for a space that cannot be converted.
        /// </summary>
        public PokladniDoklad(AXSpace dataSpace) : base((Session)dataSpace)
        {
        }

        /// <summary>
        /// The document kind drives several results: the sign in Obrat and DPH, which ledger side
        /// cash and rows go to in ZuctujRadkyPokladníhoDokladu, and the early exits in the SK
        /// register logic.
        /// </summary>
        [AXBindable("Druh")]
        public DruhPokladnihoDokladuEnum DruhDokladu
        {
            get
            {
                return this.GetMemberValue<DruhPokladnihoDokladuEnum>("DruhDokladu", ref _DruhDokladu);
            }
            set
            {
                this.SetMemberValue<DruhPokladnihoDokladuEnum>("DruhDokladu", value, ref _DruhDokladu);
            }
        }

        [AXBindable("Pokladna")]
        public Pokladna Pokladna
        {
            get
            {
                return this.GetMemberValue<Pokladna>("Pokladna", ref _Pokladna);
            }
            set
            {
                this.SetMemberValue<Pokladna>("Pokladna", value, ref _Pokladna);
            }
        }

        /// <summary>
        /// Rows of the document; PrepoctiDoklad, PrepoctiDPH, PrepoctiEET, NastavUcetniDoklad and
        /// the posting code all work by iterating this collection.
        /// </summary>
        [Association("PO-RadkyPO")]
        [AXBindable("Řádky")]
        [PevnaVazba]
        public XPCollection<RadekPokladnihoDokladu> Radky
        {
            get
            {
                return GetCollection<RadekPokladnihoDokladu>("Radky");
            }
        }

        /// <summary>
        /// Cash account; posting refuses to run without it, and ZuctovanoMDminusDAL only sums
        /// entries booked on this account.
        /// </summary>
        [AXBindable("Účet pokladny")]
        public Ucet Ucet
        {
            get
            {
                return this.GetMemberValue<Ucet>("Ucet", ref _Ucet);
            }
            set
            {
                this.SetMemberValue<Ucet>("Ucet", value, ref _Ucet);
            }
        }

        /// <summary>
        /// Signed turnover: CastkaBezDPH is taken as positive when DruhDokladu's stored value is 0
        /// and negated otherwise, e.g. 500 becomes 500 or −500.
        /// </summary>
        [AXBindable("Obrat +/-", "n2")]
        [PersistentAlias("Iif(DruhDokladu=0,1,-1)*CastkaBezDPH")]
        public decimal Obrat
        {
            get
            {
                // Evaluated from the alias expression above, the same member the LINQ Sum in
                // DoplnPocatecniZustatek aggregates over earlier documents.
                return this.AXEvaluateAlias<decimal>("Obrat", true, false);
            }
        }

        /// <summary>
        /// Net amount already posted: sums Strana*Castka over this document's ledger entries on its
        /// own cash account; IsNull turns "no entries" into 0.
        /// </summary>
        [AXBindable("Zúčtováno MD-Dal (CM)", "n2")]
        [PersistentAlias("IsNull([<UcetniZapis>][Ucet.Oid = ^.Ucet.Oid and Doklad.Oid=^.Oid].sum(Strana*Castka),0)")]
        public decimal ZuctovanoMDminusDAL
        {
            get
            {
                return this.AXEvaluateAlias<decimal>("ZuctovanoMDminusDAL", true, false);
            }
        }

        [AXBindable("Počáteční zůstatek")]
        [NonPersistent]
        public decimal PocatecniZustatek
        {
            get
            {
                return this.GetMemberValue<decimal>("PocatecniZustatek", ref _PocatecniZustatek);
            }
            set
            {
                this.SetMemberValue<decimal>("PocatecniZustatek", value, ref _PocatecniZustatek);
            }
        }

        /// <summary>
        /// Closing balance is the opening balance plus the signed turnover, e.g. opening 700 and
        /// Obrat −250 give 450; AXCalculated names CastkaBezDPH as the member it follows.
        /// </summary>
        [AXBindable("Konečný zůstatek")]
        [NonPersistent]
        [AXCalculated(new string[] { "CastkaBezDPH" })]
        public decimal KonecnyZustatek
        {
            get
            {
                return PocatecniZustatek + Obrat;
            }
        }

        /// <summary>
        /// Doplni počáteční zůstatek do nove zalozeneho dokladu v knize pokladny.
        /// </summary>
        public void DoplnPocatecniZustatek()
        {
            // A series and a real date are both needed, because earlier documents are found by
            // series number and date.
            if (this.Rada != null && this.Datum > DateTime.MinValue)
            {
                // Sums Obrat of documents in the same series with a lower number and a date not
                // after this one; e.g. documents 1 (+1000) and 2 (−300) give document 3 an opening
                // balance of 700. The strict Cislo comparison keeps the document itself out of the
                // sum.
                this.PocatecniZustatek = this.Session
                    .Query<PokladniDoklad>()
                    .Where(x => x.Rada.Oid == this.Rada.Oid && x.Cislo < Cislo && x.Datum <= Datum)
                    .Sum(x => x.Obrat);

                // Tady se instanci sdeluje, ze je treba prepocitat CastkaBezDPH,
                // a iniciuje se tim automaticky prepocet i konecneho zustatku
                TriggerPropertyChanged("CastkaBezDPH");
            }
            else
            {
                // Without series or date there is no sequence to sum, so the balance starts from
                // zero.
                this.PocatecniZustatek = 0;
            }
        }

        #region POLOŽKY ZÁKLADU DPH

        /// <summary>
        /// The getter sums ZakladCM over the summary rows in memory, while the alias states the
        /// same sum for evaluation in the data layer; with no summary rows the result is 0.
        /// </summary>
        [AXBindable("Základ DPH", "n2")]
        [PersistentAlias("IsNull([<RadekDPH>][Doklad.Oid=^.Oid].sum(ZakladCM),0)")]
        public decimal ZakladDPH
        {
            get
            {
                return this.RadkyDPH.Sum(x => x.ZakladCM);
            }
        }

        [AXBindable("DPH", "n2")]
        [PersistentAlias("IsNull([<RadekDPH>][Doklad.Oid=^.Oid].sum(DanPovinnostCM+DanOdpocetCM),0)")]
        public decimal DPH
        {
            get
            {
                // Net VAT is oriented by document kind: with DanPovinnostCM 21 and DanOdpocetCM 0,
                // a receipt gives 21 and an expense gives −21.
                if (this.DruhDokladu == DruhPokladnihoDokladuEnum.PŘÍJEM)
                    return this.RadkyDPH.Sum(x => x.DanPovinnostCM - x.DanOdpocetCM);
                else
                    return this.RadkyDPH.Sum(x => x.DanOdpocetCM - x.DanPovinnostCM);
            }
        }

        #endregion

        #region PŘEPOČET HODNOT NA DOKLADU

        /// <summary>
        /// Přepočte celkovou částku dokladu podle jeho řádků.
        /// </summary>
        public override void PrepoctiDoklad()
        {
            // Base recalculation runs first, so the two assignments below override whatever it set
            // for these members.
            base.PrepoctiDoklad();

            // Row amounts are summed as they stand; no VAT is split off here, and the VAT amount
            // stays 0 on the document header.
            this.CastkaBezDPH = this.Radky.Sum(x => x.Castka);
            this.CastkaDPH = 0;
        }


        /// <summary>
        /// Rebuilds the VAT summary (RadkyDPH) from the rows. Only rows flagged JeDPH with a VAT
        /// group contribute. Lines of the same group add into one summary row, which is why the
        /// non-advance rows are reset to zero first.
        /// </summary>
        public void PrepoctiDPH()
        {
            // Summary rows not linked to an advance are zeroed first so the method can be run
            // repeatedly without adding the lines twice. Rows linked to an advance are kept and
            // never deleted below.
            foreach (RadekDPH radek in RadkyDPH.Where(x => x.DokladZaloha == null))
            {
                radek.ZakladCM = 0;
                radek.DanPovinnostCM = 0;
                radek.DanOdpocetCM = 0;
            }

            // Přejdu každý řádek dokladu
            foreach (var radek in Radky)
            {
                // Řádek spadá do rekapitulace pouze, pokud je s DPH.
                if (radek.JeDPH && radek.SkupinaDPH != null)
                {
                    // Naleznu odpovídající řádek rekapitulace
                    RadekDPH raddph = this.RadkyDPH.FirstOrDefault(x => x.JeProSkupinuBezZalohy(radek.SkupinaDPH));

                    // Pokud neexistuje, založím ho
                    if (raddph == null)
                    {
                        // A new summary row starts with zero amounts and is tied to the line's
                        // group, so the additions below begin from 0.
                        raddph = new RadekDPH(this.Session);

                        raddph.SkupinaDPH = radek.SkupinaDPH;

                        // Adding it to RadkyDPH makes the next line of the same group find it
                        // through FirstOrDefault instead of creating a second one.
                        this.RadkyDPH.Add(raddph);
                    }

                    // K řádku rekapitulace připočítám hodnoty z řádku dokladu
                    raddph.ZakladCM += radek.Zaklad;
                    // Deduction and liability are accumulated separately; DPH and posting later
                    // pick one or the other by document kind.
                    raddph.DanOdpocetCM += radek.DPHOdpocet;
                    raddph.DanPovinnostCM += radek.DPHPovinnost;

                    // These flags are overwritten by every line of the group, so the summary row
                    // keeps the values of the last such line processed.
                    raddph.PouzitPomer = radek.PomerDPH;
                    raddph.Kratit = radek.KratitDPH;
                }
            }

            // Rekapitulace DPH dokladu musí obsahovat pouze skupiny DPH, na které jsou na dokladu řádky.
            foreach (var removerow in RadkyDPH.ToList().Where(x => x.DokladZaloha == null))
            {
                // A group whose line bases net to zero is removed as well, even if its tax amounts
                // are not zero.
                if (removerow.ZakladCM == 0)
                {
                    // The loop runs over a ToList copy, so deleting rows does not change the
                    // collection being enumerated.
                    removerow.Delete();
                }
                else
                {
                    // Rows that stay get their national-currency amounts recomputed after all
                    // additions, so they reflect the final sums.
                    removerow.prepoctiNaNarodniMenu();
                }
            }
        }

        #endregion

        #region E-TRŽBA

        /// <summary>
        /// Připraví hodnoty dokladu pro EET
        /// </summary>
        public override void PrepoctiEET()
        {
            // Inicializace sumarnich promennych
            decimal zaklad = 0; // Zaklad DPH pro uplatneni zakladni sazby DPH
            decimal dph = 0; // DPH za uplatneni zakladni sazby DPH
            decimal zaklad_snizena = 0; // Zaklad DPH pro uplatneni snizene sazby DPH
            decimal dph_snizena = 0; // DPH za uplatneni snizene sazby DPH
            decimal zaklad_snizena2 = 0; // Zaklad DPH pro uplatneni druhe snizene sazby DPH
            decimal dph_snizena2 = 0; // DPH za uplatneni druhe snizene sazby DPH
            decimal bezdph = 0; // Oslobozeno od DPH

            // Totals are built only when EET evidence is switched on and the document's series has
            // an EET profile. Only rows flagged PlatbaEET count. They are sorted into the basic,
            // reduced and second-reduced rate buckets, with everything else going to the exempt
            // bucket, and then converted to the national currency.
            if (SupervisorKlasikCore.Nastaveni.DruhEET != DruhEETEnum.Bez_evidence)
            {
                // The null-conditional means a document without a series skips EET and falls
                // through to the SK register block.
                if (Rada?.ProfilEET != null)
                {
                    #region Trzba je v souladu s EET

                    // Projdu radky dokladu
                    foreach (RadekPokladnihoDokladu radek in Radky.Where(x => x.PlatbaEET))
                    {
                        // Radek je platbou za EET

                        #region Radek se sklady z jedne nebo vice sazeb DPH

                        if (radek.JeDPH)
                        {
                            // For a VAT row the row already carries its base and liability, so
                            // they are added to the bucket unchanged.
                            if (radek.SkupinaDPH != null)
                            {
                                // Zde uz mam radek s jednou ze sazeb DPH

                                #region Vypocty EET

                                if (radek.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba)
                                {
                                    zaklad = zaklad + radek.Zaklad;
                                    dph = dph + radek.DPHPovinnost;
                                }
                                else if (radek.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                                {
                                    zaklad_snizena = zaklad_snizena + radek.Zaklad;
                                    dph_snizena = dph_snizena + radek.DPHPovinnost;
                                }
                                else if (radek.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Druhá_snížená_Sazba)
                                {
                                    zaklad_snizena2 = zaklad_snizena2 + radek.Zaklad;
                                    dph_snizena2 = dph_snizena2 + radek.DPHPovinnost;
                                }
                                // Pokud radek NEMÁ SAZBU DPH, je osvobozen od DPH
                                else
                                {
                                    // A VAT group whose rate type is none of the three counts the
                                    // whole row amount as exempt.
                                    bezdph += radek.Castka;
                                }

                                #endregion
                            }
                            // Pokud Radek NEMÁ SAZBU DPH, je osvobozen od DPH
                            else
                            {
                                // A VAT row without a group also counts in full as exempt.
                                bezdph += radek.Castka;
                            }
                        }
                        #endregion // JE DPH

                        #region Mam radek bez DPH

                        else
                        {
                            #region Mam radek bez DPH z nejakeho duvodu

                            // A non-VAT row that still has a group is treated as a gross amount,
                            // and the tax is extracted from it.
                            if (radek.SkupinaDPH != null)
                            {
                                decimal castka_za0 = 0;
                                decimal castka_bezDPH = 0;
                                decimal castka_za1 = 0;
                                decimal castka_bezDPH1 = 0;
                                decimal castka_za2 = 0;
                                decimal castka_bezDPH2 = 0;
                                decimal nadpocet = 0;

                                // EET Zaokrouhlení na setiny
                                decimal castka_radek =
                                    Torravio.Framework.AXMath.Round(radek.Castka, 2);

                                // Na zaklade sazby DPH se rozhodne o vypoctu dane.
                                if (radek.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba)
                                {
                                    // The tax part of a gross amount is amount × rate/(100 +
                                    // rate), e.g. 121.00 at rate 21 gives 21.00, leaving 100.00 as
                                    // castka_za0.
                                    castka_bezDPH = Torravio.Framework.AXMath.Round((
                                            castka_radek *
                                            Convert.ToDecimal((radek.SkupinaDPH.Sazba / (100 + radek.SkupinaDPH.Sazba)))), 2);

                                    castka_za0 = castka_radek - castka_bezDPH;
                                }
                                else if (radek.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                                {
                                    castka_bezDPH1 = Torravio.Framework.AXMath.Round((
                                            castka_radek *
                                            Convert.ToDecimal((radek.SkupinaDPH.Sazba / (100 + radek.SkupinaDPH.Sazba)))), 2);

                                    castka_za1 = castka_radek - castka_bezDPH1;

                                }
                                else if (radek.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Druhá_snížená_Sazba)
                                {
                                    castka_bezDPH2 = Torravio.Framework.AXMath.Round((
                                            castka_radek *
                                            Convert.ToDecimal((radek.SkupinaDPH.Sazba / (100 + radek.SkupinaDPH.Sazba)))), 2);

                                    castka_za2 = castka_radek - castka_bezDPH2;
                                }
                                // Pokud nemá položka sazbu DPH, je osvobozena od DPH
                                else
                                {
                                    // The exempt amount is the whole rounded row amount, with no
                                    // tax extracted.
                                    nadpocet = castka_radek;
                                }

                                // All six pairs are added every time; only the pair of the matched
                                // rate is non-zero, so the others add nothing.
                                zaklad = zaklad + castka_za0;
                                dph = dph + castka_bezDPH;

                                zaklad_snizena = zaklad_snizena + castka_za1;
                                dph_snizena = dph_snizena + castka_bezDPH1;

                                zaklad_snizena2 = zaklad_snizena2 + castka_za2;
                                dph_snizena2 = dph_snizena2 + castka_bezDPH2;

                                bezdph = bezdph + nadpocet;
                            }

                            #endregion

                            else
                            {
                                // Radek nema ani skupinu DPH

                                // Pokud je radek úhradou salda, pak dohledat zda uhrazeny doklad
                                // ma sazby DPH
                                if (radek.JeUhradaSalda)
                                {
                                    // For a payment of a balance item, the split follows the VAT
                                    // summary of the paid document, scaled to the amount actually
                                    // paid.
                                    decimal zaklad1 = 0;
                                    decimal dph1 = 0;
                                    decimal zaklad_snizena1 = 0;
                                    decimal dph_snizena1 = 0;
                                    decimal zaklad_snizena21 = 0;
                                    decimal dph_snizena21 = 0;
                                    decimal bezdph1 = 0;
                                    // EET zaokrouhleni na setiny
                                    decimal castka_radek = Torravio.Framework.AXMath.Round(radek.Castka, 2);
                                    // Odhalim doklad, ktery se hradi
                                    Doklad Duh = radek?.PolozkaSalda?.Doklad;

                                    // A row without a balance item or document yields null here
                                    // and contributes nothing to the totals.
                                    if (Duh != null)
                                    {
                                        // Nacitam hodnoty DPH z dokladu
                                        bezdph1 = Torravio.Framework.AXMath.Round(Duh.CastkaZaokrouhleni, 2);

                                        // Summary rows of the paid document are bucketed by rate
                                        // type; any other type adds base plus liability to the
                                        // exempt bucket, which starts from the paid document's
                                        // rounding amount.
                                        foreach (RadekDPH item in Duh.RadkyDPH)
                                        {
                                            if (item.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Základní_sazba)
                                            {
                                                zaklad1 += item.ZakladCM;
                                                dph1 += item.DanPovinnostCM;
                                            }
                                            else if (item.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Snížená_sazba)
                                            {
                                                zaklad_snizena1 += item.ZakladCM;
                                                dph_snizena1 += item.DanPovinnostCM;
                                            }
                                            else if (item.SkupinaDPH.DruhSazby == DruhSazbyDPHEnum.Druhá_snížená_Sazba)
                                            {
                                                zaklad_snizena21 += item.ZakladCM;
                                                dph_snizena21 += item.DanPovinnostCM;
                                            }
                                            else
                                            {
                                                bezdph1 += (item.ZakladCM + item.DanPovinnostCM);
                                            }
                                        }

                                        decimal pom = 0;
                                        decimal celkem = zaklad1 + dph1 + zaklad_snizena1 + dph_snizena1 +
                                                         zaklad_snizena21 + dph_snizena21 + bezdph1;
                                        // A factor of 1 keeps the paid document's figures
                                        // unchanged when the payment equals its total, or when the
                                        // total is 0 and nothing can be scaled.
                                        pom = 1;
                                        if (celkem != castka_radek && celkem != 0)
                                        {
                                            // Partial payment: e.g. a 1210.00 document (1000 base
                                            // + 210 tax) paid with 605.00 gives a factor of 0.5, a
                                            // base of 500.00 and tax of 105.00.
                                            pom = Torravio.Framework.AXMath.Round(castka_radek / celkem, 6);
                                            zaklad1 = Torravio.Framework.AXMath.Round(zaklad1 * pom, 2);
                                            dph1 = Torravio.Framework.AXMath.Round(dph1 * pom, 2);
                                            zaklad_snizena1 = Torravio.Framework.AXMath.Round(zaklad_snizena1 * pom, 2);
                                            dph_snizena1 = Torravio.Framework.AXMath.Round(dph_snizena1 * pom, 2);
                                            zaklad_snizena21 = Torravio.Framework.AXMath.Round(zaklad_snizena21 * pom, 2);
                                            dph_snizena21 = Torravio.Framework.AXMath.Round(dph_snizena21 * pom, 2);
                                            // The exempt part is taken as the remainder, so after
                                            // rounding the buckets still add up to exactly the
                                            // amount paid; 605 − 500 − 105 gives 0 in the example.
                                            bezdph1 = castka_radek - zaklad1 - dph1 - zaklad_snizena1
                                                          - dph_snizena1 - zaklad_snizena21 - dph_snizena21;
                                        }


                                        zaklad = zaklad + zaklad1;
                                        dph = dph + dph1;
                                        zaklad_snizena = zaklad_snizena + zaklad_snizena1;
                                        dph_snizena = dph_snizena + dph_snizena1;
                                        zaklad_snizena2 = zaklad_snizena2 + zaklad_snizena21;
                                        dph_snizena2 = dph_snizena2 + dph_snizena21;
                                        bezdph = bezdph + bezdph1;
                                    }
                                }
                            }
                        }

                        #endregion
                    }

                    // Přepočet na národní měnu pro EET
                    if (this.Mena.Oid != Mena.OidNarodniMeny)
                    {
                        // In the indirect quotation setting amounts are divided by the rate,
                        // otherwise multiplied. E.g. 100.00 with rate 25 gives 2500.00 directly,
                        // and with 0.04 indirectly it also gives 2500.00.
                        if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                        {
                            zaklad = AXMath.Round(zaklad / Convert.ToDecimal(this.KurzMeny), 2);
                            dph = AXMath.Round(dph / Convert.ToDecimal(this.KurzMeny), 2);
                            zaklad_snizena = AXMath.Round(zaklad_snizena / Convert.ToDecimal(this.KurzMeny), 2);
                            dph_snizena = AXMath.Round(dph_snizena / Convert.ToDecimal(this.KurzMeny), 2);
                            zaklad_snizena2 = AXMath.Round(zaklad_snizena2 / Convert.ToDecimal(this.KurzMeny), 2);
                            dph_snizena2 = AXMath.Round(dph_snizena2 / Convert.ToDecimal(this.KurzMeny), 2);
                            bezdph = AXMath.Round(bezdph / Convert.ToDecimal(this.KurzMeny), 2);
                        }
                        else
                        {
                            zaklad = AXMath.Round(zaklad * Convert.ToDecimal(this.KurzMeny), 2);
                            dph = AXMath.Round(dph * Convert.ToDecimal(this.KurzMeny), 2);
                            zaklad_snizena = AXMath.Round(zaklad_snizena * Convert.ToDecimal(this.KurzMeny), 2);
                            dph_snizena = AXMath.Round(dph_snizena * Convert.ToDecimal(this.KurzMeny), 2);
                            zaklad_snizena2 = AXMath.Round(zaklad_snizena2 * Convert.ToDecimal(this.KurzMeny), 2);
                            dph_snizena2 = AXMath.Round(dph_snizena2 * Convert.ToDecimal(this.KurzMeny), 2);
                            bezdph = AXMath.Round(bezdph * Convert.ToDecimal(this.KurzMeny), 2);
                        }
                    }

                    // Returning here means the SK register decision below is made only for
                    // documents that did not take the EET path.
                    return;
                }
                #endregion
            }

            // Counts rows that pay a balance item whose document is an issued invoice; rows
            // without a balance item do not count.
            if (SupervisorKlasikCore.Nastaveni.REGTrzebSK)
            {
                // Počet řádků, které hradí vystavenou fakturu
                int pocetFakturVystavenych = this.Radky.Where(x =>
                {
                    if (x.JeUhradaSalda)
                    {
                        var item = x.PolozkaSalda;
                        if (item != null)
                        {
                            return (item.Doklad is FakturaVystavena);
                        }
                    }
                    return false;
                }).Count();

                // Expense documents never qualify, and receipts qualify only with at least one
                // such row.
                if (DruhDokladu == DruhPokladnihoDokladuEnum.VÝDEJ || pocetFakturVystavenych == 0)
                {
                    JeRegTrzbaSK = false;
                }
                else
                {
                    JeRegTrzbaSK = true;
                }
            }
        }

        #endregion


        /// <summary>
        /// Rozhodne o tom, jestli je dokument ucetnim dokladem
        /// </summary>
        public override void NastavUcetniDoklad()
        {
            // Pomocí LINQ zjistím, zda na pokladním dokladu existuje alespoň jeden nenulový řádek, jehož druh pohybu má jiný kód než "00".
            bool pomocna = Radky.Any(x => x.DruhPohybu?.Kod != "00" && x.Castka != 0);

            // A row counts when it has a non-zero amount and its movement kind's code differs from
            // "00"; a row with no movement kind also counts, because the null code differs from
            // "00".
            if (pomocna)
            {
                JeUcetniDoklad = true;
            }
            else
            {
                JeUcetniDoklad = false;
            }

            // For a non-accounting document, DUUP and JeZuctovan keep their previous values.
            if (JeUcetniDoklad)
            {
                // The accounting date is taken from the document date.
                DUUP = Datum;

                // Posted status here only reflects whether ledger entries exist, not whether they
                // balance.
                if (this.UcetniZapisy.Count == 0)
                {
                    JeZuctovan = false;
                }
                else
                {
                    JeZuctovan = true;
                }
            }
        }

        /// <summary>
        /// Fills the document with one receipt row per selected issued advance and copies the
        /// customer details. It returns false with a message in chyba when the document is
        /// read-only or no cash movement kind with code "21" exists.
        /// </summary>
        public bool NactiPohybyZeZaloh(IEnumerable<int> KliceZalohovychFaktur, ref string chyba)
        {
            if (this.DatovyProstor.ReadOnly)
            {
                chyba = "Pokladní doklad není ve stavu editace";
                return false;
            }
            // The kind is switched to receipt before the movement-kind lookup, so it stays changed
            // even when that lookup fails.
            this.DruhDokladu = DruhPokladnihoDokladuEnum.PŘÍJEM;
            DruhPohybuPokladny pl_druh =
                Session.Query<DruhPohybuPokladny>().Where(x => x.Kod == "21").FirstOrDefault();
            if (pl_druh == null)
            {
                chyba = "Nenalazen DP pro úhradu zálohy";
                return false;
            }
            // Advances are loaded by key with Contains, so a key listed twice yields one row, and
            // an empty key list adds no rows yet returns true.
            var zalohy = Session.Query<ZalohaVystavena>()
                .Where(x => KliceZalohovychFaktur.Contains(x.Oid)).ToList();

            bool first = true; // Informace ziskana z prvni zalohy je platna i pro ostatní.
            foreach (var zaloha in zalohy)
            {
                // The subject is taken from an advance only if the document has none yet; an
                // existing subject is kept.
                if (this.Subjekt == null)
                {
                    this.Subjekt = zaloha.Subjekt;
                }

                // Overwritten for every advance, so the last one processed decides whether prices
                // include VAT.
                this.JsouCenySDPH = zaloha.JsouCenySDPH;

                if (first)
                {
                    this.HS_Obj = zaloha.HS_Obj;
                    this.PravniSubjektJmeno = zaloha.PravniSubjektJmeno;
                    this.PravniSubjektJmeno2 = zaloha.PravniSubjektJmeno2;
                    this.ProvozovnaJmeno = zaloha.ProvozovnaJmeno;
                    this.ZkopirujSidloZ(zaloha);
                    this.ProvozovnaKontaktniOsoba = zaloha.ProvozovnaKontaktniOsoba;
                    this.ProvozovnaKontaktniEmail = zaloha.ProvozovnaKontaktniEmail;
                    this.ProvozovnaKontaktniJmeno = zaloha.ProvozovnaKontaktniJmeno;
                    this.ProvozovnaKontaktniTelefon = zaloha.ProvozovnaKontaktniTelefon;
                }

                // The row is attached to the document before its fields are set, and the advance's
                // balance item is linked so posting can treat the row as a payment of that item.
                RadekPokladnihoDokladu radek = new RadekPokladnihoDokladu(this.Session);
                this.Radky.Add(radek);
                radek.DruhPohybu = pl_druh;
                radek.PolozkaSalda = zaloha.PolozkaSalda;

                first = false;
            }

            return true;
        }


        public override bool ZuctujDoklad(ref string chyby)
        {
            // Re-posts the document from scratch. The previous flag is saved and
            // PotlacitDoplneniUcetnichZapisu is raised while entries are rebuilt, then restored
            // before returning. Existing entries are deleted first, so repeated calls do not add
            // entries twice.
            bool PotlacitDoplneniUcetnichZapisuOld = this.PotlacitDoplneniUcetnichZapisu;
            this.PotlacitDoplneniUcetnichZapisu = true;
            chyby = "";
            bool vysledek = true;

            this.Session.Delete(this.UcetniZapisy); // Startujeme s prazdnejma rukama.

            // Row posting errors are appended to chyby and clear vysledek, but the remaining steps
            // still run.
            vysledek &= this.ZuctujRadkyPokladníhoDokladu(ref chyby);

            // Runs after all row and VAT entries exist, so it sees the complete set of entries for
            // this document.
            this.PrepoctiModryUcetniZapis(-1);

            // The posted flag mirrors the outcome of row posting, so a document with errors is
            // marked as not posted even though entries were written.
            this.JeZuctovan = vysledek;

            this.PotlacitDoplneniUcetnichZapisu = PotlacitDoplneniUcetnichZapisuOld;

            return vysledek;
        }

        public bool ZuctujRadkyPokladníhoDokladu(ref string chyby)
        {
            bool vysledek = true;
            StranaObratuUctuEnum StranaBila, StranaSpatna;

            // Dates on or before 1 Jan 1900 are rejected before any entry is created.
            if (this.Datum <= new DateTime(1900, 01, 01))
            {
                chyby += $"Chybné datum operace {Datum}";
                return false;
            }
            // Entries need a monthly turnover period whose date range contains the document date;
            // without one the method stops with a message.
            UcetniMesic rc = this.Session.Query<UcetniMesic>().Where(x =>
                x.DatumOd.Date <= this.Datum.Date &&
                x.DatumDo.Date >= this.Datum.Date &&
                x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat).FirstOrDefault();

            if (rc == null)
            {
                chyby += $"Nenalezeno účetní období pro datum {Datum}";
                return false;
            }

            this.Session.GetObjectByKey<Mena>(Mena.OidNarodniMeny);

            DateTime datumDokladu = this.Datum;
            DruhPokladnihoDokladuEnum druhDokladu = this.DruhDokladu;
            // Header numbers are handed out in creation order. If the first row swaps sides, the
            // swapped header gets 1 and the ordinary cash header gets 2.
            int zapis = 0;

            UcetniZapis ZapisObratuPokladny = null; // Budouci zapis pro pohyby, ktere jdou primo do pokladny
            UcetniZapis samostatnejDPennyZap327 = null; // Budouci zapis pro pohyby s prehozenou stranou uctu

            // Both header kinds are booked on the cash account, so posting stops early when it is
            // missing.
            Ucet mujUcet = Ucet;

            if (mujUcet == null)
            {
                chyby += "Chybí účet pokladny";
                return false;
            }

            // The side for row entries is chosen by kind: a receipt puts rows on Dal (the cash
            // header goes to MD), and an expense does the reverse. Rows flagged PrehoditStranuUctu
            // use the opposite side.
            if (druhDokladu == DruhPokladnihoDokladuEnum.PŘÍJEM)
            {
                StranaBila = StranaObratuUctuEnum.Dal;
                StranaSpatna = StranaObratuUctuEnum.MD;
            }
            else
            {
                StranaBila = StranaObratuUctuEnum.MD;
                StranaSpatna = StranaObratuUctuEnum.Dal;
            }

            // Separate line counters for the two headers: rows under the cash header are numbered
            // 1, 2, 3… by rzapis, and swapped rows are numbered by rradek under the other header,
            // whose own line is 0.
            int rzapis = 0;
            int rradek = 0;
            // Running total of national-currency amounts, checked against the converted document
            // amount at the end.
            decimal supervizeCMucet = 0;
            // The last entry that is not swapped and has no balance item; a currency rounding
            // difference is pushed into it.
            UcetniZapis UcetniZapisProKurzoveRozdiloLzeUpravit = null;

            foreach (RadekPokladnihoDokladu r in Radky)
            {
                // Headers are created lazily, so a document without swapped rows gets only the
                // cash header.
                if (r.PrehoditStranuUctu)
                {
                    if (samostatnejDPennyZap327 == null)
                    {
                        samostatnejDPennyZap327 = new UcetniZapis(this.DatovyProstor);
                        mujUcet = Ucet;

                        samostatnejDPennyZap327.Datum = datumDokladu;
                        samostatnejDPennyZap327.UcetniMesic = rc;
                        zapis++;
                        samostatnejDPennyZap327.Zapis = zapis;
                        samostatnejDPennyZap327.Radek = 0;
                        samostatnejDPennyZap327.Ucet = mujUcet;
                        if (druhDokladu == DruhPokladnihoDokladuEnum.PŘÍJEM)
                            samostatnejDPennyZap327.Strana = StranaObratuUctuEnum.Dal;
                        else
                            samostatnejDPennyZap327.Strana = StranaObratuUctuEnum.MD;
                        samostatnejDPennyZap327.Mena = this.Mena;
                        samostatnejDPennyZap327.KurzMeny = this.KurzMeny;
                        samostatnejDPennyZap327.Subjekt = this.Subjekt;

                        samostatnejDPennyZap327.Poznamka = this.Popis;

                        UcetniZapisy.Add(samostatnejDPennyZap327);
                    }
                }
                else
                {
                    // The header carries date, period, account, side, currency and subject; no
                    // amount is set on it in this method.
                    if (ZapisObratuPokladny == null)
                    {
                        ZapisObratuPokladny = new UcetniZapis(this.DatovyProstor);

                        // Zjistím účet pokladny.
                        if (mujUcet == null)
                        {
                            chyby += "Chybí účet pokladny";
                            return false;
                        }

                        ZapisObratuPokladny.Datum = datumDokladu;
                        ZapisObratuPokladny.UcetniMesic = rc;
                        zapis++;
                        ZapisObratuPokladny.Zapis = zapis;
                        ZapisObratuPokladny.Radek = 0;
                        ZapisObratuPokladny.Ucet = mujUcet;
                        if (druhDokladu == DruhPokladnihoDokladuEnum.PŘÍJEM)
                            ZapisObratuPokladny.Strana = StranaObratuUctuEnum.MD;
                        else
                            ZapisObratuPokladny.Strana = StranaObratuUctuEnum.Dal;
                        ZapisObratuPokladny.Mena = this.Mena;
                        ZapisObratuPokladny.KurzMeny = this.KurzMeny;
                        ZapisObratuPokladny.Subjekt = this.Subjekt;

                        ZapisObratuPokladny.Poznamka = this.Popis;

                        UcetniZapisy.Add(ZapisObratuPokladny);
                    }
                }

				// For VAT rows only the base is posted here; their tax comes from the VAT summary
				// loop below.
				decimal castkaDom = 0;
                decimal castkaKc = 0;

                // U řádku s DPH se účtuje pouze základ, DPH se zaúčtuje z rekapitulace DPH.
                if (r.JeDPH)
                {
                    castkaDom = r.Zaklad;
                }
                else
                {
                    castkaDom = r.Castka;
                }
                // Conversion to national currency follows the quotation setting, e.g. a base of
                // 100.00 with rate 25.5 gives 2550.00 when multiplying.
                if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
                {
                    castkaKc = Convert.ToDecimal(AXMath.Round((double)((float)castkaDom / this.KurzMeny), 2));
                }
                else
                {
                    castkaKc = Convert.ToDecimal(AXMath.Round((double)((float)castkaDom * this.KurzMeny), 2));
                }

                Ucet ucetProZapis;
                if (r.JeDPH)
                {
                    ucetProZapis = r.Ucet;
                }
                else
                {
                    ucetProZapis = r.Ucet;
                }

                Subjekt uSub = null;
                Stredisko uStredisko = null;
                Cinnost uCinnost = null;
                Zakazka uZakazka = null;
                Stroj uStroj = r.Stroj;

                uSub = this.Subjekt;
                uStredisko = r.Stredisko;
                uCinnost = r.Cinnost;
                uZakazka = r.Zakazka;

                // A jesliže je ucet saldokontní, doplňuji do zapisu i identifikaci saldokontní položky.
                PolozkaSaldokonta ps = null;
                PohybSaldokonta ph = null;
                decimal cs = 0;

                // On a balance-tracked account the entry must point to a balance movement or to an
                // item of the "other balance" kind. Otherwise an error is recorded, but the entry
                // is still created without the link.
                if (ucetProZapis != null && ucetProZapis.JeSaldokontni)
                {
                    if (r.PohybSaldokonta != null)
                    {
                        ph = r.PohybSaldokonta;
                        ps = r.PohybSaldokonta.PolozkaSalda;
                        // The movement's own amount goes into CastkaSalda, so the balance side can
                        // follow the movement's amount.
                        cs = r.PohybSaldokonta.Castka;
                    }
                    else if (r.PolozkaSalda != null && r.PolozkaSalda.Druh == DruhPolozkySaldaEnum.Jiné_saldokonto)
                    {
                        ps = r.PolozkaSalda;
                    }
                    else
                    {
                        chyby += "Chybí položka saldokonta";
                        vysledek = false;
                    }
                }

                // Every row produces exactly one entry under its header, numbered after the
                // header's previous lines.
                UcetniZapis uz = new UcetniZapis(this.Session);
                if (r.PrehoditStranuUctu)
                {
                    if (samostatnejDPennyZap327 == null)
                    {
                        samostatnejDPennyZap327 = new UcetniZapis(this.DatovyProstor);
                        mujUcet = Ucet;

                        samostatnejDPennyZap327.Datum = datumDokladu;
                        samostatnejDPennyZap327.UcetniMesic = rc;
                        zapis++;
                        samostatnejDPennyZap327.Zapis = zapis;
                        samostatnejDPennyZap327.Radek = 0;
                        samostatnejDPennyZap327.Ucet = mujUcet;
                        if (druhDokladu == DruhPokladnihoDokladuEnum.PŘÍJEM)
                            samostatnejDPennyZap327.Strana = StranaObratuUctuEnum.Dal;
                        else
                            samostatnejDPennyZap327.Strana = StranaObratuUctuEnum.MD;
                        samostatnejDPennyZap327.Mena = this.Mena;
                        samostatnejDPennyZap327.KurzMeny = this.KurzMeny;
                        samostatnejDPennyZap327.Subjekt = this.Subjekt;

                        samostatnejDPennyZap327.Poznamka = this.Popis;

                        UcetniZapisy.Add(samostatnejDPennyZap327);
                    }
                    uz.Zapis = samostatnejDPennyZap327.Zapis;
                    rradek++;
                    uz.Radek = rradek;
                }
                else
                {
                    uz.Zapis = ZapisObratuPokladny.Zapis;
                    rzapis++;
                    uz.Radek = rzapis;
                }
                uz.Datum = this.Datum;
                uz.UcetniMesic = rc;
                uz.Ucet = ucetProZapis;

                // Swapped rows go to the opposite side with negated amounts, see the assignments
                // below.
                if (r.PrehoditStranuUctu)
                {
                    uz.Strana = StranaSpatna;
                }
                else
                {
                    uz.Strana = StranaBila;
                }
                uz.PohybSalda = ph;
                uz.PolozkaSalda = ps;
                uz.Subjekt = uSub;
                uz.Stroj = uStroj;
                uz.Stredisko = uStredisko;
                uz.Cinnost = uCinnost;
                uz.Zakazka = uZakazka;

                uz.Poznamka = r.Text;

                // The cash header takes the text of the first row that has one, unless Popis
                // already filled its note.
                if (ZapisObratuPokladny != null && String.IsNullOrWhiteSpace(ZapisObratuPokladny.Poznamka) &&
                    !String.IsNullOrWhiteSpace(r.Text))
                {
                    ZapisObratuPokladny.Poznamka = r.Text;
                }

                // Overrides uSub with the same document subject, so every row entry carries the
                // document's subject.
                uz.Subjekt = this.Subjekt;

                this.UcetniZapisy.Add(uz);
                uz.Mena = this.Mena;
                uz.KurzMeny = this.KurzMeny;

                // Swapped rows are left out of the control total and are never chosen for the
                // rounding adjustment.
                if (r.PrehoditStranuUctu)
                {
                    uz.Castka = -castkaDom;
                    uz.CastkaKC = -castkaKc;
                }
                else
                {
                    uz.Castka = castkaDom;
                    uz.CastkaKC = castkaKc;
                    uz.CastkaSalda = cs;
                    supervizeCMucet += uz.CastkaKC;

                    if (uz.PolozkaSalda == null)
                    {
                        // Entries tied to a balance item are skipped, so the adjustment does not
                        // alter an amount matched against a balance item.
                        UcetniZapisProKurzoveRozdiloLzeUpravit = uz;
                    }

                }
                // Set for swapped rows too, so the balance amount is written whichever branch ran.
                uz.CastkaSalda = cs;

                // A payment movement is split further only when the paid item or this document
                // uses a foreign currency.
                if (uz.PohybSalda != null && uz.PohybSalda.Druh == DruhPohybuSaldaOperativniEnum.Uhrazeno)
                {
                    if (!uz.PohybSalda.PolozkaSalda.Mena.JeNarodniMena ||
                        !uz.Mena.JeNarodniMena
                       )
                    {
                        // Resim pouze uhrady v cizi mene
                        BLUcetnictvi.RozepisUhraduSalda(uz);
                    }
                }

                // When an advance in the document's currency is paid on the matching side, the
                // advance takes this document's rate and is saved. That means an advance given
                // paid by an expense or an advance received paid by a receipt.
                if (
                    ps?.Mena.Oid == Mena.Oid &&
                    (
                        (ps.Druh == DruhPolozkySaldaEnum.Poskytnuta_záloha &&
                         StranaBila == StranaObratuUctuEnum.MD) ||
                        (ps.Druh == DruhPolozkySaldaEnum.Prijatá_záloha && StranaBila == StranaObratuUctuEnum.Dal)
                    )
                   )
                {
                    ps.KurzMeny = this.KurzMeny;
                    ps.ForceObjectSaving();
                }
            }

            // Pokud pohyb obsahuje DPH, pak se mi vygenerouji i ucetni zapisy.
            foreach (var raddph in RadkyDPH.Where(x => x.DanPovinnostKC != 0 || x.DanOdpocetKC != 0))
            {
                Ucet ucetBily;
                decimal dphKC;
                decimal dphCM;
                // A receipt posts VAT liability to the group's liability account, and an expense
                // posts the deduction to the deduction account. Summary rows with both national
                // amounts zero were filtered out above.
                if (this.DruhDokladu == DruhPokladnihoDokladuEnum.PŘÍJEM)
                {
                    dphKC = raddph.DanPovinnostKC;
                    dphCM = raddph.DanPovinnostCM;
                    ucetBily = raddph.SkupinaDPH?.UcetPovinnost;
                }
                else
                {
                    dphKC = raddph.DanOdpocetKC;
                    dphCM = raddph.DanOdpocetCM;
                    ucetBily = raddph.SkupinaDPH?.UcetOdpocet;
                }

                // A missing VAT account records an error and skips this summary row, and the
                // others are still posted.
                if (ucetBily == null)
                {
                    chyby += "Chybí účet DPH";
                    vysledek = false;
                }

                else
                {
                    // Najdu i odpovídající ucetní zápis.
                    UcetniZapis zapisHlavicky = ZapisObratuPokladny ?? samostatnejDPennyZap327;
                    // Tax is merged into an existing entry under the same header on the same
                    // account and side, so several summary rows sharing an account produce one
                    // entry.
                    UcetniZapis uzapisBily = UcetniZapisy
                        .Where(x => x.Zapis == zapisHlavicky.Zapis && x.Ucet == ucetBily && x.Strana == StranaBila)
                        .FirstOrDefault();
                    if (uzapisBily == null)
                    {
                        uzapisBily = new UcetniZapis(this.Session);
                        uzapisBily.Zapis = zapisHlavicky.Zapis;
                        uzapisBily.Radek = UcetniZapisy.Where(x => x.Zapis == zapisHlavicky.Zapis).Max(x => x.Radek) + 1;
                        uzapisBily.Datum = this.Datum;
                        uzapisBily.UcetniMesic = rc;
                        uzapisBily.Ucet = ucetBily;
                        uzapisBily.Strana = StranaBila;
                        uzapisBily.Subjekt = this.Subjekt;
                        this.UcetniZapisy.Add(uzapisBily);
                    }
                    // Zapisu se hodnoty a jsem u konce.
                    uzapisBily.Mena = this.Mena;
                    uzapisBily.KurzMeny = this.KurzMeny;
                    uzapisBily.CastkaKC += dphKC;
                    uzapisBily.Castka += dphCM;
                    // The national-currency tax joins the control total, so row bases plus tax can
                    // be compared with the whole document amount.
                    supervizeCMucet += dphKC;
                }
            }

            decimal supervize;

            // The document amount is converted the same way as the rows, giving the value the
            // entries should add up to.
            if (SupervisorKlasikCore.Nastaveni.NeprimaKotace)
            {
                supervize = AXMath.Round(this.Castka / Convert.ToDecimal(this.KurzMeny), 2);
            }
            else
            {
                supervize = AXMath.Round(this.Castka * Convert.ToDecimal(this.KurzMeny), 2);
            }

            // Pokud se soucet zapisu neshoduje s prepoctenou castkou dokladu a existuje zapis, ktery lze upravit,
            // promitne se do nej rozdil vznikly prepoctem kurzem.
            if (this.KurzMeny != 0 && supervize != supervizeCMucet && UcetniZapisProKurzoveRozdiloLzeUpravit != null)
            {
                // The rounding difference goes to one entry. E.g. a target of 3061.30 against
                // entries summing to 3061.29 adds 0.01 to it.
                UcetniZapisProKurzoveRozdiloLzeUpravit.CastkaKC += (supervize - supervizeCMucet);
            }

            return vysledek;
        }

        public override bool OdesliTrzbuNaRegPokladnuSK(string cesta, bool vymaz, ref string chyba)
        {
            // Writes one command file per row that pays an issued invoice. Returns false with
            // chyba set from the exception when writing fails, and later invoices are still
            // attempted.
            bool vysledek = true;
            // Pokud je pokladní doklad výdejem, pak nechci odesilat.
            if (DruhDokladu == DruhPokladnihoDokladuEnum.VÝDEJ)
            {
                // Expense documents produce no files and count as success.
                return true;
            }

            // Zpracuji jen řádky, které hradí vystavené faktury
            foreach (RadekPokladnihoDokladu item in Radky.Where(
                         x =>
                             x.PolozkaSalda != null &&
                             x.PolozkaSalda.Doklad is FakturaVystavena))
            {
                FakturaVystavena fv = item.PolozkaSalda.Doklad as FakturaVystavena;


                if (fv != null)
                {
                    // Cleared before each invoice is processed.
                    chyba = "";
                    try
                    {
                        string pom = cesta;
                        // The file is named after the invoice number, so two rows paying the same
                        // invoice write the same path and the later write replaces the earlier
                        // file.
                        string vystup = $"{pom}\\BLOCEKF{fv.Cislo}.txt";
                        string prikazy = "";

                        // The output is assembled from fixed control-character sequences and text
                        // markers in the exact order below; changing their order or spacing
                        // changes the file the register reads.
                        prikazy = $"{(char) 27}B{(char) 94}tÚhrada faktúry{((char) 13).ToString()}{((char) 10).ToString()}{((char) 13).ToString()}{((char) 10).ToString()}";

                        string cisloDok = fv.Cislo.ToString();
                        string castka = "";
                        string popis = "";
                        string regulace = "";

                        decimal castkaSkutecna = item.Castka;
                        // Negative amounts use a different control code and also carry the row's
                        // trimmed note as text.
                        if (castkaSkutecna < 0)
                        {
                            regulace = "9ANN";
                            popis = (item.Poznamka ?? "").Trim();
                        }
                        else
                        {
                            regulace = "0NNN";
                        }

                        // Amounts are printed with two decimals in the current culture and
                        // left-padded, to 11 characters here and to 12 for the second amount line.
                        castka = castkaSkutecna.ToString("F2").PadLeft(11);

                        prikazy +=
                            $"{(char) 94}I{cisloDok}{(char) 94}k{((char) 13).ToString()}{((char) 10).ToString()}";

                        if (!String.IsNullOrWhiteSpace(popis))
                        {
                            prikazy += $"{(char) 94}R{popis}{(char) 94}k";
                        }

                        prikazy +=
                            $"{(char) 27}{regulace}{castka}EUR{((char) 13).ToString()}{((char) 10).ToString()}";

                        string castkyikonto = "";

                        castkyikonto = castkaSkutecna.ToString("F2").PadLeft(12);

                        prikazy +=
                            $"{(char) 27}k{castkyikonto}EUR{((char) 13).ToString()}{((char) 10).ToString()}";


                        prikazy += $"{(char) 27}e";
                        // Written in code page 1250; WriteAllText creates the file or replaces an
                        // existing one.
                        System.IO.File.WriteAllText(vystup, prikazy, Encoding.GetEncoding(1250));
                    }
                    catch (Exception e)
                    {
                        // Failure for one invoice is recorded and the loop continues with the next
                        // row.
                        vysledek = false;
                        chyba = e.Message;
                    }
                }
            }

            return vysledek;
        }
    }
}
