/*
 * Holds a yearly settlement of tax on employment income. It has header data, monthly rows with
 * Mesic 1 to 12, a summary row with Mesic 13, and the section-2 lines C2r1 to C2r10.
 * PrepocistVykaz derives each monthly row's columns, sums them into the summary row and fills
 * section 2 from those sums. ExporovatVykazDoXML reads the stored rows, totals and HlavickoveUdaje
 * to build the XML filing. It does no recalculation itself, so PrepocistVykaz must run first
 * whenever the rows have changed.
 */
using Torravio.Framework;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using System;
using System.Linq;
using System.Xml.Linq;

namespace Alvilia.Aplikace
{
    [DataInfo("Vyúčtování daně z příjmu ze závislé činnosti")]
    public class VyuctovaniDPZC : DatovyObjekt
    {
        int _Rok;
        DateTime _DatumOd;
        DateTime _DatumDo;
        TypVyuctovaniDPZCEnum _TypVyuctovani;
        DateTime _DatumSestaveni;
        HlavickoveUdajeProFU _HlavickoveUdaje;

        /// <summary>
        /// Written by PrepocistVykaz from the summary row and exported as uhrnprepl and uhrndopl.
        /// </summary>
        decimal _UhrnPreplatku;
        decimal _UhrnDoplatku;
        int _CelkemZemestnacu;
        /// <summary>
        /// Chooses the source for column 11 of each month: either the settled amount (Sl9 floored
        /// at zero) or the recorded advance-tax payments.
        /// </summary>
        VyuctovaniDPZCvariantaS11Enum _VariantaSL11;


        decimal _C2r1;
        decimal _C2r2;
        decimal _C2r3;
        decimal _C2r4;
        decimal _C2r5;
        decimal _C2r6;
        decimal _C2r7;
        decimal _C2r8;
        decimal _C2r9;
        decimal _C2r10;

        public VyuctovaniDPZC(DevExpress.Xpo.Session session) : base(session) { }
        [AXBindable("Rok")]
        public int Rok { get => GetMemberValue(ref _Rok); set => SetMemberValue(ref _Rok, value); }
        [AXBindable("Datum od")]
        public DateTime DatumOd { get => GetMemberValue(ref _DatumOd); set => SetMemberValue(ref _DatumOd, value); }
        [AXBindable("Datum do")]
        public DateTime DatumDo { get => GetMemberValue(ref _DatumDo); set => SetMemberValue(ref _DatumDo, value); }
        [AXBindable("Typ vyúčtování")]
        public TypVyuctovaniDPZCEnum TypVyuctovani { get => GetMemberValue(ref _TypVyuctovani); set => SetMemberValue(ref _TypVyuctovani, value); }
        [AXBindable("Datum sestavení")]
        public DateTime DatumSestaveni { get => GetMemberValue(ref _DatumSestaveni); set => SetMemberValue(ref _DatumSestaveni, value); }
        [AXBindable("Hlavičkové údaje")]
        public HlavickoveUdajeProFU HlavickoveUdaje { get => GetMemberValue(ref _HlavickoveUdaje); set => SetMemberValue(ref _HlavickoveUdaje, value); }
        [AXBindable("Úhrn přeplatků daně")]
        public decimal UhrnPreplatku { get => GetMemberValue(ref _UhrnPreplatku); set => SetMemberValue(ref _UhrnPreplatku, value); }
        [AXBindable("Úhrn doplatků bonusy")]
        public decimal UhrnDoplatku { get => GetMemberValue(ref _UhrnDoplatku); set => SetMemberValue(ref _UhrnDoplatku, value); }
        [AXBindable("CelkemZemestnacu")]
        public int CelkemZemestnacu { get => GetMemberValue(ref _CelkemZemestnacu); set => SetMemberValue(ref _CelkemZemestnacu, value); }
        [AXBindable("Do sloupce 11 odeslat")]
        public VyuctovaniDPZCvariantaS11Enum VariantaSL11 { get => GetMemberValue(ref _VariantaSL11); set => SetMemberValue(ref _VariantaSL11, value); }


