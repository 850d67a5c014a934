/*
 * Builds a VAT difference report. It compares the rows of a selected VAT return either with the
 * live VAT ledger rows for the same months and year, or with another version of the return for the
 * same year and period. Each side is grouped by document, VAT group, subject of supply and the
 * reduction flag, its base and tax sums are added up, and the two grouped lists are
 * full-outer-joined on that key. Every key whose base, tax liability or tax deduction sums differ
 * becomes one RozdilDPH in lRozdily, which DejData returns as the report data. DejData also fills
 * the two header texts handed out by DejObjektPopisu, so it must run first for those texts to
 * match the data.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System.Collections;
using System.Linq.Expressions;

namespace Alvilia.Aplikace.Ulohy
{
    /// <summary>
    /// The rows this report actually shows are the RozdilDPH objects built in DejData, not the type
    /// named in the base class.
    /// </summary>
    public class FormSestavaPorovnaniDPH : FormSestavaTyp2<RadekPriznaniKDPH>
    {
        #region komponenty
        private AXLookUpControl lookUpUcetniPriznani1;
        private AXLookUpControl lookUpUcetniPriznani2;
        private AXSpinControl spinKVerzi;
        #endregion

        /// <summary>
        /// DejData clears and refills this same instance on every run and returns it, so a
        /// reference kept from an earlier call changes on the next run.
        /// </summary>
        public List<RozdilDPH> lRozdily = new List<RozdilDPH>();
        /// <summary>
        /// Header texts for the A side (the selected return) and the B side (ledger or compared
        /// version). Both are reset at the start of each DejData run and stay empty when no
        /// comparison is made.
        /// </summary>
        private string popisradkyA = "";
        private string popisradkyB = "";

        public FormSestavaPorovnaniDPH(AXFormTask task = null) : base(task) { }

        protected override void Init()
        {
            base.Init();
            lookUpUcetniPriznani1 = new AXLookUpControl(this, "lookUpUcetniPriznani1") { Caption = "Porovnat přiznání", Enabled = true };
            lookUpUcetniPriznani1.LookupClassinfo = DatovyProstor.Session.GetClassInfo<PriznaniKDPH>();
            // Preselects the return with the highest Oid. FirstOrDefault leaves the lookup empty
            // when no return exists, and DejData then only shows the "not entered" message.
            lookUpUcetniPriznani1.Data = DatovyProstor.Query<PriznaniKDPH>().OrderByDescending(x => x.Oid).FirstOrDefault();
            Add(lookUpUcetniPriznani1);

            lookUpUcetniPriznani2 = new AXLookUpControl(this, "lookUpUcetniPriznani2") { Caption = "s přiznáním", Enabled = true };
            lookUpUcetniPriznani2.LookupClassinfo = DatovyProstor.Session.GetClassInfo<PriznaniKDPH>();
            Add(lookUpUcetniPriznani2);

            // Starts disabled at 0 with a 0..0 range. PriZmeneVarianty turns it on with the value
            // 1 only for the return-versus-return variant.
            spinKVerzi = new AXSpinControl(this, "spinKVerzi") { Caption = "Srovnání s verzí", Data = 0, Enabled = false, MinValue = 0, MaxValue = 0 };
            Add(spinKVerzi);

        }

        public override List<string> DejVarianty()
        {
            // These strings must match exactly the case labels in DejData, the test in
            // PriZmeneVarianty and the value set in NastavPriznani. If one is renamed alone, the
            // switch matches no case and DejData returns null.
            return new List<string>() { "Přiznání k DPH x Kniha DPH", "Přiznání k DPH x Přiznání k DPH" };
        }

        public override IList DejData()
        {
            // Stays null when no return is selected, when the variant matches no case, or when the
            // compared version is not found, so callers get null rather than an empty list.
            IList Data = null;
            lRozdily.Clear();
            popisradkyA = "";
            popisradkyB = "";

            PriznaniKDPH A = lookUpUcetniPriznani1.Data as PriznaniKDPH;

            if (A != null)
            {
                // The message only informs and execution continues. With the ledger variant, every
                // ledger group of the period with a nonzero amount then shows up as missing from
                // the return.
                if (!A.Radky.Any())
                {
                    SupervisorCore.ShowDialogMessage($"U Přiznání k DPH {A.ThisString}{Environment.NewLine}nenalezeny zdrojové řádky k porovnání", "", SupervisorCore.AXDialogButtons.Yes, SupervisorCore.AXDialogIcons.Information);
                }
                switch (ZvolenaVarianta)
                {
                    case "Přiznání k DPH x Kniha DPH":
                        {
                            #region Kniha DPH
                            popisradkyA = A.ThisString;
                            // The B label carries the current time in the general short "g" format
                            // because the ledger is read live, not from a saved snapshot.
                            popisradkyB = $"Kniha DPH ke dni {DateTime.Now:g}";

                            // Keeps ledger rows whose VAT month lies between the return's MesicOd
                            // and MesicDo inclusive, in the return's Rok. For a return covering
                            // months 4 to 6, rows of months 4, 5 and 6 qualify. Rows without a
                            // month or a VAT group are skipped.
                            var actQuery = DatovyProstor.Query<RadekDPH>().Where(p =>
                            p.MesicDPH != null &&
                            (p.MesicDPH.Mesic >= A.MesicOd &&
                            p.MesicDPH.Mesic <= A.MesicDo) &&
                            p.MesicDPH.Rok == A.Rok &&
                            p.SkupinaDPH != null);
                            // Kratit is part of the key, so Max over "A"/"N" just yields the
                            // group's single letter, while Max on EvidencniCisloDD and DIC picks
                            // one value when a group holds several. For example, two rows of one
                            // document and key with bases 600 and 400 and liabilities 126 and 84
                            // become one group with 1000 and 210.
                            var act = actQuery.GroupBy(radek => new { DokladThisString = radek.Doklad.ThisString, radek.SkupinaDPH, radek.PredmetPlneni, radek.Kratit })
                                              .Select(g => new
                                              {
                                                  g.Key.DokladThisString,
                                                  EvidencniCisloDD = g.Max(x => x.EvidencniCisloDD),
                                                  DIC = g.Max(x => x.DIC),
                                                  g.Key.SkupinaDPH,
                                                  g.Key.PredmetPlneni,
                                                  Kratit = g.Max(x => x.Kratit ? "A" : "N"),
                                                  ZakladKC = g.Sum(x => x.ZakladKC),
                                                  DanPovinnostKC = g.Sum(x => x.DanPovinnostKC),
                                                  DanOdpocetKC = g.Sum(x => x.DanOdpocetKC)
                                              });

                            // Projects the saved return rows with the same property names, types
                            // and order as the ledger side. Both lists then share one anonymous
                            // type, which the join keys and the default rows rely on.
                            var puv = A.Radky.GroupBy(radek => new
                            {
                                radek.DokladThisString,
                                radek.SkupinaDPH,
                                radek.PredmetPlneni,
                                radek.Kratit
                            })
                               .Select(g => new
                               {
                                   g.Key.DokladThisString,
                                   EvidencniCisloDD = g.Max(x => x.EvidencniCisloDD),
                                   DIC = g.Max(x => x.DIC),
                                   g.Key.SkupinaDPH,
                                   g.Key.PredmetPlneni,
                                   Kratit = g.Max(x => x.Kratit ? "A" : "N"),
                                   ZakladKC = g.Sum(x => x.ZakladKC),
                                   DanPovinnostKC = g.Sum(x => x.DanPovinnostKC),
                                   DanOdpocetKC = g.Sum(x => x.DanOdpocetKC)
                               }).ToList();

                            // The ledger groups are the left side (the *Akt fields) and the return
                            // groups are the right side (the *Puv fields). Keys compare member by
                            // member on document text, VAT group, subject and the Kratit letter.
                            // The last two lambdas build rows with a null document and zero
                            // amounts, and the branches below read a null document as "this side
                            // has no matching group".
                            foreach (var diff in act.ToList().FullOuterJoin(puv.ToList(), rA => new { rA.DokladThisString, rA.SkupinaDPH, rA.PredmetPlneni, rA.Kratit }, rB => new { rB.DokladThisString, rB.SkupinaDPH, rB.PredmetPlneni, rB.Kratit },
                                (rA, rB, klic) => new
                                {
                                    dokladPuv = rB.DokladThisString,
                                    skupPuv = rB.SkupinaDPH,
                                    predmetPuv = rB.PredmetPlneni,
                                    kratitPuv = rB.Kratit,
                                    zakladPuv = rB.ZakladKC,
                                    danPovPuv = rB.DanPovinnostKC,
                                    danOdpPuv = rB.DanOdpocetKC,

                                    dokladAkt = rA.DokladThisString,
                                    skupAkt = rA.SkupinaDPH,
                                    predmetAkt = rA.PredmetPlneni,
                                    kratitAkt = rA.Kratit,
                                    zakladAkt = rA.ZakladKC,
                                    danPovAkt = rA.DanPovinnostKC,
                                    danOdpAkt = rA.DanOdpocetKC
                                },
                                rA => new { DokladThisString = (string)null, EvidencniCisloDD = (string)null, DIC = (string)null, SkupinaDPH = (SkupinaDPH)null, PredmetPlneni = (PredmetPlneniDPH)null, Kratit = "", ZakladKC = 0m, DanPovinnostKC = 0m, DanOdpocetKC = 0m },
                                rB => new { DokladThisString = (string)null, EvidencniCisloDD = (string)null, DIC = (string)null, SkupinaDPH = (SkupinaDPH)null, PredmetPlneni = (PredmetPlneniDPH)null, Kratit = "", ZakladKC = 0m, DanPovinnostKC = 0m, DanOdpocetKC = 0m }

                                ))
                            {
                                // Only amount differences produce a row. A matched key with equal
                                // sums, or an unmatched group whose three sums are all zero, is
                                // dropped because the missing side compares as zero. Example:
                                // return 1000/200/0 against ledger 1000/210/0 gives "Změna" with A
                                // = 1000, 200 and B = 1000, 210.
                                if (diff.danPovPuv != diff.danPovAkt || diff.danOdpPuv != diff.danOdpAkt || diff.zakladPuv != diff.zakladAkt)
                                {
                                    var rozdil = new RozdilDPH();

                                    // No return group exists for this key, so the row comes from
                                    // the ledger only. Only the B amounts are filled and the A
                                    // amounts stay 0.
                                    if (diff.dokladPuv == null)
                                    {
                                        rozdil.doklad = diff.dokladAkt;
                                        rozdil.skupina = diff.skupAkt;
                                        rozdil.predmet = diff.predmetAkt;
                                        rozdil.kratit = diff.kratitAkt;
                                        rozdil.zakladB = diff.zakladAkt;
                                        rozdil.danpovinnostB = diff.danPovAkt;
                                        rozdil.danopdocetB = diff.danOdpAkt;

                                        rozdil.Popis = $"Chybí v přiznání";
                                    }
                                    else if (diff.dokladAkt == null)
                                    {
                                        // The group exists only in the return, so only the A
                                        // amounts are filled and the B amounts stay 0.
                                        rozdil.doklad = diff.dokladPuv;
                                        rozdil.skupina = diff.skupPuv;
                                        rozdil.predmet = diff.predmetPuv;
                                        rozdil.kratit = diff.kratitPuv;
                                        rozdil.zakladA = diff.zakladPuv;
                                        rozdil.danpovinnostA = diff.danPovPuv;
                                        rozdil.danopdocetA = diff.danOdpPuv;

                                        rozdil.Popis = $"Chybí v knize DPH";
                                    }
                                    else
                                    {
                                        // Both sides matched on the full key, so the descriptive
                                        // fields taken from the return equal the ledger's.
                                        rozdil.doklad = diff.dokladPuv;
                                        rozdil.skupina = diff.skupPuv;
                                        rozdil.predmet = diff.predmetPuv;
                                        rozdil.kratit = diff.kratitPuv;

                                        rozdil.zakladA = diff.zakladPuv;
                                        rozdil.danpovinnostA = diff.danPovPuv;
                                        rozdil.danopdocetA = diff.danOdpPuv;

                                        rozdil.zakladB = diff.zakladAkt;
                                        rozdil.danpovinnostB = diff.danPovAkt;
                                        rozdil.danopdocetB = diff.danOdpAkt;

                                        rozdil.Popis = $"Změna";
                                    }
                                    lRozdily.Add(rozdil);
                                }
                            }
                            Data = lRozdily;
                            break;
                        }
                    #endregion
                    case "Přiznání k DPH x Přiznání k DPH":
                        #region Přiznání k DPH
                        // Used only in the Popis text of rows missing from the selected return.
                        int verzeA = A.Verze;

                        // Unboxes the spinner value as int. B is the return with the same Rok and
                        // Obdobi and that Verze. If none exists, nothing below runs, no message is
                        // shown and Data stays null. If the value equals A's own version, A may be
                        // found again, and matching sums then produce no rows.
                        int verzeB = (int)spinKVerzi.Data;
                        var B = DatovyProstor.Query<PriznaniKDPH>().Where(x => x.Rok == A.Rok && x.Obdobi == A.Obdobi && x.Verze == verzeB).FirstOrDefault(); ;
                        if (B != null)
                        {
                            popisradkyA = A.ThisString;
                            popisradkyB = B.ThisString;
                            // The selected return is the left side (the *A fields) and the
                            // compared version is the right side (the *B fields). The grouping and
                            // the default rows mirror the ledger variant.
                            var act = A.Radky.GroupBy(radek => new
                            {
                                radek.DokladThisString,
                                radek.SkupinaDPH,
                                radek.PredmetPlneni,
                                radek.Kratit
                            })
                            .Select(g => new
                            {
                                g.Key.DokladThisString,
                                EvidencniCisloDD = g.Max(x => x.EvidencniCisloDD),
                                DIC = g.Max(x => x.DIC),
                                g.Key.SkupinaDPH,
                                g.Key.PredmetPlneni,
                                Kratit = g.Max(x => x.Kratit ? "A" : "N"),
                                ZakladKC = g.Sum(x => x.ZakladKC),
                                DanPovinnostKC = g.Sum(x => x.DanPovinnostKC),
                                DanOdpocetKC = g.Sum(x => x.DanOdpocetKC)
                            });

                            var q = B.Radky.GroupBy(radek => new
                            {
                                radek.DokladThisString,
                                radek.SkupinaDPH,
                                radek.PredmetPlneni,
                                radek.Kratit
                            })
                            .Select(g => new
                            {
                                g.Key.DokladThisString,
                                EvidencniCisloDD = g.Max(x => x.EvidencniCisloDD),
                                DIC = g.Max(x => x.DIC),
                                g.Key.SkupinaDPH,
                                g.Key.PredmetPlneni,
                                Kratit = g.Max(x => x.Kratit ? "A" : "N"),
                                ZakladKC = g.Sum(x => x.ZakladKC),
                                DanPovinnostKC = g.Sum(x => x.DanPovinnostKC),
                                DanOdpocetKC = g.Sum(x => x.DanOdpocetKC)
                            });


                            foreach (var diff in act.ToList().FullOuterJoin(q.ToList(), rA => new { rA.DokladThisString, rA.SkupinaDPH, rA.PredmetPlneni, rA.Kratit }, rB => new { rB.DokladThisString, rB.SkupinaDPH, rB.PredmetPlneni, rB.Kratit },
                            (rA, rB, klic) => new
                            {
                                dokladA = rA.DokladThisString,
                                skupA = rA.SkupinaDPH,
                                predmetA = rA.PredmetPlneni,
                                kratitA = rA.Kratit,
                                zakladA = rA.ZakladKC,
                                danPovA = rA.DanPovinnostKC,
                                danOdpA = rA.DanOdpocetKC,

                                dokladB = rB.DokladThisString,
                                skupB = rB.SkupinaDPH,
                                predmetB = rB.PredmetPlneni,
                                kratitB = rB.Kratit,
                                zakladB = rB.ZakladKC,
                                danPovB = rB.DanPovinnostKC,
                                danOdpB = rB.DanOdpocetKC
                            },
                            rA => new { DokladThisString = (string)null, EvidencniCisloDD = (string)null, DIC = (string)null, SkupinaDPH = (SkupinaDPH)null, PredmetPlneni = (PredmetPlneniDPH)null, Kratit = "", ZakladKC = 0m, DanPovinnostKC = 0m, DanOdpocetKC = 0m },
                            rB => new { DokladThisString = (string)null, EvidencniCisloDD = (string)null, DIC = (string)null, SkupinaDPH = (SkupinaDPH)null, PredmetPlneni = (PredmetPlneniDPH)null, Kratit = "", ZakladKC = 0m, DanPovinnostKC = 0m, DanOdpocetKC = 0m }

                            ))
                            {
                                // As in the ledger variant, only differing base, liability or
                                // deduction sums produce a row.
                                if (diff.danPovA != diff.danPovB || diff.danOdpA != diff.danOdpB || diff.zakladA != diff.zakladB)
                                {
                                    var rozdil = new RozdilDPH();

                                    // The key exists only in version B, so only the B amounts are
                                    // filled and the row is labelled as missing in A's version
                                    // number.
                                    if (diff.dokladA == null)
                                    {
                                        rozdil.doklad = diff.dokladB;
                                        rozdil.skupina = diff.skupB;
                                        rozdil.predmet = diff.predmetB;
                                        rozdil.kratit = diff.kratitB;
                                        rozdil.zakladB = diff.zakladB;
                                        rozdil.danpovinnostB = diff.danPovB;
                                        rozdil.danopdocetB = diff.danOdpB;

                                        rozdil.Popis = $"Chybí ve verzi {verzeA}";
                                    }
                                    else if (diff.dokladB == null)
                                    {
                                        // The key exists only in the selected return, so only the
                                        // A amounts are filled and the row is labelled as missing
                                        // in the compared version.
                                        rozdil.doklad = diff.dokladA;
                                        rozdil.skupina = diff.skupA;
                                        rozdil.predmet = diff.predmetA;
                                        rozdil.kratit = diff.kratitA;
                                        rozdil.zakladA = diff.zakladA;
                                        rozdil.danpovinnostA = diff.danPovA;
                                        rozdil.danopdocetA = diff.danOdpA;

                                        rozdil.Popis = $"Chybí ve verzi {verzeB}";
                                    }
                                    else
                                    {
                                        // Present in both versions with different sums, so both
                                        // amount triples are filled for side-by-side display.
                                        rozdil.doklad = diff.dokladA;
                                        rozdil.skupina = diff.skupA;
                                        rozdil.predmet = diff.predmetA;
                                        rozdil.kratit = diff.kratitA;
                                        rozdil.zakladA = diff.zakladA;
                                        rozdil.danpovinnostA = diff.danPovA;
                                        rozdil.danopdocetA = diff.danOdpA;

                                        rozdil.zakladB = diff.zakladB;
                                        rozdil.danpovinnostB = diff.danPovB;
                                        rozdil.danopdocetB = diff.danOdpB;

                                        rozdil.Popis = $"Změněn";
                                    }
                                    lRozdily.Add(rozdil);
                                }
                            }
                            Data = lRozdily;
                        }
                        #endregion
                        break;
                }
            }
            else
            {
                SupervisorCore.ShowDialogMessage("Nezadáno Přiznání k DPH", "");
            }

            // Returns lRozdily itself, which may be empty, or null in the cases listed where Data
            // is declared.
            return Data;
        }

        public override object DejObjektPopisu()
        {
            // Returns an anonymous object with the two header texts as they were left by the last
            // DejData run. They are empty before the first run or when the compared version was
            // not found.
            return new { popisradkyA, popisradkyB };
        }

        public void NastavPriznani(int? oid)
        {
            // A null oid makes the lifted comparison false, so null, zero and negative keys leave
            // the form unchanged.
            if (oid > 0)
            {
                lookUpUcetniPriznani1.Data = DataSpace.Session.GetObjectByKey<PriznaniKDPH>(oid);
                // Selecting a return this way also switches the report to the ledger comparison.
                ComboVarianty.Data = "Přiznání k DPH x Kniha DPH";
            }
        }

        protected override void PriZmeneVarianty()
        {
            base.PriZmeneVarianty();
            // The version variant shows the spinner and starts it at version 1. Any other variant
            // hides it and resets it to 0.
            if (ZvolenaVarianta == "Přiznání k DPH x Přiznání k DPH")
            {
                spinKVerzi.Enabled = true;
                spinKVerzi.Data = 1;
                spinKVerzi.Visible = true;
            }
            else
            {
                spinKVerzi.Enabled = false;
                spinKVerzi.Data = 0;
                spinKVerzi.Visible = false;
            }
        }

        /// <summary>
        /// One report row. The A amounts hold the selected return's sums, and the B amounts hold
        /// the ledger's or the compared version's. A side absent for the key leaves its three
        /// amounts at 0, and Popis states which case applied.
        /// </summary>
        public class RozdilDPH
        {
            public string? doklad { get; set; }
            public SkupinaDPH? skupina { get; set; }
            public PredmetPlneniDPH? predmet { get; set; }
            /// <summary>
            /// Holds the "A"/"N" letter produced by the grouping, not the original boolean.
            /// </summary>
            public string? kratit { get; set; }

            public decimal zakladB { get; set; }
            public decimal danpovinnostB { get; set; }
            public decimal danopdocetB { get; set; }
            public decimal zakladA { get; set; }
            public decimal danpovinnostA { get; set; }
            public decimal danopdocetA { get; set; }
            public string? Popis { get; set; }
        }
    }

}
