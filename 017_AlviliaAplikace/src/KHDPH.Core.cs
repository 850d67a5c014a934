/*
 * Builds an XML tree for a DPH control statement from this object's own properties and from the
 * HlavickoveUdaje object. The tree has a Pisemnost root with one DPHKH1 child, filled in this
 * fixed order: a VetaD header, a VetaP taxpayer record, one element per A1, A2 and A4 row, a
 * summed VetaA5, grouped B1 and B2 rows, a summed VetaB3 and a closing VetaC. Rows flagged JeA5 or
 * JeB3 are not listed one by one but only added into the A5 and B3 totals. The method returns the
 * root element and does not save or serialize it.
 */
using System;
using System.Xml.Linq;
using DevExpress.Xpo;
using System.Linq;
using Torravio.Model;
using DevExpress.Data.Filtering;
using Torravio.Shared;

namespace Alvilia.Aplikace;

public partial class KontrolniHlaseniDPH : DatovyObjekt
{
    public void PrepocistVykaz()
    {
    }
    /// <summary>
    /// Child elements come out in the order of the Add calls, so moving a block below changes the
    /// element order in the output.
    /// </summary>
    public System.Xml.Linq.XElement ExporovatVykazDoXML()
    {
        // HlavickoveUdaje is read once and reused for VetaP; if it is null, the first member
        // access (fu.DIC) throws NullReferenceException.
        var fu = HlavickoveUdaje;
        // PD is the row counter for the grouped B1 and B2 elements and is reset before each of
        // them.
        Int32 PD = 0;

        var pisel = new XElement("Pisemnost", new System.Xml.Linq.XAttribute("nazevSW", "NetKlasik"));
        var dphr = new XElement("DPHKH1", new System.Xml.Linq.XAttribute("verzePis", "03.01.03"));
        pisel.Add(dphr);

        var hlava = new XElement("VetaD");
        dphr.Add(hlava);
        // ToString("d") uses the current thread culture's short date pattern, so the date text
        // depends on that culture; the same holds for every date below.
        hlava.Add(new System.Xml.Linq.XAttribute("k_uladis", "DPH"),
                           new System.Xml.Linq.XAttribute("dokument", "KH1"),
                           new System.Xml.Linq.XAttribute("d_poddp", DatumSestaveni.ToString("d")),
                           new System.Xml.Linq.XAttribute("rok", Rok));
        // The "B" default is also kept when TypPriznani matches none of the four cases.
        var khdph_forma = "B";
        switch (TypPriznani)
        {
            case TypHlaseniDPHEnum.Řádné: khdph_forma = "B"; break;
            case TypHlaseniDPHEnum.Opravné: khdph_forma = "O"; break;
            // d_zjist is written only for the two follow-up kinds, Následné and NáslednéOpravné.
            case TypHlaseniDPHEnum.Následné: khdph_forma = "N"; hlava.Add(new System.Xml.Linq.XAttribute("d_zjist", DatumZjisteniDuvodu.ToString("d"))); break;
            case TypHlaseniDPHEnum.NáslednéOpravné: khdph_forma = "E"; hlava.Add(new System.Xml.Linq.XAttribute("d_zjist", DatumZjisteniDuvodu.ToString("d"))); break;
        }

        hlava.Add(new System.Xml.Linq.XAttribute("khdph_forma", khdph_forma));
        // Every TypObdobi other than Měsíční is written as a quarter, using the same Obdobi
        // number.
        if (TypObdobi == TypObdobíDHEnum.Měsíční)
            hlava.Add(new System.Xml.Linq.XAttribute("mesic", Obdobi));
        else
            hlava.Add(new System.Xml.Linq.XAttribute("ctvrt", Obdobi));

        // Není_rychlá_odpověď, and any unmatched value, leave this empty, and the check below then
        // omits vyzva_odp entirely.
        var vyzvaodp = "";
        switch (RychlaOdpoved)
        {
            case RychlaOdpovedKHDPHENum.Není_rychlá_odpověď: vyzvaodp = ""; break;
            case RychlaOdpovedKHDPHENum.Nemám_povinnost_podat_KH: vyzvaodp = "N"; break;
            case RychlaOdpovedKHDPHENum.Potvrzuji_správnost_KH: vyzvaodp = "P"; break;
        }
        if (!String.IsNullOrEmpty(vyzvaodp))
            hlava.Add(new System.Xml.Linq.XAttribute("vyzva_odp", vyzvaodp));
        if (!String.IsNullOrEmpty(CJVyzvy))
            hlava.Add(new System.Xml.Linq.XAttribute("c_jed_vyzvy", CJVyzvy));

        var p = new System.Xml.Linq.XElement("VetaP");
        dphr.Add(p);

        // Drops the first two characters, then trims: "AB1234" becomes "1234". A value of two
        // characters or fewer is kept as is, and a null DIC becomes "".
        String dic = fu.DIC ?? "";
        if (dic.Length > 2)
            dic = dic.Substring(2).Trim();
        // Unlike the other fields, CisloFU and PracovisteFU are not replaced with "" when null;
        // XAttribute throws ArgumentNullException for a null value.
        p.Add([new System.Xml.Linq.XAttribute("c_ufo", fu.CisloFU),
                new System.Xml.Linq.XAttribute("c_pracufo", fu.PracovisteFU),
                new System.Xml.Linq.XAttribute("ulice", fu.Ulice ?? ""),
                new System.Xml.Linq.XAttribute("c_pop", fu.CisloPopisne ?? ""),
                new System.Xml.Linq.XAttribute("c_orient", fu.CisloOrientacni ?? ""),
                new System.Xml.Linq.XAttribute("psc", fu.PSC ?? ""),
                new System.Xml.Linq.XAttribute("naz_obce", fu.Obec ?? ""),
                new System.Xml.Linq.XAttribute("dic", dic),
                new System.Xml.Linq.XAttribute("email", fu.Email ?? ""),
                new System.Xml.Linq.XAttribute("id_dats", fu.IDDatoveSchranky ?? "")]);
        // Any subject type other than Právnická_osoba is written as "F" with surname and first
        // name instead of a business name.
        if (fu.TypSubjektu == TypDanovehoSubjektuEnum.Právnická_osoba)
            p.Add([new System.Xml.Linq.XAttribute("typ_ds", "P"),
                new System.Xml.Linq.XAttribute("zkrobchjm", fu.ObchodniJmenoPlatce ?? "")]);
        else
            p.Add([new System.Xml.Linq.XAttribute("typ_ds", "F"),
                new System.Xml.Linq.XAttribute("prijmeni", fu.PrijmeniPlatce ?? ""),
                new System.Xml.Linq.XAttribute("jmeno", fu.JmenoPlatce ?? "")]);
        p.Add([new System.Xml.Linq.XAttribute("opr_postaveni", fu.VztahOpravneneOsoby ?? ""),
                new System.Xml.Linq.XAttribute("opr_jmeno", fu.JmenoOpravneneOsoby ?? ""),
                new System.Xml.Linq.XAttribute("opr_prijmeni", fu.PrijmeniOpravneneOsoby ?? ""),
                new System.Xml.Linq.XAttribute("sest_jmeno", fu.SestavilJmeno ?? ""),
                new System.Xml.Linq.XAttribute("sest_prijmeni", fu.SestavilPrijmeni ?? ""),
                new System.Xml.Linq.XAttribute("sest_telef", fu.SestavilTelefon ?? "")]);

		// The helper receives the VetaP element after all of its standard attributes have been
		// set, together with the same header data.
		EpoPodepisujiciOsoba.PridejDoVetyP(p, fu);

        // One VetaA1 per row, with no grouping; c_radku comes from the row itself, unlike B1 and
        // B2, whose rows are numbered here.
        foreach (var z in VetyA1)
        {
            var vetaA1 = new System.Xml.Linq.XElement("VetaA1");
            dphr.Add(vetaA1);
            vetaA1.Add([new System.Xml.Linq.XAttribute("c_evid_dd", z.EvidencniCisloDD),
				new System.Xml.Linq.XAttribute("c_radku",z.CisloRadku),
				new System.Xml.Linq.XAttribute("dic_odb",z.VatID),
				new System.Xml.Linq.XAttribute("duzp",z.DPPD.ToString("d")),
				new System.Xml.Linq.XAttribute("kod_pred_pl",z.PredmetPlneni?.Kod ?? ""),
				new System.Xml.Linq.XAttribute("zakl_dane1",z.Zaklad)]);
        };
        foreach (var z in VetyA2)
        {
            var vetaA2 = new System.Xml.Linq.XElement("VetaA2");
            dphr.Add(vetaA2);
            vetaA2.Add([new System.Xml.Linq.XAttribute("c_evid_dd", z.EvidencniCisloDD),
				new System.Xml.Linq.XAttribute("c_radku",z.CisloRadku),
				new System.Xml.Linq.XAttribute("vatid_dod",z.VatID),
				new System.Xml.Linq.XAttribute("k_stat",z.KodStatu),
				new System.Xml.Linq.XAttribute("dppd",z.DPPD.ToString("d")),
				new System.Xml.Linq.XAttribute("zakl_dane1",z.Zaklad1),
				new System.Xml.Linq.XAttribute("zakl_dane2",z.Zaklad2),
				new System.Xml.Linq.XAttribute("zakl_dane3",z.Zaklad3),
				new System.Xml.Linq.XAttribute("dan1",z.Dan1),
				new System.Xml.Linq.XAttribute("dan2",z.Dan2),
				new System.Xml.Linq.XAttribute("dan3",z.Dan3)]);
        };
        // Rows flagged JeA5 are skipped here and only counted in the VetaA5 totals below.
        foreach (var z in VetyA4.Where(x => !x.JeA5))
        {
            var vetaA4 = new System.Xml.Linq.XElement("VetaA4");
            dphr.Add(vetaA4);
            String rp;
            // Maps the regime to a code: "1" for §89, "2" for §90, and "0" for any other value.
            if (z.RezimPlneni == KodRezimuPlneniDPHEnum.par89ZDPH_cestovni_služba)
                rp = "1";
            else if (z.RezimPlneni == KodRezimuPlneniDPHEnum.par90ZDPH_použité_zboží)
                rp = "2";
            else
                rp = "0";
            // For zdph_44, OpravaPar44 takes priority: "A" when it is set, otherwise "P" when
            // OpravaPar46 is set, otherwise "N".
            vetaA4.Add([new System.Xml.Linq.XAttribute("c_evid_dd", z.EvidencniCisloDD),
				new System.Xml.Linq.XAttribute("c_radku",z.CisloRadku),
				new System.Xml.Linq.XAttribute("dic_odb",z.VatID),
				new System.Xml.Linq.XAttribute("dppd",z.DPPD.ToString("d")),
				new System.Xml.Linq.XAttribute("zakl_dane1",z.Zaklad1),
				new System.Xml.Linq.XAttribute("zakl_dane2",z.Zaklad2),
				new System.Xml.Linq.XAttribute("zakl_dane3",z.Zaklad3),
				new System.Xml.Linq.XAttribute("dan1",z.Dan1),
				new System.Xml.Linq.XAttribute("dan2",z.Dan2),
				new System.Xml.Linq.XAttribute("dan3",z.Dan3),
				new System.Xml.Linq.XAttribute("kod_rezim_pl",rp),
				new System.Xml.Linq.XAttribute("zdph_44",z.OpravaPar44 ? "A" : (z.OpravaPar46 ? "P" : "N"))]);

        };
        // Each total is a separate pass over VetyA4. When there are no JeA5 rows, every sum is 0,
        // and VetaA5 is still written with zeros.
        var sumA51 = VetyA4.Where(x => x.JeA5).Sum(x => x.Zaklad1);
        var sumA52 = VetyA4.Where(x => x.JeA5).Sum(x => x.Zaklad2);
        var sumA53 = VetyA4.Where(x => x.JeA5).Sum(x => x.Zaklad3);
        var sdaneA51 = VetyA4.Where(x => x.JeA5).Sum(x => x.Dan1);
        var sdaneA52 = VetyA4.Where(x => x.JeA5).Sum(x => x.Dan2);
        var sdaneA53 = VetyA4.Where(x => x.JeA5).Sum(x => x.Dan3);

        var vetaA5 = new System.Xml.Linq.XElement("VetaA5");
        dphr.Add(vetaA5);
        vetaA5.Add([new System.Xml.Linq.XAttribute("zakl_dane1", sumA51),
				new System.Xml.Linq.XAttribute("zakl_dane2", sumA52),
				new System.Xml.Linq.XAttribute("zakl_dane3", sumA53),
				new System.Xml.Linq.XAttribute("dan1", sdaneA51),
				new System.Xml.Linq.XAttribute("dan2", sdaneA52),
				new System.Xml.Linq.XAttribute("dan3", sdaneA53)]);
        // Rows sharing document number, DIC and subject are merged into one: for example, two rows
        // with Zaklad1 1000 and 500 give one VetaB1 with zakl_dane1 1500 and the later of the two
        // DUZP dates. Dic is part of the key, so its Max equals that key.
        var syh = VetyB1.GroupBy(veta => new { veta.EvidencniCisloDD, veta.Dic, veta.PredmetPlneni }).Select(g => new
        {
            EvidencniCislo = g.Key.EvidencniCisloDD,
            Predmet = g.Key.PredmetPlneni,
            Dic = g.Max(x => x.Dic),
            Datum = g.Max(x => x.DUZP),
            Zaklad1 = g.Sum(x => x.Zaklad1),
            Zaklad2 = g.Sum(x => x.Zaklad2),
            Zaklad3 = g.Sum(x => x.Zaklad3),
            Dan1 = g.Sum(x => x.Dan1),
            Dan2 = g.Sum(x => x.Dan2),
            Dan3 = g.Sum(x => x.Dan3),
        });
        // B1 rows are numbered 1, 2, 3… in the order the groups are enumerated, replacing any row
        // numbers held on the source rows.
        PD = 0;
        foreach (var z in syh)
        {
            PD++;
            var vetaB1 = new System.Xml.Linq.XElement("VetaB1");
            dphr.Add(vetaB1);
            vetaB1.Add([new System.Xml.Linq.XAttribute("c_evid_dd", z.EvidencniCislo),
				new System.Xml.Linq.XAttribute("c_radku",PD.ToString()),
				new System.Xml.Linq.XAttribute("kod_pred_pl",z.Predmet?.Kod ?? ""),
				new System.Xml.Linq.XAttribute("dic_dod",z.Dic),
				new System.Xml.Linq.XAttribute("duzp",z.Datum.ToString("d")),
				new System.Xml.Linq.XAttribute("zakl_dane1",z.Zaklad1),
				new System.Xml.Linq.XAttribute("zakl_dane2",z.Zaklad2),
				new System.Xml.Linq.XAttribute("zakl_dane3",z.Zaklad3),
				new System.Xml.Linq.XAttribute("dan1",z.Dan1),
				new System.Xml.Linq.XAttribute("dan2",z.Dan2),
				new System.Xml.Linq.XAttribute("dan3",z.Dan3)]);
        };

        // B2 excludes JeB3 rows and groups only by document number and VatID. Max over the
        // booleans gives true if any row in the group is true, so a single PouzitPomer row makes
        // the whole group's pomer "A".
        var syw = VetyB2.Where(veta => !veta.JeB3).GroupBy(veta => new { veta.EvidencniCisloDD, veta.VatID }).Select(g => new
        {
            EvidencniCislo = g.Key.EvidencniCisloDD,
            Dic = g.Max(x => x.VatID),
            Datum = g.Max(x => x.DPPD),
            PouzitPomer = g.Max(x => x.PouzitPomer),
            OpravaPar44 = g.Max(x => x.OpravaPar44),
            OpravaPar46 = g.Max(x => x.OpravaPar46),
            Zaklad1 = g.Sum(x => x.Zaklad1),
            Zaklad2 = g.Sum(x => x.Zaklad2),
            Zaklad3 = g.Sum(x => x.Zaklad3),
            Dan1 = g.Sum(x => x.Dan1),
            Dan2 = g.Sum(x => x.Dan2),
            Dan3 = g.Sum(x => x.Dan3),
        });
        // Numbering restarts at 1 for B2, independent of how many B1 rows were written.
        PD = 0;
        foreach (var z in syw)
        {
            PD++;
            var vetaB2 = new System.Xml.Linq.XElement("VetaB2");
            dphr.Add(vetaB2);
            vetaB2.Add([new System.Xml.Linq.XAttribute("c_evid_dd", z.EvidencniCislo),
            new System.Xml.Linq.XAttribute("c_radku",PD),
				new System.Xml.Linq.XAttribute("dic_dod",z.Dic),
				new System.Xml.Linq.XAttribute("dppd",z.Datum.ToString("d")),
				new System.Xml.Linq.XAttribute("zakl_dane1",z.Zaklad1),
				new System.Xml.Linq.XAttribute("zakl_dane2",z.Zaklad2),
				new System.Xml.Linq.XAttribute("zakl_dane3",z.Zaklad3),
				new System.Xml.Linq.XAttribute("dan1",z.Dan1),
				new System.Xml.Linq.XAttribute("dan2",z.Dan2),
				new System.Xml.Linq.XAttribute("dan3",z.Dan3),
				new System.Xml.Linq.XAttribute("pomer",z.PouzitPomer ? "A" : "N"),
				new System.Xml.Linq.XAttribute("zdph_44",z.OpravaPar44 ? "A" : (z.OpravaPar46 ? "P" : "N"))]);
        };

        // B3 totals sum only the JeB3 rows that the B2 grouping left out. They are 0 when there
        // are none, and VetaB3 is always emitted.
        var sumB1 = VetyB2.Where(x => x.JeB3).Sum(x => x.Zaklad1);
        var sumB2 = VetyB2.Where(x => x.JeB3).Sum(x => x.Zaklad2);
        var sumB3 = VetyB2.Where(x => x.JeB3).Sum(x => x.Zaklad3);
        var sdaneB1 = VetyB2.Where(x => x.JeB3).Sum(x => x.Dan1);
        var sdaneB2 = VetyB2.Where(x => x.JeB3).Sum(x => x.Dan2);
        var sdaneB3 = VetyB2.Where(x => x.JeB3).Sum(x => x.Dan3);

        var vetaB3 = new System.Xml.Linq.XElement("VetaB3");
        dphr.Add(vetaB3);
        vetaB3.Add([new System.Xml.Linq.XAttribute("zakl_dane1",sumB1),
				new System.Xml.Linq.XAttribute("zakl_dane2",sumB2),
				new System.Xml.Linq.XAttribute("zakl_dane3",sumB3),
				new System.Xml.Linq.XAttribute("dan1",sdaneB1),
				new System.Xml.Linq.XAttribute("dan2",sdaneB2),
				new System.Xml.Linq.XAttribute("dan3",sdaneB3)]);


        // VetaC copies the stored vazbaDAP values as they are; no totals are computed for it here.
        var vetaC = new System.Xml.Linq.XElement("VetaC");
        dphr.Add(vetaC);

        vetaC.Add([new System.Xml.Linq.XAttribute("celk_zd_a2", vazbaDAP3az13),
				new System.Xml.Linq.XAttribute("obrat23", vazbaDAP1),
				new System.Xml.Linq.XAttribute("obrat5", vazbaDAP2),
				new System.Xml.Linq.XAttribute("pln23", vazbaDAP40),
				new System.Xml.Linq.XAttribute("pln5", vazbaDAP41),
				new System.Xml.Linq.XAttribute("pln_rez_pren", vazbaDAP25),
				new System.Xml.Linq.XAttribute("rez_pren23", vazbaDAP10),
				new System.Xml.Linq.XAttribute("rez_pren5", vazbaDAP11)]);
        // Only the element tree is returned, with no XDocument or XML declaration around it.
        return pisel;
    }
}
