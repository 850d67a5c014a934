/*
 * Copies the values of an XML form, whose element names are all qualified by JmhzFormNamespace,
 * into the nested parts of a BezPriznakuDto. Each method takes the target form and one XML
 * section, fills the matching sub-object, and hands any nested sections to further methods: the
 * summary section leads to the declaration, annual totals and deductions readers, and both
 * insurance readers lead to the ELDP list reader. Most methods return early when their section is
 * missing, which leaves that part of the form as it was. Repeating sections add new item DTOs to
 * lists on the form and then rebuild a summary text from the whole list, so each list must be
 * filled before its text is built.
 */
using System.Linq;
using System.Xml.Linq;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ;

public partial class JMHZ_MHForm : FormSestavaTyp2<ZamestnanecMesic>
{
    /// <summary>
    /// Fills SouhrnDataZec section by section. A null summary leaves every field unchanged. Each
    /// field looks up its parent child element again, so a missing parent such as prijmy hands a
    /// null section to the reader.
    /// </summary>
    private void NactiSouhrnDataZec(BezPriznakuDto formular, XElement souhrnDataZec)
    {
        if (souhrnDataZec is null)
        {
            return;
        }

        formular.SouhrnDataZec.Prijmy.ZuctovanoCelkem = DejDecimal(souhrnDataZec.Element(JmhzFormNamespace + "prijmy"), JmhzFormNamespace, "zuctovanoCelkem");
        formular.SouhrnDataZec.Prijmy.OsvobozenoCelkem = DejDecimal(souhrnDataZec.Element(JmhzFormNamespace + "prijmy"), JmhzFormNamespace, "osvobozenoCelkem");
        // The ?. is required. Without it, a form that has no prijmy element would throw a
        // NullReferenceException when the nested prispevekZamestnavatele element is looked up.
        formular.SouhrnDataZec.Prijmy.PrispevekZamestnavatele.PrispevekPenzPripoj = DejDecimal(souhrnDataZec.Element(JmhzFormNamespace + "prijmy")?.Element(JmhzFormNamespace + "prispevekZamestnavatele"), JmhzFormNamespace, "prispevekPenzPripoj");
        formular.SouhrnDataZec.Prijmy.PrispevekZamestnavatele.PrispevekDoplnPenzPripoj = DejDecimal(souhrnDataZec.Element(JmhzFormNamespace + "prijmy")?.Element(JmhzFormNamespace + "prispevekZamestnavatele"), JmhzFormNamespace, "prispevekDoplnPenzPripoj");
        formular.SouhrnDataZec.Prijmy.PrispevekZamestnavatele.PrispevekPenzPoj = DejDecimal(souhrnDataZec.Element(JmhzFormNamespace + "prijmy")?.Element(JmhzFormNamespace + "prispevekZamestnavatele"), JmhzFormNamespace, "prispevekPenzPoj");
        formular.SouhrnDataZec.Prijmy.PrispevekZamestnavatele.PrispevekZivotPoj = DejDecimal(souhrnDataZec.Element(JmhzFormNamespace + "prijmy")?.Element(JmhzFormNamespace + "prispevekZamestnavatele"), JmhzFormNamespace, "prispevekZivotPoj");
        formular.SouhrnDataZec.Prijmy.PrispevekZamestnavatele.PrispevekDip = DejDecimal(souhrnDataZec.Element(JmhzFormNamespace + "prijmy")?.Element(JmhzFormNamespace + "prispevekZamestnavatele"), JmhzFormNamespace, "prispevekDip");

        formular.SouhrnDataZec.ZalohaNaDan.ZakladDane = DejDecimal(souhrnDataZec.Element(JmhzFormNamespace + "zalohaNaDan"), JmhzFormNamespace, "zakladDane");
        formular.SouhrnDataZec.ZalohaNaDan.VypoctenaZaloha = DejDecimal(souhrnDataZec.Element(JmhzFormNamespace + "zalohaNaDan"), JmhzFormNamespace, "vypoctenaZaloha");
        formular.SouhrnDataZec.ZalohaNaDan.DanZalohaPoSleve = DejDecimal(souhrnDataZec.Element(JmhzFormNamespace + "zalohaNaDan"), JmhzFormNamespace, "danZalohaPoSleve");
        // danBonus goes through AbsolutniHodnota before it is stored. The other three tax advance
        // fields are stored as read.
        formular.SouhrnDataZec.ZalohaNaDan.DanBonus = AbsolutniHodnota(DejDecimal(souhrnDataZec.Element(JmhzFormNamespace + "zalohaNaDan"), JmhzFormNamespace, "danBonus"));

        formular.SouhrnDataZec.ZvlastniSazbaDane.ZakladDane = DejDecimal(souhrnDataZec.Element(JmhzFormNamespace + "zvlastniSazbaDane"), JmhzFormNamespace, "zakladDane");
        formular.SouhrnDataZec.ZvlastniSazbaDane.SrazenaDan = DejDecimal(souhrnDataZec.Element(JmhzFormNamespace + "zvlastniSazbaDane"), JmhzFormNamespace, "srazenaDan");

        // The flag is read straight from the summary element. The detailed
        // prohlaseniPoplatnikaDane section is handled separately on the next line.
        formular.SouhrnDataZec.ProhlaseniPoplatnika = DejBool(souhrnDataZec, JmhzFormNamespace, "prohlaseniPoplatnika");

        // The child elements may be null. Each callee checks its section for null and returns
        // early, so the reading continues.
        NactiProhlaseniPoplatnikaDane(formular, souhrnDataZec.Element(JmhzFormNamespace + "prohlaseniPoplatnikaDane"));
        NactiRocniUhrny(formular, souhrnDataZec.Element(JmhzFormNamespace + "rocniUhrny"));

        // The value element is also named mzdaCista and sits inside the mzdaCista section, so the
        // name appears twice in the path.
        formular.SouhrnDataZec.MzdaCista.MzdaCista = DejDecimal(souhrnDataZec.Element(JmhzFormNamespace + "mzdaCista"), JmhzFormNamespace, "mzdaCista");
        formular.SouhrnDataZec.MzdaCista.SrazkyZeMzdyEvidovany = DejBool(souhrnDataZec.Element(JmhzFormNamespace + "mzdaCista"), JmhzFormNamespace, "srazkyZeMzdyEvidovany");
        // NactiSrazky has no null check of its own. When mzdaCista or srazky is missing, all four
        // deduction fields are still assigned from a null section.
        NactiSrazky(formular, souhrnDataZec.Element(JmhzFormNamespace + "mzdaCista")?.Element(JmhzFormNamespace + "srazky"));

        // Both insurance sections use the same child name zdravotniPojisteni. Only the parent
        // element tells the employer share from the employee share.
        formular.SouhrnDataZec.ZdravPojZamestnavatel.ZdravotniPojisteni = DejDecimal(souhrnDataZec.Element(JmhzFormNamespace + "zdravPojZamestnavatel"), JmhzFormNamespace, "zdravotniPojisteni");
        formular.SouhrnDataZec.ZdravPojZamestnanec.ZdravotniPojisteni = DejDecimal(souhrnDataZec.Element(JmhzFormNamespace + "zdravPojZamestnanec"), JmhzFormNamespace, "zdravotniPojisteni");
    }

