/*
 * Holds one withholding-tax settlement: a year, its period, a filing type, header data and the
 * month rows in Radky. PrepocistVykaz recomputes the derived columns of the month rows, the
 * summary row (Mesic 13) and the C2 totals. ExporovatVykazDoXML reads the stored values as they
 * are and does not recompute them. PrepocistVykaz should therefore run before export, or the file
 * may carry stale sums.
 */
#region

using Torravio.Framework;
using Torravio.Model;
using DevExpress.Xpo;
using System;
using System.Linq;
using System.Xml.Linq;

#endregion

namespace Alvilia.Aplikace;

[DataInfo("Vyúčtování daně vybírané srážkou")]
public class VyuctovaniDVS : DatovyObjekt
{
    public VyuctovaniDVS(Session session) : base(session)
    {
    }

    /// <summary>
    /// Tax year; the validation rule derives DatumOd and DatumDo from it whenever it changes to a
    /// positive value.
    /// </summary>
    [AXBindable("Rok")]
    public int Rok
    {
        get => GetMemberValue(x => Rok);
        set => SetMemberValue(x => Rok, value);
    }

    [AXBindable("Datum od")]
    public DateTime DatumOd
    {
        get => GetMemberValue(x => DatumOd);
        set => SetMemberValue(x => DatumOd, value);
    }

    [AXBindable("Datum do")]
    public DateTime DatumDo
    {
        get => GetMemberValue(x => DatumDo);
        set => SetMemberValue(x => DatumDo, value);
    }

    [AXBindable("Typ vyúčtování")]
    public TypVyuctovaniDVSEnum TypVyuctovani
    {
        get => GetMemberValue(x => TypVyuctovani);
        set => SetMemberValue(x => TypVyuctovani, value);
    }

    [AXBindable("Datum sestavení")]
    public DateTime DatumSestaveni
    {
        get => GetMemberValue(x => DatumSestaveni);
        set => SetMemberValue(x => DatumSestaveni, value);
    }

    /// <summary>
    /// Header data written to the VetaD and VetaP records of the export; the validation rule
    /// creates and prefills it when a new settlement is created.
    /// </summary>
    [AXBindable("Hlavičkové údaje")]
    public HlavickoveUdajeProFU HlavickoveUdaje
    {
        get => GetMemberValue(x => HlavickoveUdaje);
        set => SetMemberValue(x => HlavickoveUdaje, value);
    }

    /// <summary>
    /// Rows linked back through VyuctovaniDVSRadek.Vyuctovani; months 1–12 hold monthly figures,
    /// and a row with Mesic 13 holds the yearly sums.
    /// </summary>
    [Association("VyuctovaniDVS-Radky"), AXBindable("Řádky"), PevnaVazba]
    public XPCollection<VyuctovaniDVSRadek> Radky => GetCollection<VyuctovaniDVSRadek>();

    /// <summary>
    /// PrepocistVykaz writes C2r1, C2r4 and C2r5; nothing in this class writes C2r2 or C2r3, and
    /// the export does not emit them.
    /// </summary>
    [AXBindable("ř.1")]
    public decimal C2r1
    {
        get => GetMemberValue(x => C2r1);
        set => SetMemberValue(x => C2r1, value);
    }

    [AXBindable("ř.2")]
    public decimal C2r2
    {
        get => GetMemberValue(x => C2r2);
        set => SetMemberValue(x => C2r2, value);
    }

    [AXBindable("ř.3")]
    public decimal C2r3
    {
        get => GetMemberValue(x => C2r3);
        set => SetMemberValue(x => C2r3, value);
    }

    [AXBindable("ř.4")]
    public decimal C2r4
    {
        get => GetMemberValue(x => C2r4);
        set => SetMemberValue(x => C2r4, value);
    }

    [AXBindable("ř.5")]
    public decimal C2r5
    {
        get => GetMemberValue(x => C2r5);
        set => SetMemberValue(x => C2r5, value);
    }

    public override string DejKratkyPopis()
    {
        // Yields the enum member name followed by the year, e.g. the Dodatečné member plus Rok.
        return $"{TypVyuctovani} {Rok}";
    }

