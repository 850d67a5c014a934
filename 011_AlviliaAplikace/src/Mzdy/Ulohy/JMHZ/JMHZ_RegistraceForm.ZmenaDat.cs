/*
 * Saves payroll report header data and refreshes a form's controls for the employee currently
 * shown. ButtonUloz_Clicked copies the form's Hlavicka into the HlavickaHlaseniMzdy record for
 * today's year and month, creating that record if none exists. NazevSouboru_LinkOpened stores a
 * chosen folder as a CestaKSouboru record under koduloziste. ZmenaDatZamestnanec and
 * ZmenaDatHlavicka redraw the controls, using ZobrazenyZamestnanec as an index into
 * MojiZamestnanci, where a negative value means no employee is shown. NaplnStatyDoCombicek and
 * NaplnEnumy fill the combo boxes while _plnimFormular is set, and they clear it again in finally
 * blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using Alvilia.Aplikace.Forms;
using DevExpress.XtraVerticalGrid.Events;
using System.Xml.Schema;
using System.Security.Cryptography;

namespace Alvilia.Aplikace.Mzdy.Ulohy.JMHZ;
public partial class JMHZ_RegistraceForm : FormSestavaTyp2<Zamestnanec>
{
    private void ButtonUloz_Clicked(object sender, EventArgs e)
    {
        // The record is keyed by the current calendar year and month, so the first save in a new
        // month creates a new header instead of updating last month's.
        int rok = DateTime.Today.Year;
        int mesic = DateTime.Today.Month;

        using (DatovyProstor dp = new DatovyProstor<HlavickaHlaseniMzdy>())
        {
           // Every record for the year and month is loaded into memory, and only the first is
           // updated; any further matching records are left untouched.
           HlavickaHlaseniMzdy hlaseni = dp.Session.Query<HlavickaHlaseniMzdy>().Where(x=>x.Rok == rok && x.Mesic ==mesic).Select(p=>p).ToList().FirstOrDefault();
            // Both branches copy the same header fields, so a field added to one branch must be
            // added to the other or it will only be saved some of the time.
            if (hlaseni != null)
            {
                hlaseni.NazevOSSZ = Hlavicka.NazevOSSZ;
                hlaseni.KodOSSZ = Hlavicka.KodOSSZ;
                hlaseni.VyplatniDen = Hlavicka.VyplatniDen;
                hlaseni.BU = Hlavicka.BU;
                hlaseni.ZpracovalPrijmeni = Hlavicka.ZpracovalPrijmeni;
                hlaseni.ZpracovalJmeno = Hlavicka.ZpracovalJmeno;
                hlaseni.KontaktniTelefon = Hlavicka.ZpracovalTelefon;
                hlaseni.KontaktniEmail = Hlavicka.ZpracovalEmail;
                hlaseni.VariabilniSymbolSP = Hlavicka.VariabilniSymbol;
                // A failed save logs the exception and rethrows it, so the click handler ends with
                // the error instead of silently losing the data.
                if (dp.Save() == false)
                {
                    SupervisorCore.LogException(dp.Exception);
                    throw dp.Exception;
                }
            }
        else
            {
                // The new record is bound to the same data space dp, so dp.Save() below persists
                // it.
                HlavickaHlaseniMzdy hlaseniNew = new HlavickaHlaseniMzdy(dp);
                hlaseniNew.NazevOSSZ = Hlavicka.NazevOSSZ;
                hlaseniNew.KodOSSZ = Hlavicka.KodOSSZ;
                hlaseniNew.VyplatniDen = Hlavicka.VyplatniDen;
                hlaseniNew.BU = Hlavicka.BU;
                hlaseniNew.ZpracovalPrijmeni = Hlavicka.ZpracovalPrijmeni;
                hlaseniNew.ZpracovalJmeno = Hlavicka.ZpracovalJmeno;
                hlaseniNew.KontaktniTelefon = Hlavicka.ZpracovalTelefon;
                hlaseniNew.KontaktniEmail = Hlavicka.ZpracovalEmail;

                // Rok and Mesic are set only here; they are what the query above matches, so a
                // later click in the same month finds this record and updates it.
                hlaseniNew.Rok = rok;
                hlaseniNew.Mesic = mesic;
                hlaseniNew.VariabilniSymbolSP = Hlavicka.VariabilniSymbol;
                if (dp.Save() == false)
                {
                    SupervisorCore.LogException(dp.Exception);
                    throw dp.Exception;
                }
            }

            
        }
    }

    private void NazevSouboru_LinkOpened(object sender, EventArgs e)
    {
        using (var dlg = new FolderBrowserDialog())
        {
            // If the dialog is cancelled or returns a blank path, nothing is changed in the form
            // or the database.
            var result = dlg.ShowDialog();

            if (result == DialogResult.OK &&
                !string.IsNullOrWhiteSpace(dlg.SelectedPath))
            {
                // The path is shown in the form first, then stored so it can be found again under
                // the koduloziste code.
                NazevSouboru.Data = dlg.SelectedPath;
                using (Session session = SupervisorCore.GetSession())
                {
                    // There is one path record per code: an existing record is reused and its
                    // Cesta overwritten, and a new one is created only when the lookup finds none.
                    var ulozisteAc = session.Query<CestaKSouboru>().Where(x=>x.Kod == koduloziste).FirstOrDefault();
                    if (ulozisteAc == null)
                    ulozisteAc = new CestaKSouboru(session)
                    {
                        Kod = koduloziste
                            
                    };
                    ulozisteAc.Cesta = dlg.SelectedPath;
                    // The record is saved through its own session, which the using block disposes
                    // once the save has run.
                    ulozisteAc.Save();
                }
            }
        }
    }
    /// <summary>
    /// Enables or disables the selection controls from the radio choice and the chosen variant.
    /// Nothing happens unless all three selection controls exist, and any SelectedIndex other than
    /// 0 or 1 leaves the controls as they are.
    /// </summary>
    private void radioChanged(object sender, EventArgs e)
    {
        if (ZamestnanecHledacek != null && SNastupemDo != null && SNastupemOd != null)
        {
            if (radioDruhVyberu.SelectedIndex == 0)
            {
                //Dle zaměstnance
                if (ZvolenaVarianta == "Oznámení záměru uplatňovat slevu" || ZvolenaVarianta == "Oprava chybných údajů zaměstnance")
                {
                    // For these two variants the radio group itself is disabled, which keeps the
                    // user on the employee selection, and only the start-from date is editable.
                    radioDruhVyberu.Enabled = false;
                    ZamestnanecHledacek.Enabled = true;
                    SNastupemOd.Enabled = true;
                    SNastupemDo.Enabled = false;
                }
                else
                {
                    radioDruhVyberu.Enabled = true;
                    ZamestnanecHledacek.Enabled = true;
                    SNastupemOd.Enabled = false;
                    SNastupemDo.Enabled = false;
                }               
            }
            else if (radioDruhVyberu.SelectedIndex == 1)
            {
                //Všichni zaměstnanci
                ZamestnanecHledacek.Enabled = false;
                SNastupemOd.Enabled = true;

                // For the three discount variants, all employees are filtered by the start-from
                // date alone; other variants also allow an end date.
                if (ZvolenaVarianta == "Oznámení záměru uplatňovat slevu" || ZvolenaVarianta == "Skončení uplatňování slevy" || ZvolenaVarianta == "Storno uplatňování slevy")
                {
                    SNastupemDo.Enabled = false;
                }
                else
                {
                    SNastupemDo.Enabled = true;
                }
                
            }
        }
    }

    /// <summary>
    /// Returns the nine variant captions in a fixed order, so a variant's position in the list
    /// stays stable.
    /// </summary>
    public override List<string> DejVarianty()
    {
        return new List<string>()
        {
            "Akce 1 - Nástup do zaměstnání", 
            "Akce 2 - Skončení zaměstnání", 
            "Akce 3 - Změna údajů",
            "Akce 4 - Oprava chybných údajů", 
            "Akce 5 - Převod zaměstnance k jinému VS", 
            "Akce 6 - Vznik příslušnosti k českým právním předpisům", 
            "Akce 7 - Skončení příslušnosti k českým právním předpisům", 
            "Akce 8 - Storno (výmaz) zaměstnání",
            "Dohlášení zaměstnanců"
        };
    }
    /// <summary>
    /// CisloCSSZ and Company_NazevOSSZ read Hlavicka directly, while the Zpracoval accessors below
    /// use ?. and return null when Hlavicka is null.
    /// </summary>
    public string CisloCSSZ => Hlavicka.KodOSSZ;
    public string Company_NazevOSSZ => Hlavicka.NazevOSSZ;
    public string? ZpracovalJmeno => Hlavicka?.ZpracovalJmeno;
    public string? ZpracovalPrijmeni => Hlavicka?.ZpracovalPrijmeni;
    public string? ZpracovalTelefon => Hlavicka?.ZpracovalTelefon;
    public string? ZpracovalEmail => Hlavicka?.ZpracovalEmail;
    
    /// <summary>
    /// Refreshes every employee control from its data, then fills the country and enum combos, and
    /// finally sets the checkboxes, the order label and the navigation buttons from the current
    /// employee.
    /// </summary>
    private void ZmenaDatZamestnanec() 
    {
        JmenoZamestnance.Update();
        PrijmeniZamestnance.Update();
        RodnePrijmeniZamestnance.Update();
        PredchoziPrijmeniZamestnance.Update();
        DatumNarozeni.Update();
        MistoNarozeni.Update();
        RodneCislo.Update();
        Pohlavi.Update();
        StatniObcanstvi.Update();
        DruhDuchodu.Update();
        DuchodOdeDne.Update();
        UliceTrvaly.Update();
        CisloDomuTrvaly.Update();
        CisloDomuOrientacniTrvaly.Update();
        PSCTrvaly.Update();
        ObecTrvaly.Update();
        PostaTrvaly.Update();
        ZemeTrvaly.Update();
        UliceKontaktni.Update();
        CisloDomuKontaktni.Update();
        CisloDomuOrientacniKontaktni.Update();
        PSCKontaktni.Update();
        ObecKontaktni.Update();
        PostaKontaktni.Update();
        ZemeKontaktni.Update();
        UliceTuzemska.Update();
        CisloDomuTuzemska.Update();
        CisloDomuOrientacniTuzemska.Update();
        PSCTuzemska.Update();
        ObecTuzemska.Update();
        PostaTuzemska.Update();
        PredchazejiciZamestnanec.Update();
        NasledujiciZamestnanec.Update();
        ZamestnaniJmeno.Update();
        ZamestnaniPrijmeni.Update();
        ZamestnaniDatumNastupu.Update();
        ZamestnaniDatumUkonceni.Update();
        TypPP.Update();
        DuvodNeposkytnuti.Update();
        DruhZamestnani.Update();
        DuvodUkonceni.Update();
        MistoVykonu.Update();
        MalehoRozsahuZamestnaniZamestnanec.Update();
        NaleziOdstupne.Update();
        OdstupnePar67Odst1.Update();
        OdstupnePar67Odst2.Update();
        Odchodne.Update();
        Odbytne.Update();
        VyplacenoVPlneVysi.Update();
        PrumernyVydelek.Update();
        TabulkaDobaPojistneho.Update();
        UliceVeStateRezidence.Update();
        CisloPopisneVeStateRezidence.Update();
        CisloOrientacniVeStateRezidence.Update();
        PSCVeStateRezidence.Update();
        ObecVeStateRezidence.Update();
        StatVeStateRezidence.Update();
        TypDanoveIdentifikace.Update();
        DanovyIdentifikatorVeStateRezidence.Update();
        TypDokladu.Update();
        CisloDokladu.Update();
        OrganKteryVydalDoklad.Update();
        StatKteryDokladVydal.Update();
        IDPPV.Update();
        OIC.Update();
        ZamestnaniUkoncenoSmrti.Update();
        ZamestnanecNenastoupil.Update();
        VznikZamestnani.Update();
        CZICZE.Update();
        this.CZISCO.Update();
        NepretrzityProvoz.Update();
        NazevPozice.Update();
        CizNositelPoj_Info.Update();
        CizNositelPoj_Nazev.Update();
        CizNositel_Ulice.Update();
        CizNositel_CisloPopisne.Update();
        CizNositel_CisloOrientacni.Update();
        CizNositel_PSC.Update();
        CizNositel_Obec.Update();
        CizNositel_Stat.Update();
        CizNositel_CisloPojisteni.Update();
        PredcasnyDuchod.Update();
        SoucasnyOrganNemPoj.Update();
        PredchoziOrganNemPoj.Update();
        DržitelKartyZTP.Update();
        ZdravotniOmezeni.Update();
        ZdravOmezeniOd.Update();
        ZdravOmezeniDo.Update();
        VolnyPristupNaTrhPrace.Update();
        DruhPracovnihoOpravneni.Update();
        DuvodProVolnyPristup.Update();
        VydalaKrajskaPobocka.Update();
        IdentifikatorPracOpravneni.Update();
        TrvaniOpravneniOd.Update();
        TrvaniOpravneniDo.Update();
        PrislusnostKCizimStatPredpisum.Update();
        StatPrislusnostiKCizimStatPredpisum.Update();
        PozivatelStarDuchoduSNizsimVekem.Update();

        // The country and enum combos are filled after the Update calls, so the values they set
        // are not overwritten by the plain refresh above.
        NaplnStatyDoCombicek();

        NaplnEnumy();

        // The three checkboxes are set directly from the employee record after their Update calls,
        // so they show the stored flags.
        if (ZobrazenyZamestnanec >= 0)
        {
            NaleziOdstupne.Checked = MojiZamestnanci[ZobrazenyZamestnanec].NaleziOdstupne;
            MalehoRozsahuZamestnaniZamestnanec.Checked = MojiZamestnanci[ZobrazenyZamestnanec].MalehoRozsahuZamestnani;
            VyplacenoVPlneVysi.Checked = MojiZamestnanci[ZobrazenyZamestnanec].VyplacenoVPlneVysi;

            this.PoradiZamestnance.Label = MojiZamestnanci[ZobrazenyZamestnanec].Poradi;
        }
        // With no employee shown, both navigation buttons are disabled and the order label keeps
        // its previous text.
        if (ZobrazenyZamestnanec < 0)
        {
            NasledujiciZamestnanec.Enabled = false;
            PredchazejiciZamestnanec.Enabled = false;
        }
        else if (ZobrazenyZamestnanec >= 0)
        {
            this.PoradiZamestnance.Label = MojiZamestnanci[ZobrazenyZamestnanec].Poradi;

            if (MojiZamestnanci.Count > 0)
            {
                // Example with 3 employees: at index 0 only Next is enabled, at index 1 both are
                // enabled, and at index 2 only Previous is enabled, because 2 < 3 - 1 is false.
                if (ZobrazenyZamestnanec > 0)
                {
                    PredchazejiciZamestnanec.Enabled = true;
                }
                else
                    PredchazejiciZamestnanec.Enabled = false;

                if (ZobrazenyZamestnanec < MojiZamestnanci.Count - 1)
                {
                    NasledujiciZamestnanec.Enabled = true;
                }
                else
                    NasledujiciZamestnanec.Enabled = false;
            }
        }

        // An empty list hides the order label and resets its text to "0/0".
        PoradiZamestnance.Visible = MojiZamestnanci.Count > 0;
        if (MojiZamestnanci.Count == 0)
        {
            PoradiZamestnance.Label = "0/0";
        }

    }

    /// <summary>
    /// Refreshes the header controls and the current employee's checkboxes and order label. Unlike
    /// ZmenaDatZamestnanec, it leaves the combos and navigation buttons unchanged.
    /// </summary>
    private void ZmenaDatHlavicka()
    {
        NazevOSSZ.Update();
        KodOSSZ.Update();
        DenVyplaty.Update();
        Nazev1.Update();
        Nazev2.Update();
        Ulice.Update();
        Cislo.Update();
        Psc.Update();
        Mesto.Update();
        Stat.Update();
        VS.Update();
        KodSazby.Update();
        PocetZamestnancu.Update();
        Ico.Update();
        DenPlatby.Update();
        this.BankovniUcet.Update();
        DatumSestaveni.Update();
        Jmeno.Update();
        Prijmeni.Update();
        this.Telefon.Update();
        Email.Update();
        this.PoradiZamestnance.Update();

        if (ZobrazenyZamestnanec >= 0)
        {
            this.NaleziOdstupne.Checked = MojiZamestnanci[ZobrazenyZamestnanec].NaleziOdstupne;
            this.MalehoRozsahuZamestnaniZamestnanec.Checked = MojiZamestnanci[ZobrazenyZamestnanec].MalehoRozsahuZamestnani;
            this.VyplacenoVPlneVysi.Checked = MojiZamestnanci[ZobrazenyZamestnanec].VyplacenoVPlneVysi;
            this.PoradiZamestnance.Label  = MojiZamestnanci[ZobrazenyZamestnanec].Poradi;
        }
        PoradiZamestnance.Visible = MojiZamestnanci.Count > 0;
    }

    /// <summary>
    /// Returns null for a blank code or for a code with no exact match in _zeme, so the combo is
    /// left empty in either case.
    /// </summary>
    private ZemeItem NajdiZemi(string kod)
    {
        if (string.IsNullOrWhiteSpace(kod))
            return null;

        return _zeme.FirstOrDefault(x => x.Kod == kod);
    }

    /// <summary>
    /// Splits a house-number text into a descriptive part and an orientation part. Both outputs are
    /// null for blank input.
    /// </summary>
    private static void RozdelCisloUlice(string cisloUlice, out string cisloPopisne, out string cisloOrientacni)
    {
        cisloPopisne = null;
        cisloOrientacni = null;

        if (string.IsNullOrWhiteSpace(cisloUlice))
            return;

        string txt = cisloUlice.Trim();

        // Jen jedno číslo → popisné
        if (System.Text.RegularExpressions.Regex.IsMatch(txt, @"^\d+[A-Za-z]?$"))
        {
            cisloPopisne = txt;
            return;
        }

        // Číslo popisné + rozdělovač + orientační
        var match = System.Text.RegularExpressions.Regex.Match(
            txt,
            @"^(?<pop>\d+[A-Za-z]?)[^\dA-Za-z]+(?<ori>\d+[A-Za-z]?)$");

        if (match.Success)
        {
            cisloPopisne = match.Groups["pop"].Value;
            cisloOrientacni = match.Groups["ori"].Value;
            return;
        }

        // Fallback – najdi první číslo jako popisné
        var all = System.Text.RegularExpressions.Regex.Matches(txt, @"\d+[A-Za-z]?");
        if (all.Count > 0)
        {
            cisloPopisne = all[0].Value;

            if (all.Count > 1)
                cisloOrientacni = all[1].Value;

            return;
        }

        // If the text contains no digits at all, the whole trimmed text is kept as the descriptive
        // number.
        cisloPopisne = txt;
    }

    private void NaplnStatyDoCombicek()
    {
        // _plnimFormular stays true while the combos are filled, and the finally block resets it
        // even if a lookup or Update throws.
        _plnimFormular = true;
        try
        {
            if (ZobrazenyZamestnanec >= 0)
            {
                var z = MojiZamestnanci[ZobrazenyZamestnanec];

                // Each stored country code is mapped to its ZemeItem, so a code missing from _zeme
                // leaves that combo empty.
                StatNarozeni.Data           = NajdiZemi(z.StatNarozeni);
                StatniObcanstvi.Data        = NajdiZemi(z.StatniObcanstvi);
                StatPrislusnostiKCizimStatPredpisum.Data = NajdiZemi(z.StatPrislusnostiKCizimStatPredpisum);
                StatKteryDokladVydal.Data   = NajdiZemi(z.StatKteryDokladVydal);
                StatVeStateRezidence.Data   = NajdiZemi(z.StatRezidentstvi);
                CizNositel_Stat.Data        = NajdiZemi(z.CizNositel_Stat);
            }
            else
            {
                // The chained assignment clears all six country combos when no employee is shown.
                StatNarozeni.Data = StatniObcanstvi.Data = StatPrislusnostiKCizimStatPredpisum.Data =
                StatKteryDokladVydal.Data = StatVeStateRezidence.Data = CizNositel_Stat.Data = null;
            }
            // Update runs after Data is assigned in both branches, so each combo shows its new
            // value or is empty.
            StatNarozeni.Update();
            StatniObcanstvi.Update();
            StatPrislusnostiKCizimStatPredpisum.Update();
            StatKteryDokladVydal.Update();
            StatVeStateRezidence.Update();
            CizNositel_Stat.Update();
        }
        finally
        {
            _plnimFormular = false;
        }
    }

    /// <summary>
    /// Sets each enum combo from the current employee, or clears it when no employee is shown, with
    /// _plnimFormular held true for the whole fill.
    /// </summary>
    private void NaplnEnumy()
    {
        _plnimFormular = true;
        try
        {
            if (ZobrazenyZamestnanec >= 0)
            {
                var z = MojiZamestnanci[ZobrazenyZamestnanec];
                // Each enum property is cast to int?, and the type argument names the enum that
                // belongs to that combo.
                NastavEnumDoComba<TypPracovnihoPomeru>(TypPP, (int?)z.TypPP);
                NastavEnumDoComba<PraceProbihaPrevazneEnum>(PraceProbihaPrevazne, (int?)z.PraceProbihaPrevazne);
                NastavEnumDoComba<PracovniRezimEnum>(PracovniRezim, (int?)z.PracovniRezim);
                NastavEnumDoComba<KategorizaceRizikaEnum>(KategorizaceRizika, (int?)z.KategorizaceRizika);
                NastavEnumDoComba<DuvodNeposkytnutiPodpory>(DuvodNeposkytnuti, (int?)z.DuvodNeposkytnuti);
                NastavEnumDoComba<DruhZamestnaniZamestnance>(DruhZamestnani, (int?)z.DruhZamestnani);
                NastavEnumDoComba<DuvodUkonceniZamestnani>(DuvodUkonceni, (int?)z.DuvodUkonceni);
                NastavEnumDoComba<ZdravotniPostizeniEnum>(ZdravotniOmezeni, (int?)z.DruhZdravotnihoOmezeni);
                NastavEnumDoComba<DuvodProVolnyPristupNaTrhPraceEnum>(DuvodProVolnyPristup, (int?)z.DuvodProVolnyPristup);
                NastavEnumDoComba<DruhPracovnihoOpravneniEnum>(DruhPracovnihoOpravneni, (int?)z.DruhPracovnihoOpravneni);
                NastavEnumDoComba<TypDanoveRezidenceEnum>(TypDanoveIdentifikace, (int?)z.TypDanoveRezidence);
                NastavEnumDoComba<TypDokladuEnum>(TypDokladu, (int?)z.TypDokladu);
                NastavEnumDoComba<KrajskaPobockaEnum>(VydalaKrajskaPobocka, (int?)z.VydalaKrajskaPobocka);
            }
            else
            {
                // With no employee shown, all thirteen combos filled in the other branch are
                // cleared through VymazCombo.
                VymazCombo(TypPP);
                VymazCombo(PraceProbihaPrevazne);
                VymazCombo(PracovniRezim);
                VymazCombo(KategorizaceRizika);
                VymazCombo(DuvodNeposkytnuti);
                VymazCombo(DruhZamestnani);
                VymazCombo(DuvodUkonceni);
                VymazCombo(ZdravotniOmezeni);
                VymazCombo(DuvodProVolnyPristup);
                VymazCombo(DruhPracovnihoOpravneni);
                VymazCombo(TypDanoveIdentifikace);
                VymazCombo(TypDokladu);
                VymazCombo(VydalaKrajskaPobocka);
            }
        }
        finally
        {
            // Resetting the flag in finally keeps it from staying true if setting any combo
            // throws.
            _plnimFormular = false;
        }
    }

}