    /// <summary>
    /// Has two exit points. A missing declaration changes nothing. A missing zvyhodneniDetiMesic
    /// keeps the six amounts already read but skips the person lists and their summary texts.
    /// </summary>
    private void NactiProhlaseniPoplatnikaDane(BezPriznakuDto formular, XElement? prohlaseni)
    {
        if (prohlaseni is null)
        {
            return;
        }

        var slevaDto = formular.SouhrnDataZec.ProhlaseniPoplatnikaDane;
        slevaDto.ZakladniSleva = DejDecimal(prohlaseni, JmhzFormNamespace, "zakladniSleva");
        slevaDto.ZakladniSlevaInvalidita12 = DejDecimal(prohlaseni, JmhzFormNamespace, "zakladniSlevaInvalidita12");
        slevaDto.RozsirenaSlevaInvalidita3 = DejDecimal(prohlaseni, JmhzFormNamespace, "rozsirenaSlevaInvalidita3");
        slevaDto.SlevaZTPP = DejDecimal(prohlaseni, JmhzFormNamespace, "slevaZTPP");
        slevaDto.DanoveZvyhodneniDetiMesic = DejDecimal(prohlaseni, JmhzFormNamespace, "danoveZvyhodneniDetiMesic");
        slevaDto.SlevaDite = DejDecimal(prohlaseni, JmhzFormNamespace, "slevaDite");

        var zvyhodneniDetiMesicElement = prohlaseni.Element(JmhzFormNamespace + "zvyhodneniDetiMesic");
        if (zvyhodneniDetiMesicElement is null)
        {
            return;
        }

        slevaDto.ZvyhodneniDetiMesic.VyzivujeJinaOsoba = DejBool(zvyhodneniDetiMesicElement, JmhzFormNamespace, "vyzivujeJinaOsoba");

        // The collection expression [] gives an empty sequence when the jineOsoby container is
        // absent, so the loop runs zero times instead of failing. Each jinaOsoba element itself is
        // passed to NactiOsobu.
        foreach (var jinaOsobaElement in zvyhodneniDetiMesicElement.Element(JmhzFormNamespace + "jineOsoby")?.Elements(JmhzFormNamespace + "jinaOsoba") ?? [])
        {
            slevaDto.ZvyhodneniDetiMesic.JineOsoby.Add(NactiOsobu(jinaOsobaElement));
        }

        // For each child, the person data comes from the inner dite element, while prukazZtpp and
        // poradi are read from the enclosing vyzivovaneDite. Poradi is kept as text.
        foreach (var diteElement in zvyhodneniDetiMesicElement.Element(JmhzFormNamespace + "vyzivovaneDeti")?.Elements(JmhzFormNamespace + "vyzivovaneDite") ?? [])
        {
            var dite = new VyzivovaneDiteJmhzBezPriznakuDto();
            dite.Dite = NactiOsobu(diteElement.Element(JmhzFormNamespace + "dite"));
            dite.PrukazZtpp = DejBool(diteElement, JmhzFormNamespace, "prukazZtpp");
            dite.Poradi = DejText(diteElement, JmhzFormNamespace, "poradi");
            slevaDto.ZvyhodneniDetiMesic.VyzivovaneDeti.Add(dite);
        }

        // Built after both loops, so the texts cover every item in the lists. That includes any
        // items that were in the lists before this call, because these lists are only appended to.
        slevaDto.ZvyhodneniDetiMesic.JineOsobyText = VytvorTextOsob(slevaDto.ZvyhodneniDetiMesic.JineOsoby);
        slevaDto.ZvyhodneniDetiMesic.VyzivovaneDetiText = VytvorTextDeti(slevaDto.ZvyhodneniDetiMesic.VyzivovaneDeti);
    }