        /// <summary>
        /// The row with Mesic 13 acts as the yearly summary in both methods, and rows with Mesic 12
        /// or less are treated as months.
        /// </summary>
        [AXBindable("Řádky"), Association("VyuctovaniDPZC-Radky"), PevnaVazba]
        public XPCollection<VyuctovaniDPZCRadek> Radky { get => GetCollection<VyuctovaniDPZCRadek>(nameof(Radky)); }


        [AXBindable("ř.1")]
        public decimal C2r1 { get => GetMemberValue(ref _C2r1); set => SetMemberValue(ref _C2r1, value); }
        [AXBindable("ř.2")]
        public decimal C2r2 { get => GetMemberValue(ref _C2r2); set => SetMemberValue(ref _C2r2, value); }
        [AXBindable("ř.3")]
        public decimal C2r3 { get => GetMemberValue(ref _C2r3); set => SetMemberValue(ref _C2r3, value); }
        [AXBindable("ř.4")]
        public decimal C2r4 { get => GetMemberValue(ref _C2r4); set => SetMemberValue(ref _C2r4, value); }
        [AXBindable("ř.5")]
        public decimal C2r5 { get => GetMemberValue(ref _C2r5); set => SetMemberValue(ref _C2r5, value); }
        [AXBindable("ř.6")]
        public decimal C2r6 { get => GetMemberValue(ref _C2r6); set => SetMemberValue(ref _C2r6, value); }
        [AXBindable("ř.7")]
        public decimal C2r7 { get => GetMemberValue(ref _C2r7); set => SetMemberValue(ref _C2r7, value); }
        [AXBindable("ř.8")]
        public decimal C2r8 { get => GetMemberValue(ref _C2r8); set => SetMemberValue(ref _C2r8, value); }
        [AXBindable("ř.9")]
        public decimal C2r9 { get => GetMemberValue(ref _C2r9); set => SetMemberValue(ref _C2r9, value); }
        [AXBindable("ř.10")]
        public decimal C2r10 { get => GetMemberValue(ref _C2r10); set => SetMemberValue(ref _C2r10, value); }


        public override string DejKratkyPopis()
        {
            return $"{TypVyuctovani} {Rok}";
        }

