/*
 * Computes the totals of a general accounting document from its VAT rows. With DPHpocitat set,
 * PrepoctiDPH first rebuilds those rows from the accounting entries. Each row collects the entries
 * of one VAT group, and for reverse charge one subject of supply. Rows tied to an advance document
 * are never touched.
 */
using System.Linq;
using DevExpress.Xpo;
using Torravio.Framework;

namespace Alvilia.Aplikace
{
    [DataInfo("Obecný účetní doklad")]
    [Zkratka("UD")]
    public class ObecnyUcetniDoklad : Doklad
    {
        public ObecnyUcetniDoklad(Session session) : base(session) { }

        bool _DPHpocitat;
        [AXBindable("Výpočet DPH?")]
        public bool DPHpocitat
        {
            get => GetMemberValue(nameof(DPHpocitat), ref _DPHpocitat);
            set => SetMemberValue(nameof(DPHpocitat), value, ref _DPHpocitat);
        }

        public override void PrepoctiDoklad()
        {
            // When DPHpocitat is false, the existing VAT rows are summed as they stand.
            if (DPHpocitat)
                PrepoctiDPH();
            // Rows tied to an advance document are included in these sums.
            CastkaBezDPH = RadkyDPH.Sum(x => x.ZakladCM);
            CastkaDPH = RadkyDPH.Sum(x => x.DanPovinnostCM);
        }

        /// <summary>
        /// Rows not tied to an advance document are zeroed first and then refilled, so repeated runs
        /// do not add the amounts twice.
        /// </summary>
        public void PrepoctiDPH()
        {
            foreach (var radek in RadkyDPH.Where(x => x.DokladZaloha == null))
            {
                radek.ZakladCM = 0;
                radek.DanPovinnostCM = 0;
                radek.DanOdpocetCM = 0;
            }

            foreach (var radek in UcetniZapisy.Where(x=> x.SkupinaDPH != null))
            {
                if (radek.SkupinaDPH != null)
                {
                    // Reverse-charge entries count only when they name a subject of supply; other
                    // entries always count.
                    if (radek.SkupinaDPH.JePrenesenaDanovaPovinnost == false || radek.PredmetPlneniDPH != null)
                    {
                        RadekDPH rDPH = null;
                        if (radek.SkupinaDPH.JePrenesenaDanovaPovinnost)
                        {
                             rDPH = RadkyDPH.FirstOrDefault(x => x.SkupinaDPH.Oid == radek.SkupinaDPH.Oid && x.PredmetPlneni != null && x.PredmetPlneni.Oid == radek.PredmetPlneniDPH.Oid && x.DokladZaloha == null);
                        }
                        else 
                        { 
                             rDPH = RadkyDPH.FirstOrDefault(x => x.SkupinaDPH.Oid == radek.SkupinaDPH.Oid && x.DokladZaloha == null);
                        }
                        if (rDPH == null)
                        {
                            rDPH = new RadekDPH(Session);
                            rDPH.SkupinaDPH = radek.SkupinaDPH;

                            if (rDPH.SkupinaDPH.JePrenesenaDanovaPovinnost)
                            {
                                rDPH.PredmetPlneni = radek.PredmetPlneniDPH;
                            }

                            RadkyDPH.Add(rDPH);
                        }
                        // Example: two entries in one non-reverse group with bases 100 and 200 and
                        // tax 21 and 42 give one row with base 300. That row gets tax 63 if the
                        // group is JePovinnost, and 63 as deduction too if it is also JeOdpocet.
                        rDPH.ZakladCM += radek.ZakladDane;
                        rDPH.MesicDPH = MesicDPH;
                        rDPH.Datum = DUZP;
                        if (radek.SkupinaDPH.JePovinnost)
                        {
                            rDPH.DanPovinnostCM += radek.Castka;
                        }
                        if (radek.SkupinaDPH.JeOdpocet)
                        {
                            rDPH.DanOdpocetCM += radek.Castka;
                        }
                        // These flags and the period and date fields are overwritten by each
                        // entry, so the last entry in the group decides them.
                        rDPH.Kratit = radek.KratitDPH;
                        rDPH.PouzitPomer = radek.PouzitPomerDPH;
                    }
                }
            }

            // ToList takes a snapshot so rows can be deleted during the loop. A row with zero base
            // is deleted even if it holds tax.
            foreach (var radek in RadkyDPH.ToList().Where(x => x.DokladZaloha == null))
            {
                if (radek.ZakladCM == 0)
                    radek.Delete();
            }
        }
    }
}