    /// <summary>
    /// Fills the annual totals. If vysledekRocnihoZuctovani is missing, the totals and flags read
    /// here stay set, and the whole annual-settlement result, including the partner and child data,
    /// is left untouched.
    /// </summary>
    private void NactiRocniUhrny(BezPriznakuDto formular, XElement? rocniUhrny)
    {
        if (rocniUhrny is null)
        {
            return;
        }

        var dto = formular.SouhrnDataZec.RocniUhrny;
        dto.PrijemSrazkDanZvlSazba = DejDecimal(rocniUhrny, JmhzFormNamespace, "prijemSrazkDanZvlSazba");
        dto.DanSrazenaZvlSazba = DejDecimal(rocniUhrny, JmhzFormNamespace, "danSrazenaZvlSazba");
        dto.PrijemZdanitelnyCelkem = DejDecimal(rocniUhrny, JmhzFormNamespace, "prijemZdanitelnyCelkem");
        dto.PrijemZdanitelnyDoplatek = DejDecimal(rocniUhrny, JmhzFormNamespace, "prijemZdanitelnyDoplatek");
        dto.ZalohaPrijmy = DejDecimal(rocniUhrny, JmhzFormNamespace, "zalohaPrijmy");
        dto.ZalohaDoplatky = DejDecimal(rocniUhrny, JmhzFormNamespace, "zalohaDoplatky");
        dto.RocniZuctovaniZadost = DejBool(rocniUhrny, JmhzFormNamespace, "rocniZuctovaniZadost");
        // Records only whether the element exists, apart from its value. It is true even when the
        // element's content makes RocniZuctovaniZadost false, so a missing request can be told
        // apart from a present one.
        dto.RocniZuctovaniZadostVyplnena = rocniUhrny.Element(JmhzFormNamespace + "rocniZuctovaniZadost") is not null;
        dto.RocniZuctovaniProvedeno = DejBool(rocniUhrny, JmhzFormNamespace, "rocniZuctovaniProvedeno");

        // Taken before the presence check. When the element is absent, the early return leaves
        // this DTO exactly as it was.
        var vysledekDto = dto.VysledekRocnihoZuctovani;
        var vysledekElement = rocniUhrny.Element(JmhzFormNamespace + "vysledekRocnihoZuctovani");
        if (vysledekElement is null)
        {
            return;
        }

        vysledekDto.PreplatekRok = DejDecimal(vysledekElement, JmhzFormNamespace, "preplatekRok");
        vysledekDto.DanPreplatekRok = DejDecimal(vysledekElement, JmhzFormNamespace, "danPreplatekRok");
        vysledekDto.DanBonusPreplatekRok = DejDecimal(vysledekElement, JmhzFormNamespace, "danBonusPreplatekRok");
        vysledekDto.UplatnenaSlevaNaPartnera = DejBool(vysledekElement, JmhzFormNamespace, "uplatnenaSlevaNaPartnera");
        vysledekDto.UplatnenoZvyhodneniNaDeti = DejBool(vysledekElement, JmhzFormNamespace, "uplatnenoZvyhodneniNaDeti");

        // Both sections may be missing. The callees check for null themselves.
        NactiSlevuNaPartneraRocni(vysledekDto, vysledekElement.Element(JmhzFormNamespace + "slevaNaPartnera"));
        NactiZvyhodneniNaDetiRocni(vysledekDto, vysledekElement.Element(JmhzFormNamespace + "zvyhodneniNaDeti"));
    }