    /// <summary>
    /// Recomputes the row-derived values; if no row has Mesic 13, only C2r5 is refreshed, from
    /// whatever C2r1 and C2r4 already hold.
    /// </summary>
    public void PrepocistVykaz()
    {
        // Only the first Mesic 13 row receives the sums; rows with Mesic above 13 are ignored
        // everywhere.
        var rzs1 =  Radky.FirstOrDefault(x => x.Mesic==13);

        if (rzs1 is not null)
        {
            decimal sl1 = default;
            decimal sl2 = default;
            decimal sl3 = default;
            decimal sl6 = default;
            decimal sl7 = default;
            decimal sl8a = default;
            decimal sl9 = default;
            decimal sl10 = default;

            // ToList snapshots the month rows before their properties are written inside the loop.
            foreach (var r in Radky.Where(x => x.Mesic<=12).ToList())
            {
                // Each month's Sl8a is set before it is summed, so the summary always reflects the
                // freshly derived values.
                r.Sl8a = r.Sl1 - r.Sl7b;
                r.Sl10 = r.PlatbySrazkoveDane;

                sl1 += r.Sl1;
                sl2 += r.Sl2;
                sl3 += r.Sl3;
                sl6 += r.Sl6;
                sl7 += r.Sl7b;
                sl8a += r.Sl8a;
                sl9 += r.Sl9;
                sl10 += r.Sl10;
            }

            // The summary row is overwritten, not added to, so repeated runs give the same result.
            rzs1.Sl1 = sl1;
            rzs1.Sl2 = sl2;
            rzs1.Sl3 = sl3;
            rzs1.Sl6 = sl6;
            rzs1.Sl7b = sl7;
            rzs1.Sl8a = sl8a;
            rzs1.Sl9 = sl9;
            rzs1.Sl10 = sl10;

            // Example: Sl1 of 100 and 200, Sl7b of 0 and 50, payments of 100 and 250 give Sl8a of
            // 100 and 150, summary Sl1 300, Sl8a 250, Sl10 350, hence C2r1 300 and C2r4 350.
            C2r1 = sl1;
            C2r4 = sl10;
        }
        // Continuing the example, C2r5 = 350 − 300 = 50; a negative result means fewer payments
        // than the sum of Sl1.
        C2r5 = C2r4-C2r1;
    }