        public void PrepocistVykaz()
        {
            var roz = Radky.FirstOrDefault(x => x.Mesic == 13);
            if (roz != null)
            {
                decimal Sl1 = 0;
                decimal Sl2 = 0;
                decimal Sl3b = 0;
                decimal Sl4 = 0;
                decimal Sl5 = 0;
                decimal Sl8 = 0;
                decimal Sl9 = 0;
                decimal Sl10 = 0;
                decimal Sl11 = 0;

                decimal Zalohy = 0;
                decimal Bonus = 0;
                decimal RZDcelkem = 0;
                decimal RZDbonus = 0;
                decimal PlatbyZalohoveDane = 0;

                // Example: Zalohy 1000, RZDcelkem 300, RZDbonus 100, Bonus 50, Sl3b 0. These give
                // Sl1 = Sl2 = 1000, Sl4 = 200, Sl5 = 150, Sl8 = 350 and Sl9 = 1000 − 200 − 150 =
                // 650.
                foreach (var r in Radky.Where(x => x.Mesic <= 12).ToList())
                {
                    r.Sl1 = r.Zalohy;
                    r.Sl2 = r.Zalohy;
                    r.Sl4 = r.RZDcelkem - r.RZDbonus;
                    r.Sl5 = r.Bonus + r.RZDbonus;
                    r.Sl8 = r.Sl4 + r.Sl5;
                    // Sl3b is taken as stored on the row and is never derived here.
                    r.Sl9 = (r.Sl1 + r.Sl3b) - r.Sl4 - r.Sl5;
                    decimal sl11;
                    sl11 = 0;

                    // With the settled-amount variant, the example row gets Sl11 = 650, and a
                    // negative Sl9 gives 0. Any other variant copies PlatbyZalohoveDane unchanged.
                    if (VariantaSL11 == VyuctovaniDPZCvariantaS11Enum.Vyúčtovanou_částku)
                        sl11 = Math.Max(r.Sl9, 0);
                    else
                        sl11 = r.PlatbyZalohoveDane;
                    r.Sl11 = sl11;

                    Sl1 += r.Sl1;
                    Sl2 += r.Sl2;
                    Sl3b += r.Sl3b;
                    Sl4 += r.Sl4;
                    Sl5 += r.Sl5;
                    Sl8 += r.Sl8;
                    Sl9 += r.Sl9;
                    Sl10 += r.Sl10;
                    Sl11 += r.Sl11;


                    Zalohy += r.Zalohy;
                    Bonus += r.Bonus;
                    RZDcelkem += r.RZDcelkem;
                    RZDbonus += r.RZDbonus;
                    PlatbyZalohoveDane += r.PlatbyZalohoveDane;
                }

                // The summary row is overwritten with the month sums, so values previously stored
                // on it are lost.
                roz.Zalohy = Zalohy;
                roz.Bonus = Bonus;
                roz.RZDcelkem = RZDcelkem;
                roz.RZDbonus = RZDbonus;
                roz.PlatbyZalohoveDane = PlatbyZalohoveDane;
                roz.Sl1 = Sl1;
                roz.Sl2 = Sl2;
                roz.Sl3b = Sl3b;
                roz.Sl4 = Sl4;
                roz.Sl5 = Sl5;
                roz.Sl8 = Sl8;
                roz.Sl9 = Sl9;
                roz.Sl11 = Sl11;
                roz.Zalohy = Zalohy;
                roz.Bonus = Bonus;
                roz.RZDcelkem = RZDcelkem;
                roz.RZDbonus = RZDbonus;
                // UhrnPreplatku equals the summed Sl4, since each month's Sl4 is RZDcelkem −
                // RZDbonus. For example, 300 − 100 gives 200.
                UhrnPreplatku = roz.RZDcelkem - roz.RZDbonus;
                UhrnDoplatku = roz.RZDbonus;

                C2r1 = Sl1;
                C2r2 = Sl4;
                C2r4 = Sl5;
                C2r9 = Sl11;
            }

            // Example: C2r1 1000, C2r2 200, C2r3 0, C2r4 150, C2r5 0 give C2r8 = 650. With C2r9 =
            // 650, C2r10 = 0.
            C2r8 = C2r1 - C2r2 + C2r3 - C2r4 + C2r5;
            C2r10 = C2r9 - C2r8;
        }