    /// <summary>
    /// The partner elements sit directly under slevaNaPartnera, with no container element. Each
    /// partner becomes a new DTO that is appended to the list, and the list text is rebuilt only
    /// when the section exists.
    /// </summary>
    private void NactiSlevuNaPartneraRocni(VysledekRocnihoZuctovaniBezPriznakuDto vysledekDto, XElement? slevaNaPartnera)
    {
        if (slevaNaPartnera is null)
        {
            return;
        }

        var partneriElements = slevaNaPartnera.Elements(JmhzFormNamespace + "partner");
        foreach (var partnerElement in partneriElements)
        {
            var partner = new PartnerRocniBezPriznakuDto();
            partner.PartnerUdaje = NactiOsobu(partnerElement.Element(JmhzFormNamespace + "partnerUdaje"));
            partner.PrukazZtpp = DejBool(partnerElement, JmhzFormNamespace, "prukazZtpp");
            // Both month counts are read as integers, one for the ordinary discount and one for
            // the months with a ZTPP card.
            partner.SlevaPocetMesicu = DejInt(partnerElement, JmhzFormNamespace, "slevaPocetMesicu");
            partner.SlevaPocetMesicuZtpp = DejInt(partnerElement, JmhzFormNamespace, "slevaPocetMesicuZtpp");

            // A missing deti container gives an empty sequence. Each dite element itself, not an
            // inner child, is passed to NactiOsobu.
            foreach (var diteElement in partnerElement.Element(JmhzFormNamespace + "deti")?.Elements(JmhzFormNamespace + "dite") ?? [])
            {
                partner.Deti.Add(NactiOsobu(diteElement));
            }

            vysledekDto.SlevaNaPartnera.Partneri.Add(partner);
        }

        vysledekDto.SlevaNaPartnera.PartneriText = VytvorTextPartneru(vysledekDto.SlevaNaPartnera.Partneri);
    }

    /// <summary>
    /// Annual counterpart of the monthly child-allowance block. Here each jinaOsoba wraps an osoba
    /// element plus a mesiceVyzivovani text, and both are kept in a JinaOsobaRocniBezPriznakuDto.
    /// </summary>
    private void NactiZvyhodneniNaDetiRocni(VysledekRocnihoZuctovaniBezPriznakuDto vysledekDto, XElement? zvyhodneniNaDeti)
    {
        if (zvyhodneniNaDeti is null)
        {
            return;
        }

        var slevaDto = vysledekDto.ZvyhodneniNaDeti;
        slevaDto.VyzivujeJinaOsoba = DejBool(zvyhodneniNaDeti, JmhzFormNamespace, "vyzivujeJinaOsoba");

        foreach (var jinaOsobaElement in zvyhodneniNaDeti.Element(JmhzFormNamespace + "jineOsoby")?.Elements(JmhzFormNamespace + "jinaOsoba") ?? [])
        {
            slevaDto.JineOsoby.Add(new JinaOsobaRocniBezPriznakuDto
            {
                Osoba = NactiOsobu(jinaOsobaElement.Element(JmhzFormNamespace + "osoba")),
                MesiceVyzivovani = DejText(jinaOsobaElement, JmhzFormNamespace, "mesiceVyzivovani")
            });
        }

        foreach (var vyzivovaneDiteElement in zvyhodneniNaDeti.Element(JmhzFormNamespace + "vyzivovaneDeti")?.Elements(JmhzFormNamespace + "vyzivovaneDite") ?? [])
        {
            slevaDto.VyzivovaneDeti.Add(new VyzivovaneDiteRocniBezPriznakuDto
            {
                Dite = NactiOsobu(vyzivovaneDiteElement.Element(JmhzFormNamespace + "dite")),
                PrukazZtpp = DejText(vyzivovaneDiteElement, JmhzFormNamespace, "prukazZtpp"),
                Poradi = DejText(vyzivovaneDiteElement, JmhzFormNamespace, "poradi")
            });
        }

        // Runs after both loops, so each text reflects the complete list.
        slevaDto.JineOsobyText = VytvorTextRocnichJinychOsob(slevaDto.JineOsoby);
        slevaDto.VyzivovaneDetiText = VytvorTextRocnichDeti(slevaDto.VyzivovaneDeti);
    }

    /// <summary>
    /// No early return. A null srazky is passed to DejDecimal for all four deductions.
    /// </summary>
    private void NactiSrazky(BezPriznakuDto formular, XElement? srazky)
    {
        formular.SouhrnDataZec.MzdaCista.Srazky.SrazkaPlneniZel = DejDecimal(srazky, JmhzFormNamespace, "srazkaPlneniZel");
        formular.SouhrnDataZec.MzdaCista.Srazky.SrazkaJalralixZec = DejDecimal(srazky, JmhzFormNamespace, "srazkaJalralixZec");
        formular.SouhrnDataZec.MzdaCista.Srazky.SrazkaStrava = DejDecimal(srazky, JmhzFormNamespace, "srazkaStrava");
        formular.SouhrnDataZec.MzdaCista.Srazky.SrazkaZavazkyZec = DejDecimal(srazky, JmhzFormNamespace, "srazkaZavazkyZec");
    }

