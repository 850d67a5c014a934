/*
 * Provides two forms and the task that opens the second one. The renumbering form lets the user
 * pick a document type, an accounting year and a series. Those choices preselect the series and
 * its starting number. The prepare button then loads the series' documents from that number on and
 * assigns new numbers by date. Only after that does the renumber button write the numbers back, in
 * two committed passes, using the state the form keeps between the two clicks. The second form
 * shows the stock closing period read from ParametrySklad, counts posted and unposted receipts for
 * that month, and posts or reverses them.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Alvilia.Aplikace;

/// <summary>
/// Works in two clicks that share state. ButtonVybrat_Clicked fills dokladyKPrecislovani,
/// dicDoklady and vybranaRada, and ButtonPrecislovat_Clicked uses them, so renumbering is enabled
/// only after a preparation that found at least one document.
/// </summary>
public class PrecislovaniDokladuForm : FormKlasik
{
    public PrecislovaniDokladuForm(AXFormTask task = null) : base(task)
    {
    }

    protected override void Init()
    {
        base.Init();

        // Documents are queried, edited and saved through this one session, kept for the form's
        // lifetime, so the objects stored in dicDoklady stay attached to the session whose
        // transactions commit them.
        session= SupervisorCore.GetSession();
        dicDoklady = new Dictionary<int, Doklad>();

        typDokladuLookUp = new AXLookUpControl(this, nameof(typDokladuLookUp));
        typDokladuLookUp.Caption = "Typ dokladu";
        typDokladuLookUp.Enabled = true;
        typDokladuLookUp.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(DataInfo));
        typDokladuLookUp.AlwaysEditable = true;
        typDokladuLookUp.DataChanged += TypDokladuLookUp_DataChanged;
        List<int> dataInfyKlice = new List<int>();
        dataInfyKlice.Add(SupervisorKlasikCore.DejKlicDataInfa(typeof(ObecnyUcetniDoklad)));
        dataInfyKlice.Add(SupervisorKlasikCore.DejKlicDataInfa(typeof(PokladniDoklad)));
        dataInfyKlice.Add(SupervisorKlasikCore.DejKlicDataInfa(typeof(BankovniDoklad)));
        // Only these three document types can be chosen; their DataInfo keys come from
        // SupervisorKlasikCore and are matched against Oid.
        typDokladuLookUp.Criteria= new InOperator("Oid", dataInfyKlice);

        Add(typDokladuLookUp);

        rokLookUp = new AXLookUpControl(this, nameof(rokLookUp));
        rokLookUp.Caption = "Rok";
        rokLookUp.Enabled = true;
        rokLookUp.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(UcetniRok));
        rokLookUp.AlwaysEditable = true;
        // Changing the year or the type re-filters and reselects the series; changing the series
        // only refreshes the starting number.
        rokLookUp.DataChanged += new EventHandler(RokLookUp_DataChanged);
        Add(rokLookUp);

        rokLookUp.Enabled = true;

        radaLookUp = new AXLookUpControl(this, nameof(radaLookUp));
        radaLookUp.Caption = "Řada dokladů";
        radaLookUp.Enabled = true;
        radaLookUp.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(RadaDokladu));
        radaLookUp.AlwaysEditable = true;
        radaLookUp.DataChanged += new EventHandler(RadaLookUp_DataChanged);
        Add(radaLookUp);


        radaLookUp.Enabled = true;

        spinOdCisla = new AXSpinControl(this, nameof(spinOdCisla));
        spinOdCisla.Caption = "Od čísla";
        spinOdCisla.Mask = "n0";
        spinOdCisla.AlwaysEditable = true;
        // Starts at 1 until a series is selected, after which nastavCisloOd overwrites it with the
        // series' CisloOd.
        spinOdCisla.Data = 1;
        Add(spinOdCisla);

        dateEditOdeDne = new AXDateTimeDataField(this, nameof(dateEditOdeDne));
        dateEditOdeDne.Caption = "Po datum";
        Add(dateEditOdeDne);

        // Defaults to yesterday; ButtonVybrat_Clicked loads nothing unless this field holds a
        // date.
        dateEditOdeDne.Data = DateTime.Today.AddDays(-1);

        ButtonVybrat = new AXButtonDataField(this, null);
        ButtonVybrat.Name = "ButtonVybrat";
        ButtonVybrat.Caption = "Připravit";
        ButtonVybrat.Clicked += ButtonVybrat_Clicked;
        Add(ButtonVybrat);

        ButtonVybrat.DataChanged += ButtonVybrat_DataChanged;

        ButtonPrecislovat = new AXButtonDataField(this, null);
        ButtonPrecislovat.Name = "ButtonPrecislovat";
        ButtonPrecislovat.Caption = "Přečíslovat";
        ButtonPrecislovat.Clicked += ButtonPrecislovat_Clicked;
        // Stays disabled until a preparation loads at least one document.
        ButtonPrecislovat.Enabled = false;
        Add(ButtonPrecislovat);

        labelPodleKnihy = new AXLabelControl(this, nameof(labelPodleKnihy));
        labelPodleKnihy.Caption = "";
        Add(labelPodleKnihy);

        Tabulka = new AXViewerControl(this, "tabulka");
        Tabulka.Enabled = false;
        Add(Tabulka);
    }

    private void ButtonVybrat_DataChanged(object sender, EventArgs e)
    {
        ButtonVybrat.Enabled = false;
    }

    private void RadaLookUp_DataChanged(object sender, EventArgs e)
    {
        nastavCisloOd();
    }

    private void TypDokladuLookUp_DataChanged(object sender, EventArgs e)
    {
        nastavRadu();
    }

    private void RokLookUp_DataChanged(object sender, EventArgs e)
    {
        nastavRadu();
    }

    /// <summary>
    /// Needs both a year and a type; if either is empty, the series filter and selection are left
    /// as they were. Otherwise it limits the series to that year and type, selects the one with the
    /// lowest Poradi (null when none matches) and copies its starting number.
    /// </summary>
    private void nastavRadu()
    {
        if (rokLookUp.Data is UcetniRok rok)
        {
            if (typDokladuLookUp.Data is DataInfo typ)
            {
                radaLookUp.Criteria = new BinaryOperator("UcetniRok.Oid", rok.Oid) & new BinaryOperator("TypDokladu.Oid", typ.Oid);
                radaLookUp.Data = DataSpace.Session.Query<RadaDokladu>().Where(x => x.TypDokladu.Oid == typ.Oid && x.UcetniRok.Oid == rok.Oid).OrderBy(x => x.Poradi).FirstOrDefault();
                nastavCisloOd();
            }

        }
    }

    /// <summary>
    /// Leaves the spin value untouched when no series is selected.
    /// </summary>
    private void nastavCisloOd()
    {
        if (radaLookUp.Data is RadaDokladu rada)
        {

            spinOdCisla.Data=rada.CisloOd;
        }
    }

    /// <summary>
    /// Loads every document of the selected series numbered at or above the starting number into
    /// grid rows that keep the original number. It then gives them consecutive new numbers, ordered
    /// by date and then by original number. When rows exist it locks the inputs so the selection
    /// cannot change before renumbering. The finally block re-enables this button exactly when
    /// renumbering stayed disabled, that is when nothing was found or an error occurred.
    /// </summary>
    private void ButtonVybrat_Clicked(object sender, EventArgs e)
    {
        try
        {
            ButtonVybrat.Enabled = false;
            if (dateEditOdeDne.Data is DateTime datum)
            {
                if (radaLookUp.Data is RadaDokladu rada)
                {
                    // Kept for ButtonPrecislovat_Clicked, which needs the series' range to compute
                    // the temporary shift.
                    vybranaRada = rada;
                    long cisloOd = Convert.ToInt64(spinOdCisla.Data);
                    SupervisorCore.ShowWaitWindow("Vybírají se doklady");
                    // The date takes no part in the query; only the series and the number bound
                    // select documents.
                    var dokladQuery = session.Query<Doklad>().Where(x => x.Rada != null && x.Rada.Oid == rada.Oid && x.Cislo >= cisloOd);
                    dokladyKPrecislovani = new UpdatabelCollection<CursorPrecislovaniDokladu>();
                    // Reset so a repeated preparation starts from an empty lookup.
                    dicDoklady.Clear();
                    
                    foreach (var dklad in dokladQuery)
                    {
                        CursorPrecislovaniDokladu akl = new CursorPrecislovaniDokladu();
                        akl.OidDOkladu = dklad.Oid;
                        akl.CisloPuvodni = dklad.Cislo;
                        akl.CisloNove= dklad.Cislo;
                        akl.Datum=dklad.Datum;
                        dokladyKPrecislovani.Add(akl);
                        // The lookup keeps the first loaded object for each Oid.
                        if(dicDoklady.ContainsKey(dklad.Oid)==false)
                        {
                            dicDoklady.Add(dklad.Oid,dklad);
                        }
                    }

                    // Example: with starting number 10 and rows (1st of the month, #15), (2nd,
                    // #11), (2nd, #12), the sort gives #15, #11, #12, which get 10, 11 and 12.
                    long poradi = cisloOd;
                    foreach (var akl in dokladyKPrecislovani.OrderBy(x => x.Datum).ThenBy(x => x.CisloPuvodni))
                    {
                        akl.CisloNove = poradi;
                        poradi++;
                    }
                    Tabulka.Data = dokladyKPrecislovani;
                    if(dokladyKPrecislovani.Count>0)
                    {
                        typDokladuLookUp.Enabled = false;
                        rokLookUp.Enabled = false;
                        radaLookUp.Enabled = false;
                        spinOdCisla.Enabled = false;
                        ButtonVybrat.Enabled = false;
                        ButtonPrecislovat.Enabled = true;
                        Tabulka.Enabled = true;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            SupervisorCore.ShowException(ex);
        }
        finally
        {
            ButtonVybrat.Enabled = !ButtonPrecislovat.Enabled;
            SupervisorCore.HideWaitForm();
        }
    }

    /// <summary>
    /// Writes the prepared numbers in two transactions on the form's session. First every selected
    /// document is moved up by the width of the series range, then each one receives its CisloNove.
    /// Afterwards the inputs are unlocked whatever the outcome.
    /// </summary>
    private void ButtonPrecislovat_Clicked(object sender, EventArgs e)
    {
        try
        {
            if (dokladyKPrecislovani.Count > 0)
            {
                int celkemDoklady = dokladyKPrecislovani.Count;
                int dosud = 0;
                // Width of the series range. With CisloOd 1 and CisloDo 999 the shift is 999, so
                // document 5 holds 1004 until the second pass. Any original number inside the
                // range ends above CisloDo, keeping the intermediate numbers apart from the final
                // ones.
                int posun = Convert.ToInt32(vybranaRada.CisloDo-vybranaRada.CisloOd+1);
                try
                {
                    session.BeginTransaction();
                    // Order does not matter in this pass, because every number grows by the same
                    // amount.
                    foreach (var dklad in dokladyKPrecislovani)
                    {
                        dosud++;
                        Doklad doklad = null;
                        if (dicDoklady.TryGetValue(dklad.OidDOkladu, out doklad))
                        {
                            doklad.Cislo = doklad.Cislo + posun;
                            doklad.Save();
                        }
                        SupervisorCore.ShowWaitWindow($"Příprava {dosud}/{celkemDoklady}");
                    }
                    SupervisorCore.ShowWaitWindow("Průběžné úložení");
                    // Committing here makes the shift permanent before the second pass starts. A
                    // later failure rolls back only the second transaction, so the shifted numbers
                    // stay stored.
                    session.CommitTransaction();
                    dosud = 0;
                    session.BeginTransaction();
                    foreach (var dklad in dokladyKPrecislovani.OrderBy(x => x.Datum).ThenBy(x => x.CisloPuvodni))
                    {
                        dosud++;
                        Doklad doklad = null;
                        if (dicDoklady.TryGetValue(dklad.OidDOkladu, out doklad))
                        {
                            // Convert.ToInt32 throws OverflowException for a new number outside
                            // the int range, which sends control to the rollback below.
                            doklad.Cislo = Convert.ToInt32(dklad.CisloNove);
                            doklad.Save();
                        }
                        SupervisorCore.ShowWaitWindow($"Dokončení {dosud}/{celkemDoklady}");
                    }
                    SupervisorCore.ShowWaitWindow("Konečné uložení");
                    session.CommitTransaction();
                    SupervisorCore.HideWaitForm();
                    SupervisorCore.ShowDialogMessage("OK", "");
                    // Emptying the rows and the lookup means a new preparation is needed before
                    // renumbering again.
                    dokladyKPrecislovani.Clear();
                    dicDoklady.Clear();
                }
                catch (Exception ex)
                {
                    session.RollbackTransaction();
                    SupervisorCore.ShowException(ex);
                }
            }

            // Runs after success and after a handled failure alike, returning the form to the
            // selection state.
            ButtonPrecislovat.Enabled = false;
            typDokladuLookUp.Enabled = true;
            rokLookUp.Enabled = true;
            radaLookUp.Enabled = true;
            spinOdCisla.Enabled = true;
            ButtonVybrat.Enabled = true;
        }
        catch (Exception ex)
        {
            SupervisorCore.ShowException(ex);
        }
        finally
        {
            SupervisorCore.HideWaitForm();
        }
    }

    public UpdatabelCollection<CursorPrecislovaniDokladu> dokladyKPrecislovani;
    private AXLookUpControl rokLookUp;
    private AXLookUpControl typDokladuLookUp;
    private AXLookUpControl radaLookUp;
    private AXDateTimeDataField dateEditOdeDne;
    private AXSpinControl spinOdCisla;
    private AXButtonDataField ButtonVybrat;
    private AXButtonDataField ButtonPrecislovat;
    private AXViewerControl Tabulka;
    /// <summary>
    /// Set by the preparation; supplies CisloOd and CisloDo for the shift.
    /// </summary>
    RadaDokladu vybranaRada;
    Session session;
    /// <summary>
    /// Maps a document Oid to the loaded object that both passes edit and save.
    /// </summary>
    Dictionary<int,Doklad> dicDoklady;
    private AXLabelControl labelPodleKnihy;

    public override string GetCaption()
    {
        return "Přečíslování dokladů";
    }

}

/// <summary>
/// One grid row per loaded document. OidDOkladu finds the document in dicDoklady, Datum and
/// CisloPuvodni fix the ordering, and CisloNove is the number the second pass writes.
/// </summary>
public class CursorPrecislovaniDokladu
{
    public int OidDOkladu { get; set; }
    public DateTime Datum { get; set; }
    public long CisloPuvodni { get; set; }
    public long CisloNove { get; set; }
}

public partial class PrepocetPohledavekZavazkuForm : FormKlasik
{
    private AXLookUpControl hledacekRok;
    private AXButtonDataField buttonVyberPolozky;
    private AXTextDataField textBoxRok;
    private AXTextDataField textBoxMesic;
    private AXTextDataField textBoxAktualniObdobi;
    private AXTextDataField textBoxJeZuctovanoPrijemek;
    private AXTextDataField textBoxChybiZuctovatPrijemek;
    private AXButtonDataField buttonOductujPrijemky;
    private AXButtonDataField buttonZuctujPrijemky;
    private AXCaptionDataField captionAktualniObdobi;

    public PrepocetPohledavekZavazkuForm(AXFormTask task = null) : base(task)
    {
    }

    /// <summary>
    /// Builds the controls. If a stock closing record exists, it fills the period fields and
    /// receipt counts from it; without one those fields stay empty.
    /// </summary>
    protected override void Init()
    {
        base.Init();



        hledacekRok = new AXLookUpControl(this, nameof(hledacekRok));
        hledacekRok.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(UcetniRok));
        hledacekRok.Caption="Rok";
        // Defaults to the current year returned by UcetniRok.DejAktualniRok.
        hledacekRok.Data = UcetniRok.DejAktualniRok(DataSpace);
        hledacekRok.DataChanged+=HledacekRok_DataChanged;
        hledacekRok.Enabled = true;
        Add(hledacekRok);

        buttonVyberPolozky = new AXButtonDataField(this, "prepocetCenButton");
        buttonVyberPolozky.Caption = "Prepočti ceny";
        Add(buttonVyberPolozky);
        buttonVyberPolozky.Clicked += prepocetCenButton_Clicked;

        textBoxRok = new AXTextDataField(this, nameof(textBoxRok));
        textBoxRok.Caption = "Rok";
        Add(textBoxRok);

        textBoxMesic = new AXTextDataField(this, nameof(textBoxMesic));
        textBoxMesic.Caption = "Měsíc";
        Add(textBoxMesic);

        captionAktualniObdobi = new AXCaptionDataField(this, nameof(captionAktualniObdobi));
        captionAktualniObdobi.Caption = "Aktuální období zpracování";
        Add(captionAktualniObdobi);

        textBoxAktualniObdobi = new AXTextDataField(this, nameof(textBoxAktualniObdobi));
        textBoxAktualniObdobi.Caption = "Aktuální období zpracování";
        Add(textBoxAktualniObdobi);

        textBoxJeZuctovanoPrijemek = new AXTextDataField(this, nameof(textBoxJeZuctovanoPrijemek));
        textBoxJeZuctovanoPrijemek.Caption = "Je zúčtováno příjemek";
        Add(textBoxJeZuctovanoPrijemek);

        textBoxChybiZuctovatPrijemek = new AXTextDataField(this, nameof(textBoxChybiZuctovatPrijemek));
        textBoxChybiZuctovatPrijemek.Caption = "Chybí zúčtovat příjemek";
        Add(textBoxChybiZuctovatPrijemek);

        buttonOductujPrijemky = new AXButtonDataField(this, nameof(buttonOductujPrijemky));
        buttonOductujPrijemky.Caption = "Stornovat";
        Add(buttonOductujPrijemky);
        buttonOductujPrijemky.Clicked += buttonOductujPrijemky_Clicked;

        buttonZuctujPrijemky = new AXButtonDataField(this, nameof(buttonZuctujPrijemky));
        buttonZuctujPrijemky.Caption = "Zúčtovat";
        Add(buttonZuctujPrijemky);
        buttonZuctujPrijemky.Clicked += buttonZuctujPrijemky_Clicked;

        // This session is used only to read the closing record.
        using var session = SupervisorCore.GetSession();

        var uzaverka = ParametrySklad.DejUzaverku(session);
        if (uzaverka is not null)
        {
            NastavKontrolyUzavreni(uzaverka);
            NastavKontrolyZuctovani(uzaverka);
        }
    }

    /// <summary>
    /// Posts every receipt in the month given by the year and month fields, then recounts receipts
    /// for the closing record's period. Exceptions are shown to the user.
    /// </summary>
    private void buttonZuctujPrijemky_Clicked(object sender, EventArgs e)
    {
        try
        {
            using var session = SupervisorCore.GetSession();

            var uzaverka = ParametrySklad.DejUzaverku(session);

            // Unboxing throws if a field does not hold an int. The range runs from the 1st to the
            // last day: month 4 gives the 1st to the 30th.
            DateTime dt = new DateTime((int)textBoxRok.Data, (int)textBoxMesic.Data, 1);
            int pocetZuctovaneho = 0;
            int pocetNezuctovaneho = 0;
            string message = "";
            BLSkladyCore.ZuctujDoklady<Prijemka>(dt, dt.AddMonths(1).AddDays(-1), ref pocetZuctovaneho, ref pocetNezuctovaneho, ref message, false);
            NastavKontrolyZuctovani(uzaverka);
        }
        catch (Exception ex)
        {
            SupervisorCore.ShowException(ex);
        }
        finally
        {
            SupervisorCore.HideWaitForm();
        }

    }

    /// <summary>
    /// Reverses postings of receipts over the same whole-month range built from the year and month
    /// fields, then refreshes the counts.
    /// </summary>
    private void buttonOductujPrijemky_Clicked(object sender, EventArgs e)
    {
        using var session = SupervisorCore.GetSession();

        var uzaverka = ParametrySklad.DejUzaverku(session);
        DateTime dt = new DateTime((int)textBoxRok.Data, (int)textBoxMesic.Data, 1);
        int pocetOductovaneho = 0;
        int pocetChyb = 0;
        string message = "";
        BLSkladyCore.OductujDoklady<Prijemka>(dt, dt.AddMonths(1).AddDays(-1), ref pocetOductovaneho, ref pocetChyb, ref message);
        NastavKontrolyZuctovani(uzaverka);
    }

    // The chosen year is read when the recalculation runs; a change needs nothing refreshed.
    private void HledacekRok_DataChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Toggles the editing lock on the closing record, recomputes its closing date, saves it, and
    /// refreshes both the period fields and the counts.
    /// </summary>
    private void buttonUzavriOtevriPorizeni_Clicked(object sender, EventArgs e)
    {
        using var session = SupervisorCore.GetSession();

        var uzaverka = ParametrySklad.DejUzaverku(session);

        uzaverka.JeUzamcenaEditace = !uzaverka.JeUzamcenaEditace;

        uzaverka.NastavDatumUzavreniEditace();
        uzaverka.Save();

        NastavKontrolyUzavreni(uzaverka);
        NastavKontrolyZuctovani(uzaverka);
    }

    /// <summary>
    /// Steps the closing period back one month, recomputes the closing date, saves, and refreshes
    /// the period fields and counts.
    /// </summary>
    private void buttonPredchoziMesic_Clicked(object sender, EventArgs e)
    {
        using var session = SupervisorCore.GetSession();

        var uzaverka = ParametrySklad.DejUzaverku(session);

        uzaverka.PredchoziMesic();
        uzaverka.NastavDatumUzavreniEditace();

        uzaverka.Save();
        NastavKontrolyUzavreni(uzaverka);
        NastavKontrolyZuctovani(uzaverka);
    }

    /// <summary>
    /// Hands the price recalculation entirely to BLSklady.OpravSkladoveKarty.
    /// </summary>
    private void prepocetCenButton_Clicked(object sender, EventArgs e)
    {
        string report = "";
        BLSklady.OpravSkladoveKarty(true,ref report,null,true);
    }

    private void opravaButton_Clicked(object sender, EventArgs e)
    {
        PrubehBehuUlohy objekt = new PrubehBehuUlohy();
    }

    /// <summary>
    /// Steps the closing period forward one month, recomputes the closing date, saves, and
    /// refreshes the period fields.
    /// </summary>
    private void buttonDalsiMesic_Clicked(object sender, EventArgs e)
    {
        using var session = SupervisorCore.GetSession();

        var uzaverka = ParametrySklad.DejUzaverku(session);

        uzaverka.DalsiMesic();
        uzaverka.NastavDatumUzavreniEditace();

        uzaverka.Save();
        NastavKontrolyUzavreni(uzaverka);
    }

    /// <summary>
    /// Writes the closing period into the year and month fields, which the posting handlers read
    /// back, and the same text into the caption and the text box.
    /// </summary>
    private void NastavKontrolyUzavreni(ParametrySklad uzaverka)
    {

        textBoxRok.Data = uzaverka.AktualniKalendarniRok;
        textBoxMesic.Data = uzaverka.AktualniKalendarniMesic;
        captionAktualniObdobi.Data = $"Aktuální měsíc zpracování zásob - {uzaverka.AktualniKalendarniRok.ToString()}/{uzaverka.AktualniKalendarniMesic.ToString()}";

        textBoxAktualniObdobi.Data = $"Aktuální měsíc zpracování zásob - {uzaverka.AktualniKalendarniRok.ToString()}/{uzaverka.AktualniKalendarniMesic.ToString()}";
    }

    /// <summary>
    /// Opens its own session and runs two queries over receipts dated in the closing period's year
    /// and month, counting posted and unposted ones separately.
    /// </summary>
    private void NastavKontrolyZuctovani(ParametrySklad uzaverka)
    {
        using var session = SupervisorCore.GetSession();

        int pocetZuctovanychPrijemek = session.Query<Prijemka>().Where(x => x.Datum.Year == uzaverka.AktualniKalendarniRok && x.Datum.Month == uzaverka.AktualniKalendarniMesic).Count(x => x.JeZuctovan);

        int pocetNezuctovanychPrijemek = session.Query<Prijemka>().Where(x => x.Datum.Year == uzaverka.AktualniKalendarniRok && x.Datum.Month == uzaverka.AktualniKalendarniMesic).Count(x => !x.JeZuctovan);

        textBoxJeZuctovanoPrijemek.Data = pocetZuctovanychPrijemek;
        textBoxChybiZuctovatPrijemek.Data = pocetNezuctovanychPrijemek;
    }
}

/// <summary>
/// Registers under its own class name and builds a new form each time the form is requested.
/// </summary>
public class PrepocetPohledavekZavazkuTask : Uloha
{
    public PrepocetPohledavekZavazkuTask()
    {
        Name = nameof(PrepocetPohledavekZavazkuTask);
        Caption = "Roční přepočet pohledávek a závazků";
    }

    protected override object GetFormInternal()
    {
        return new PrepocetPohledavekZavazkuForm();
    }
}