        /// <summary>
        /// Builds the filing as an XML tree: a Pisemnost root holding one DPZVD6 element. Under
        /// DPZVD6 come, in this order, VetaD, VetaP, one VetaO per month, VetaB, VetaG entries and
        /// an optional VetaS.
        /// </summary>
        public XElement ExporovatVykazDoXML()
        {
            // HlavickoveUdaje must be set, because its members are read below without a null
            // check.
            var hl = HlavickoveUdaje;

            var pisVI = new XElement("Pisemnost",
               new XAttribute("nazevSW", "NetKlasik"));

            var dpzvd6 = new XElement("DPZVD6",
                new XAttribute("verzePis", "09.03.01"));
            pisVI.Add(dpzvd6);

            var vetaD = new XElement("VetaD");
            dpzvd6.Add(vetaD);

            // Maps the four settlement types to single-letter codes. Any other value leaves the
            // attribute empty.
            string typ = "";
            if (TypVyuctovani == TypVyuctovaniDPZCEnum.Řádné)
                typ = "B";
            else if (TypVyuctovani == TypVyuctovaniDPZCEnum.Řádné_opravné)
                typ = "O";
            else if (TypVyuctovani == TypVyuctovaniDPZCEnum.Dodatečné)
                typ = "D";
            else if (TypVyuctovani == TypVyuctovaniDPZCEnum.Dodatečné_opravné)
                typ = "E";



            vetaD.Add(
                new XAttribute("k_uladis", "DPZ"),
                new XAttribute("dokument", "VD6"),
                new XAttribute("uhrnprepl", UhrnPreplatku),
                new XAttribute("uhrndopl", UhrnDoplatku),
                new XAttribute("zdobd_od", DatumOd.ToString("d")),
                new XAttribute("zdobd_do", DatumDo.ToString("d")),
                new XAttribute("vdadpz_typ", typ),
                new XAttribute("c_ufo_cil", hl.CisloFU)
                );

            // Adds one poc_zam attribute per month row, named from Mesic, for example poc_zam3 for
            // March. Two rows with the same month would add the same attribute name twice, which
            // XElement rejects with an exception.
            foreach (var r in Radky.Where(x => x.Mesic <= 12).OrderBy(x => x.Mesic).ToList())
            {
                string name = String.Format("poc_zam{0}", r.Mesic);
                vetaD.Add(new XAttribute(name, r.PocetZamestnancu));
            }
            // C2r4 is written as kc_dpzii03a and C2r5 as kc_dpzii04a.
            vetaD.Add(
                new XAttribute("kc_dpzii01", C2r1),
                new XAttribute("kc_dpzii02", C2r2),
                new XAttribute("kc_dpzii03", C2r3),
                new XAttribute("kc_dpzii03a", C2r4),
                new XAttribute("kc_dpzii04a", C2r5),
                new XAttribute("kc_dpzii08", C2r8),
                new XAttribute("kc_dpzii09", C2r9),
                new XAttribute("kc_dpzii10", C2r10));



            var vetaP = new XElement("VetaP");
            dpzvd6.Add(vetaP);

            // Drops the first two characters and trims the rest, for example "AB1234" becomes
            // "1234". A value of two characters or fewer is sent as it is.
            var dic = hl.DIC ?? "";
            if (dic.Length > 2)
                dic = dic.Substring(2).Trim();

            // Each missing text is sent as an empty attribute, and a PracovisteFU of 0 is also
            // sent as empty.
            vetaP.Add(new XAttribute("ulice", !string.IsNullOrEmpty(hl.Ulice) ? hl.Ulice : ""),
                        new XAttribute("c_pop", !string.IsNullOrEmpty(hl.CisloPopisne) ? hl.CisloPopisne : ""),
                        new XAttribute("c_orient", !string.IsNullOrEmpty(hl.CisloOrientacni) ? hl.CisloOrientacni : ""),
                        new XAttribute("psc", !string.IsNullOrEmpty(hl.PSC) ? hl.PSC : ""),
                        new XAttribute("naz_obce", !string.IsNullOrEmpty(hl.Obec) ? hl.Obec : ""),
                        new XAttribute("dic", dic),
                        new XAttribute("c_pracufo", hl.PracovisteFU != 0 ? hl.PracovisteFU.ToString() : ""));

            // Legal persons are identified by their business name; every other subject type is
            // identified by surname and first name.
            if (hl.TypSubjektu == TypDanovehoSubjektuEnum.Právnická_osoba)
            {
                vetaP.Add(new XAttribute("typ_ds", "P"),
                          new XAttribute("zkrobchjm", !string.IsNullOrEmpty(hl.ObchodniJmenoPlatce) ? hl.ObchodniJmenoPlatce : ""));
            }
            else
            {
                vetaP.Add(new XAttribute("typ_ds", "F"),
                           new XAttribute("prijmeni", !string.IsNullOrEmpty(hl.PrijmeniPlatce) ? hl.PrijmeniPlatce : ""),
                           new XAttribute("jmeno", !string.IsNullOrEmpty(hl.JmenoPlatce) ? hl.JmenoPlatce : ""));
            }

            vetaP.Add(new XAttribute("opr_postaveni", !string.IsNullOrEmpty(hl.VztahOpravneneOsoby) ? hl.VztahOpravneneOsoby : ""),
                        new XAttribute("opr_jmeno", !string.IsNullOrEmpty(hl.JmenoOpravneneOsoby) ? hl.JmenoOpravneneOsoby : ""),
                        new XAttribute("opr_prijmeni", !string.IsNullOrEmpty(hl.PrijmeniOpravneneOsoby) ? hl.PrijmeniOpravneneOsoby : ""),
                        new XAttribute("sest_jmeno", !string.IsNullOrEmpty(hl.SestavilJmeno) ? hl.SestavilJmeno : ""),
                        new XAttribute("sest_prijmeni", !string.IsNullOrEmpty(hl.SestavilPrijmeni) ? hl.SestavilPrijmeni : ""),
                        new XAttribute("sest_telef", !string.IsNullOrEmpty(hl.SestavilTelefon) ? hl.SestavilTelefon : ""),
                        new XAttribute("sest_email", !string.IsNullOrEmpty(hl.SestaviEmail) ? hl.SestaviEmail : ""));


            // Writes one VetaO per month row in month order.
            foreach (var r in Radky.Where(x => x.Mesic <= 12).OrderBy(x => x.Mesic).ToList())
            {
                var vetaO = new XElement("VetaO");
                dpzvd6.Add(vetaO);

                decimal val = 0;
                // Column 11 is recomputed here instead of being read from Sl11: it is the bank
                // payments for the Úhrady_bankou variant, and otherwise Sl9 floored at zero.
                if (VariantaSL11 == VyuctovaniDPZCvariantaS11Enum.Úhrady_bankou)
                    val = r.PlatbyZalohoveDane;
                else
                    val = Math.Max(r.Sl9, 0);


                vetaO.Add(new XAttribute("mesic", r.Mesic),
                            new XAttribute("kc_dpzi01", r.Sl1),
                            new XAttribute("kc_dpzi02", r.Sl2),
                            new XAttribute("kc_dpzi04", r.Sl4),
                            new XAttribute("kc_dpzi05", r.Sl5),
                            new XAttribute("kc_dpzi08", r.Sl8),
                            new XAttribute("kc_dpzi09", r.Sl9),
                            new XAttribute("kc_dpzi11", val));

                // The line-3 attributes appear only when Sl3a has text or Sl3b is non-zero.
                if (!string.IsNullOrWhiteSpace(r.Sl3a) || r.Sl3b != 0)
                {
                    vetaO.Add(new XAttribute("cj_dpzi03", r.Sl3a ?? ""),
                            new XAttribute("kc_dpzi03a", r.Sl3b));
                }


            }

            // VetaB carries only the total employee count. The VetaG entries that follow are added
            // to DPZVD6, not to VetaB.
            var vetaB = new XElement("VetaB");
            dpzvd6.Add(vetaB);

            vetaB.Add(new XAttribute("poc_zam", CelkemZemestnacu));
            // Only months with a positive Sl4 get a VetaG entry.
            foreach (var r in Radky.Where(x => x.Mesic <= 12 && x.Sl4 > 0).OrderBy(x => x.Mesic).ToList())
            {
                var vetaB1 = new XElement("VetaG");
                dpzvd6.Add(vetaB1);

                vetaB1.Add(new XAttribute("mesic_06", r.Mesic),
                           new XAttribute("uhrnprepl_c", r.Sl4));
            }

            // The summary record is written only when the yearly row exists. Its Sl10 is not set
            // by the recalculation, so its stored value is sent.
            var R = Radky.Where(x => x.Mesic == 13).FirstOrDefault();
            if (R != null)
            {
                var vetaS = new XElement("VetaS");
                dpzvd6.Add(vetaS);

                vetaS.Add(
                        new XAttribute("s_kc_dpzi01", R.Sl1),
                        new XAttribute("s_kc_dpzi02", R.Sl2),
                        new XAttribute("s_kc_dpzi03a", R.Sl3b),
                        new XAttribute("s_kc_dpzi04", R.Sl4),
                        new XAttribute("s_kc_dpzi05", R.Sl5),
                        new XAttribute("s_kc_dpzi08", R.Sl8),
                        new XAttribute("s_kc_dpzi09", R.Sl9),
                        new XAttribute("s_kc_dpzi10", R.Sl10),
                        new XAttribute("s_kc_dpzi11", R.Sl11));
            }

            // Returns the Pisemnost root, and saving or sending it is left to the caller.
            return pisVI;
        }



    }
}