    /// <summary>
    /// Fills the insurance part of the form, including the insurance dates from trvani. A missing
    /// trvani element hands null to both date reads.
    /// </summary>
    private void NactiPojisteni(BezPriznakuDto formular, XElement? pojisteni)
    {
        if (pojisteni is null)
        {
            return;
        }

        var trvaniElement = pojisteni.Element(JmhzFormNamespace + "trvani");
        formular.Pojisteni.Trvani.PojisteniOd = DejDatum(trvaniElement, JmhzFormNamespace, "pojisteniOd");
        formular.Pojisteni.Trvani.PojisteniDo = DejDatum(trvaniElement, JmhzFormNamespace, "pojisteniDo");
        formular.Pojisteni.VymerovaciZaklad.CastkaOdvodPojistneho = DejDecimal(pojisteni.Element(JmhzFormNamespace + "vymerovaciZaklad"), JmhzFormNamespace, "castkaOdvodPojistneho");

        // In this layout the ELDP list is a direct child of the insurance section.
        // NactiPojisteniOdlozenyPrijem looks for it deeper.
        NactiEldpSeznam(formular, pojisteni.Element(JmhzFormNamespace + "eldpSeznam"));

        formular.Pojisteni.PojisteniZamestnanec.SocialniPojisteni = DejDecimal(pojisteni.Element(JmhzFormNamespace + "pojisteniZamestnanec"), JmhzFormNamespace, "socialniPojisteni");
        formular.Pojisteni.PojisteniZamestnavatel.SocialniPojisteni = DejDecimal(pojisteni.Element(JmhzFormNamespace + "pojisteniZamestnavatel"), JmhzFormNamespace, "socialniPojisteni");

        NactiSlevaZamestnance(formular, pojisteni.Element(JmhzFormNamespace + "slevaZamestnance"));
        NactiSlevaZamestnavatele(formular, pojisteni.Element(JmhzFormNamespace + "slevaZamestnavatele"));
    }

    /// <summary>
    /// Same steps as NactiPojisteni but with no trvani dates, so Trvani stays as it was. The ELDP
    /// list is reached through eldpObdobi, then obdobi, then eldpSeznam.
    /// </summary>
    private void NactiPojisteniOdlozenyPrijem(BezPriznakuDto formular, XElement? pojisteni)
    {
        if (pojisteni is null)
        {
            return;
        }

        formular.Pojisteni.VymerovaciZaklad.CastkaOdvodPojistneho = DejDecimal(pojisteni.Element(JmhzFormNamespace + "vymerovaciZaklad"), JmhzFormNamespace, "castkaOdvodPojistneho");

        var eldpObdobiElement = pojisteni.Element(JmhzFormNamespace + "eldpObdobi");
        // If any link in the chain is missing, null reaches NactiEldpSeznam. That still empties
        // the ELDP list and sets an empty current entry.
        var obdobiElement = eldpObdobiElement?.Element(JmhzFormNamespace + "obdobi");
        NactiEldpSeznam(formular, obdobiElement?.Element(JmhzFormNamespace + "eldpSeznam"));

        formular.Pojisteni.PojisteniZamestnanec.SocialniPojisteni = DejDecimal(pojisteni.Element(JmhzFormNamespace + "pojisteniZamestnanec"), JmhzFormNamespace, "socialniPojisteni");
        formular.Pojisteni.PojisteniZamestnavatel.SocialniPojisteni = DejDecimal(pojisteni.Element(JmhzFormNamespace + "pojisteniZamestnavatel"), JmhzFormNamespace, "socialniPojisteni");

        NactiSlevaZamestnance(formular, pojisteni.Element(JmhzFormNamespace + "slevaZamestnance"));
        NactiSlevaZamestnavatele(formular, pojisteni.Element(JmhzFormNamespace + "slevaZamestnavatele"));
    }

    /// <summary>
    /// The flag comes from the outer section. The amount comes from a nested element that has the
    /// same name, slevaZamestnance.
    /// </summary>
    private void NactiSlevaZamestnance(BezPriznakuDto formular, XElement? slevaZamestnance)
    {
        if (slevaZamestnance is null)
        {
            return;
        }

        formular.Pojisteni.SlevaZamestnance.SlevaZamestnanceEvidovana = DejBool(slevaZamestnance, JmhzFormNamespace, "slevaZamestnanceEvidovana");
        // The nested lookup may return null. In that case DejDecimal gets a null section for
        // vyseSlevy.
        formular.Pojisteni.SlevaZamestnance.VyseSlevy = DejDecimal(slevaZamestnance.Element(JmhzFormNamespace + "slevaZamestnance"), JmhzFormNamespace, "vyseSlevy");
    }