    /// <summary>
    /// Builds the filing XML tree, Pisemnost → DPSVD2 → VetaD, VetaP, one VetaO per month row, and
    /// VetaS, from stored values without saving anything.
    /// </summary>
    public XElement ExporovatVykazDoXML()
    {
        var hu = HlavickoveUdaje;
        var pis = new XElement("Pisemnost", new XAttribute("nazevSW", "NetKlasik"));

        var dps = new XElement("DPSVD2", new XAttribute("verzePis", "09.03.01"));
        pis.Add(dps);

        var vD = new XElement("VetaD");
        dps.Add(vD);

        // Any TypVyuctovani value outside these four leaves dapdps_forma empty.
        var _typ = "";
        if (TypVyuctovani == TypVyuctovaniDVSEnum.Řádné)
            _typ = "B";
        if (TypVyuctovani == TypVyuctovaniDVSEnum.Řádné_opravné)
            _typ = "O";
        if (TypVyuctovani == TypVyuctovaniDVSEnum.Dodatečné)
            _typ = "D";
        if (TypVyuctovani == TypVyuctovaniDVSEnum.Dodatečné_opravné)
            _typ = "E";


        // Decimal values are written by XAttribute in invariant XML form, but the period dates use
        // the current culture's short date pattern.
        vD.Add(new XAttribute("k_uladis", "DPS"),
            new XAttribute("dokument", "VD2"),
            new XAttribute("c_drp", "772"),
            new XAttribute("kc_dpsii01", C2r1),
            new XAttribute("kc_dpsii04", C2r4),
            new XAttribute("kc_dpsii05", C2r5),
            new XAttribute("zdobd_od", DatumOd.ToString("d")),
            new XAttribute("zdobd_do", DatumDo.ToString("d")),
            new XAttribute("dapdps_forma", _typ),
            new XAttribute("c_ufo_cil", hu.CisloFU));

        var vP = new XElement("VetaP");
        dps.Add(vP);

        // A DIC longer than two characters loses its first two characters and is trimmed, e.g. "AB
        // 12345" becomes "12345"; shorter values pass unchanged.
        var dic = hu.DIC ?? "";

        if (dic.Length > 2)
            dic = dic.Substring(2).Trim();

        vP.Add(new XAttribute("ulice", hu.Ulice ?? ""),
            new XAttribute("c_pop", hu.CisloPopisne ?? ""),
            new XAttribute("c_orient", hu.CisloOrientacni ?? ""),
            new XAttribute("psc", hu.PSC ?? ""),
            new XAttribute("naz_obce", hu.Obec ?? ""),
            new XAttribute("dic", dic),
            new XAttribute("c_pracufo", hu.PracovisteFU));

        // Legal persons are written with the business name; any other subject type is written as a
        // natural person with surname and first name.
        if (hu.TypSubjektu == TypDanovehoSubjektuEnum.Právnická_osoba)
            vP.Add(new XAttribute("typ_ds", "P"),
                new XAttribute("zkrobchjm", hu.ObchodniJmenoPlatce ?? ""));
        else
            vP.Add(new XAttribute("typ_ds", "F"),
                new XAttribute("prijmeni", hu.PrijmeniPlatce ?? ""),
                new XAttribute("jmeno", hu.JmenoPlatce ?? ""));

        vP.Add(new XAttribute("opr_postaveni", hu.VztahOpravneneOsoby ?? ""),
            new XAttribute("opr_jmeno", hu.JmenoOpravneneOsoby ?? ""),
            new XAttribute("opr_prijmeni", hu.PrijmeniOpravneneOsoby ?? ""),
            new XAttribute("sest_jmeno", hu.SestavilJmeno ?? ""),
            new XAttribute("sest_prijmeni", hu.SestavilPrijmeni ?? ""),
            new XAttribute("sest_telef", hu.SestavilTelefon ?? ""),
            new XAttribute("sest_email", hu.SestaviEmail ?? ""));


        // Month rows are emitted in ascending Mesic order, whatever order the collection holds.
        foreach (var r in Radky.Where(x => x.Mesic <= 12).OrderBy(x => x.Mesic).ToList())
        {
            var vO = new XElement("VetaO");
            dps.Add(vO);
            vO.Add(new XAttribute("mesic", r.Mesic),
                new XAttribute("kc_dpsi01", r.Sl1),
                new XAttribute("kc_dpsi02", r.Sl2),
                new XAttribute("kc_dpsi03", r.Sl3),
                new XAttribute("kc_dpsi06", r.Sl6),
                new XAttribute("kc_dpsi08a", r.Sl8a),

                new XAttribute("kc_dpsi10", r.Sl10));
            // The Sl.7 pair is added when either the reference text or the amount is present, so a
            // reference with a zero amount still appears.
            if (!string.IsNullOrWhiteSpace(r.Sl7a) || r.Sl7b != 0)
                vO.Add(new XAttribute("kc_dpsi07", r.Sl7b), new XAttribute("cj_dpsi07", r.Sl7a ?? ""));

            if (r.Sl9 != 0)
                vO.Add(new XAttribute("kc_dpsi09", r.Sl9));
        }

        // VetaS is omitted entirely when there is no summary row, and its optional Sl.7 and Sl.9
        // sums are added only when nonzero.
        var r1 = Radky.Where(x => x.Mesic == 13).FirstOrDefault();
        if (r1 is not null)
        {
            var vS = new XElement("VetaS");
            dps.Add(vS);
            vS.Add(new XAttribute("s_kc_dpsi01", r1.Sl1),
                new XAttribute("s_kc_dpsi02", r1.Sl2),
                new XAttribute("s_kc_dpsi03", r1.Sl3),
                new XAttribute("s_kc_dpsi06", r1.Sl6),
                new XAttribute("s_kc_dpsi08a", r1.Sl8a),
                new XAttribute("s_kc_dpsi10", r1.Sl10));

            if (r1.Sl7b != 0)
                vS.Add(new XAttribute("s_kc_dpsi07", r1.Sl7b));

            if (r1.Sl9 != 0)
                vS.Add(new XAttribute("s_kc_dpsi09", r1.Sl9));
        }

        return pis;
    }
}