    private void NactiSlevaZamestnavatele(BezPriznakuDto formular, XElement? slevaZamestnavatele)
    {
        if (slevaZamestnavatele is null)
        {
            return;
        }

        formular.Pojisteni.SlevaZamestnavatele.SlevaZamestnavateleEvidovana = DejBool(slevaZamestnavatele, JmhzFormNamespace, "slevaZamestnavateleEvidovana");
        // The reduced working time and the reason are both read from the slevaZamestnavateleRozpad
        // child, not from the outer section.
        var rozpadElement = slevaZamestnavatele.Element(JmhzFormNamespace + "slevaZamestnavateleRozpad");
        formular.Pojisteni.SlevaZamestnavatele.PracovniDobaKratsi = DejDecimal(rozpadElement, JmhzFormNamespace, "pracovniDobaKratsi");
        formular.Pojisteni.SlevaZamestnavatele.DuvodUplatneni = DejText(rozpadElement, JmhzFormNamespace, "duvodUplatneni");
    }

    /// <summary>
    /// Replaces the form's ELDP list rather than adding to it. It does nothing only when the form,
    /// its Pojisteni or its EldpSeznam is null.
    /// </summary>
    private void NactiEldpSeznam(BezPriznakuDto formular, XElement? eldpSeznam)
    {
        var seznamDto = formular?.Pojisteni?.EldpSeznam;
        if (seznamDto == null)
        {
            return;
        }

        // Cleared even when eldpSeznam is null. After the call the list holds only the entries
        // from this section, or none at all.
        seznamDto.Eldp.Clear();

        if (eldpSeznam != null)
        {
            foreach (var eldpElement in eldpSeznam.Elements(JmhzFormNamespace + "eldp"))
            {
                seznamDto.Eldp.Add(NactiEldp(eldpElement));
            }
        }

        // Never leaves AktualniEldp null. With two eldp elements the first one becomes current.
        // With none, a new empty EldpBezPriznakuDto is used.
        seznamDto.AktualniEldp = seznamDto.Eldp.FirstOrDefault() ?? new EldpBezPriznakuDto();
    }

    /// <summary>
    /// Always returns a new DTO, so a null element gives an empty entry instead of null.
    /// </summary>
    private EldpBezPriznakuDto NactiEldp(XElement? eldp)
    {
        var eldpDto = new EldpBezPriznakuDto();
        if (eldp is null)
        {
            return eldpDto;
        }

        eldpDto.Kod = DejText(eldp, JmhzFormNamespace, "kod");
        eldpDto.PlatnostOd = DejDatum(eldp, JmhzFormNamespace, "platnostOd");
        eldpDto.PlatnostDo = DejDatum(eldp, JmhzFormNamespace, "platnostDo");
        eldpDto.PocetDnu = DejInt(eldp, JmhzFormNamespace, "pocetDnu");
        eldpDto.VymerovaciZaklad = DejDecimal(eldp, JmhzFormNamespace, "vymerovaciZaklad");

        var odecitaneDnyElement = eldp.Element(JmhzFormNamespace + "odecitaneDny");
        // Only the total odecitaneDobyCelkem is kept from odecitaneDny. The excluded days below
        // keep their total plus nine detail counts, all read from the same vylouceneDny element.
        eldpDto.OdecitaneDny = DejInt(odecitaneDnyElement, JmhzFormNamespace, "odecitaneDobyCelkem");

        var vylouceneDnyElement = eldp.Element(JmhzFormNamespace + "vylouceneDny");
        eldpDto.VylouceneDny = DejInt(vylouceneDnyElement, JmhzFormNamespace, "vylouceneDobyCelkem");
        eldpDto.VylouceneDnyDetail.DocasNeschopnost = DejInt(vylouceneDnyElement, JmhzFormNamespace, "docasNeschopnost");
        eldpDto.VylouceneDnyDetail.PenezitaPomocMaterstvi = DejInt(vylouceneDnyElement, JmhzFormNamespace, "penezitaPomocMaterstvi");
        eldpDto.VylouceneDnyDetail.OsetrovaniClenaRodiny = DejInt(vylouceneDnyElement, JmhzFormNamespace, "osetrovaniClenaRodiny");
        eldpDto.VylouceneDnyDetail.Otcovska = DejInt(vylouceneDnyElement, JmhzFormNamespace, "otcovska");
        eldpDto.VylouceneDnyDetail.VyloucenePar16 = DejInt(vylouceneDnyElement, JmhzFormNamespace, "vyloucenePar16");
        eldpDto.VylouceneDnyDetail.VyloucenePar18 = DejInt(vylouceneDnyElement, JmhzFormNamespace, "vyloucenePar18");
        eldpDto.VylouceneDnyDetail.OmluvenaNepritomnost = DejInt(vylouceneDnyElement, JmhzFormNamespace, "omluvenaNepritomnost");
        eldpDto.VylouceneDnyDetail.PracovniNeschopnost = DejInt(vylouceneDnyElement, JmhzFormNamespace, "pracovniNeschopnost");
        eldpDto.VylouceneDnyDetail.VyplaceniDavek = DejInt(vylouceneDnyElement, JmhzFormNamespace, "vyplaceniDavek");

        return eldpDto;
    }

    /// <summary>
    /// Reads the place of work, three flags and the working-time fund. Missing mistoVykonuPrace or
    /// fondPracovniDoby elements hand null to the text and number reads.
    /// </summary>
    private void NactiVykonavanouPozici(BezPriznakuDto formular, XElement? vykonavanaPozice)
    {
        if (vykonavanaPozice is null)
        {
            return;
        }

        var mistoVykonuElement = vykonavanaPozice.Element(JmhzFormNamespace + "mistoVykonuPrace");
        formular.VykonavanaPozice.MistoVykonuPrace.Obec = DejText(mistoVykonuElement, JmhzFormNamespace, "obec");
        formular.VykonavanaPozice.MistoVykonuPrace.KodObce = DejText(mistoVykonuElement, JmhzFormNamespace, "kodObce");
        formular.VykonavanaPozice.MistoVykonuPrace.KodStatu = DejText(mistoVykonuElement, JmhzFormNamespace, "kodStatu");
        formular.VykonavanaPozice.UplatnujiPrispevekApz = DejBool(vykonavanaPozice, JmhzFormNamespace, "uplatnujiPrispevekApz");
        formular.VykonavanaPozice.FunkcniPozitky = DejBool(vykonavanaPozice, JmhzFormNamespace, "funkcniPozitky");
        formular.VykonavanaPozice.DocasnePrideleniEvidovano = DejBool(vykonavanaPozice, JmhzFormNamespace, "docasnePrideleniEvidovano");

        // The fund values are read as decimals, so fractional hours are kept.
        var fondElement = vykonavanaPozice.Element(JmhzFormNamespace + "fondPracovniDoby");
        formular.VykonavanaPozice.FondPracovniDoby.StanovenyFond = DejDecimal(fondElement, JmhzFormNamespace, "stanovenyFond");
        formular.VykonavanaPozice.FondPracovniDoby.SjednanyFond = DejDecimal(fondElement, JmhzFormNamespace, "sjednanyFond");
        formular.VykonavanaPozice.FondPracovniDoby.StanovenaTydenniDoba = DejDecimal(fondElement, JmhzFormNamespace, "stanovenaTydenniDoba");
    }

    /// <summary>
    /// Follows the path odpracovaneHodiny, rozpad, riziko with ?. at each step. A missing level
    /// gives null sections to every read below it instead of throwing.
    /// </summary>
    private void NactiPrubehZamestnani(BezPriznakuDto formular, XElement? prubehZamestnani)
    {
        if (prubehZamestnani is null)
        {
            return;
        }

        var odpracovaneDnyElement = prubehZamestnani.Element(JmhzFormNamespace + "odpracovaneDny");
        formular.PrubehZamestnani.OdpracovaneDny.DnyEvidencniStav = DejInt(odpracovaneDnyElement, JmhzFormNamespace, "dnyEvidencniStav");
        formular.PrubehZamestnani.OdpracovaneDny.DnyOdpracovanePocet = DejInt(odpracovaneDnyElement, JmhzFormNamespace, "dnyOdpracovanePocet");
        var odpracovaneHodinyElement = prubehZamestnani.Element(JmhzFormNamespace + "odpracovaneHodiny");
        formular.PrubehZamestnani.OdpracovaneHodiny.Pocet = DejDecimal(odpracovaneHodinyElement, JmhzFormNamespace, "pocet");
        var rozpadElement = odpracovaneHodinyElement?.Element(JmhzFormNamespace + "rozpad");
        formular.PrubehZamestnani.OdpracovaneHodiny.Rozpad.Prescas = DejDecimal(rozpadElement, JmhzFormNamespace, "prescas");
        var rizikoElement = rozpadElement?.Element(JmhzFormNamespace + "riziko");
        formular.PrubehZamestnani.OdpracovaneHodiny.Rozpad.Riziko.HodinyOdpracovanePocet = DejDecimal(rizikoElement, JmhzFormNamespace, "hodinyOdpracovanePocet");
        formular.PrubehZamestnani.OdpracovaneHodiny.Rozpad.Riziko.KategorizaceRizika = DejText(rizikoElement, JmhzFormNamespace, "kategorizaceRizika");
        // The six not-worked-hours categories all come from the neodpracovaneHodiny element. They
        // are read independently, with no check that they add up to the total.
        var neodpracovaneHodinyElement = prubehZamestnani.Element(JmhzFormNamespace + "neodpracovaneHodiny");
        formular.PrubehZamestnani.NeodpracovaneHodiny.HodinyNeodpracCelkem = DejDecimal(neodpracovaneHodinyElement, JmhzFormNamespace, "hodinyNeodpracCelkem");
        formular.PrubehZamestnani.NeodpracovaneHodiny.HodinyNeodpracNahrada = DejDecimal(neodpracovaneHodinyElement, JmhzFormNamespace, "hodinyNeodpracNahrada");
        formular.PrubehZamestnani.NeodpracovaneHodiny.HodinyNeodpracBezNahrady = DejDecimal(neodpracovaneHodinyElement, JmhzFormNamespace, "hodinyNeodpracBezNahrady");
        formular.PrubehZamestnani.NeodpracovaneHodiny.HodinyNeodpracNeschop = DejDecimal(neodpracovaneHodinyElement, JmhzFormNamespace, "hodinyNeodpracNeschop");
        formular.PrubehZamestnani.NeodpracovaneHodiny.HodinyNeodpracDovol = DejDecimal(neodpracovaneHodinyElement, JmhzFormNamespace, "hodinyNeodpracDovol");
        formular.PrubehZamestnani.NeodpracovaneHodiny.HodinyNeodpracOcr = DejDecimal(neodpracovaneHodinyElement, JmhzFormNamespace, "hodinyNeodpracOcr");
        var prekazkyVPraciElement = prubehZamestnani.Element(JmhzFormNamespace + "prekazkyVPraci");
        formular.PrubehZamestnani.PrekazkyVPraci.PrekazkaZamestnanec = DejDecimal(prekazkyVPraciElement, JmhzFormNamespace, "prekazkaZamestnanec");
        formular.PrubehZamestnani.PrekazkyVPraci.PrekazkaZamestnavatel = DejDecimal(prekazkyVPraciElement, JmhzFormNamespace, "prekazkaZamestnavatel");
    }

    /// <summary>
    /// No early return. The ?. turns a missing prijem into a null dan section, so ZakladDane is
    /// still assigned.
    /// </summary>
    private void NactiPrijem(BezPriznakuDto formular, XElement? prijem)
    {
        formular.Prijem.Dan.ZakladDane = DejDecimal(prijem?.Element(JmhzFormNamespace + "dan"), JmhzFormNamespace, "zakladDane");
    }

    /// <summary>
    /// Fills the wage section. Pay breakdown, supplements, compensations and average earnings each
    /// come from their own child element.
    /// </summary>
    private void NactiMzdu(BezPriznakuDto formular, XElement? mzda)
    {
        if (mzda is null)
        {
            return;
        }

        formular.Mzda.MzdaZuctovana = DejDecimal(mzda, JmhzFormNamespace, "mzdaZuctovana");

        var mzdaRozpadElement = mzda.Element(JmhzFormNamespace + "mzdaRozpad");
        formular.Mzda.MzdaRozpad.Tarif = DejDecimal(mzdaRozpadElement, JmhzFormNamespace, "tarif");
        formular.Mzda.MzdaRozpad.OdmenyPravidelne = DejDecimal(mzdaRozpadElement, JmhzFormNamespace, "odmenyPravidelne");
        formular.Mzda.MzdaRozpad.OdmenyNepravidelne = DejDecimal(mzdaRozpadElement, JmhzFormNamespace, "odmenyNepravidelne");

        // The priplatky element is nested inside mzdaRozpad, not directly under mzda. So a missing
        // mzdaRozpad also makes this lookup null through the ?. chain.
        var priplatkyElement = mzdaRozpadElement?.Element(JmhzFormNamespace + "priplatky");
        formular.Mzda.MzdaRozpad.Priplatky.Celkem = DejDecimal(priplatkyElement, JmhzFormNamespace, "celkem");
        formular.Mzda.MzdaRozpad.Priplatky.Prescas = DejDecimal(priplatkyElement, JmhzFormNamespace, "prescas");
        formular.Mzda.MzdaRozpad.Priplatky.Nocni = DejDecimal(priplatkyElement, JmhzFormNamespace, "nocni");
        formular.Mzda.MzdaRozpad.Priplatky.SobotaNedele = DejDecimal(priplatkyElement, JmhzFormNamespace, "sobotaNedele");
        formular.Mzda.MzdaRozpad.Priplatky.Svatek = DejDecimal(priplatkyElement, JmhzFormNamespace, "svatek");

        var nahradyElement = mzda.Element(JmhzFormNamespace + "nahrady");
        formular.Mzda.Nahrady.MzdyZuctovane = DejDecimal(nahradyElement, JmhzFormNamespace, "mzdyZuctovane");
        formular.Mzda.Nahrady.Dovolena = DejDecimal(nahradyElement, JmhzFormNamespace, "dovolena");
        formular.Mzda.Nahrady.Svatky = DejDecimal(nahradyElement, JmhzFormNamespace, "svatky");
        formular.Mzda.Nahrady.PrekazkyZamestnavatel = DejDecimal(nahradyElement, JmhzFormNamespace, "prekazkyZamestnavatel");
        formular.Mzda.Nahrady.PrekazkyZamestnanec = DejDecimal(nahradyElement, JmhzFormNamespace, "prekazkyZamestnanec");
        formular.Mzda.Nahrady.DocasnaNeschopnost = DejDecimal(nahradyElement, JmhzFormNamespace, "docasnaNeschopnost");

        // Only the hourly average earnings value is taken from the vydelek element.
        formular.Mzda.Vydelek.VydelekPrumernyHod = DejDecimal(mzda.Element(JmhzFormNamespace + "vydelek"), JmhzFormNamespace, "vydelekPrumernyHod");
    }
}
