/*
 * Form for an issued invoice that, once its data has loaded, fills the invoice from source
 * documents whose keys were passed in as parameters: delivery notes, dispatch notes, work reports,
 * service orders, one warranty service order, or an original invoice to be credited. The
 * DataLoaded handler calls the loaders in a fixed order. Each loader checks its key property and
 * the current Doklad, calls a loading method on Doklad, shows any returned warning, and then
 * resets the key so that a later load does not import the same documents again. The service order
 * loader fills the dispatch and work key properties itself and reuses their loaders. The menu adds
 * a "Načíst z DL" button that works only while creating or editing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using System.Windows.Forms;
using Alvilia.Aplikace.Forms;
using Torravio.Framework;
using static Torravio.Framework.SupervisorCore;
using Torravio.Framework.Application;
using DevExpress.XtraGrid.Columns;

namespace Alvilia.Aplikace; 

/// <summary>
/// Formulář pro fakturu vystavenou.
/// </summary>
public class FormDokladFakturaVystavena : FormDoklad<FakturaVystavena>
{
    #region Data

    /// <summary>
    /// Backing fields for the [Parameter] properties; null, or no value, means there is nothing to
    /// load from that source.
    /// </summary>
    private IEnumerable<int> _KliceDLKNacteni;
    private IEnumerable<int> _KliceVYKNacteni;
    private IEnumerable<int> _KlicePraciKNacteni;
    private int? _KlicZarucniServisKNacteni;
    private IEnumerable<int> _KliceServisnichZakazek;

    #endregion

    #region Constructor

    /// <summary>
    /// Konstruktor pro formulář faktury vystavené.
    /// </summary>
    /// <param name="task">Objekt, kterým je task řízen.</param>
    public FormDokladFakturaVystavena(AXFormTask task = null)
        : base(task)
    {
        ZobrazovatTlacitkoZuctovat = true;

        // The loaders depend on Doklad, so they run from DataLoaded and not from the constructor.
        DataLoaded += FormDokladFakturaVystavena_DataLoaded;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Inicializace za běhu.
    /// </summary>
    protected override void Init()
    {
        // The base runs first, then the prefetch list is replaced with OdpoctyZaloh. This
        // assignment discards any list the base may have set.
        base.Init();

        (Collection as AXCollection).Props2Prefetch = new List<string> { nameof(FakturaVystavena.OdpoctyZaloh) };
    }

    /// <summary>
    /// Order matters. NactiDodaciListy also runs NactiPraci. NactiServisniZakazky deletes every
    /// invoice row before it loads, so rows loaded by the two earlier calls are removed whenever
    /// service order keys are also set.
    /// </summary>
    private void FormDokladFakturaVystavena_DataLoaded(object sender, EventArgs e)
    {
        NactiVydejky();
        NactiDodaciListy();
        NactiServisniZakazky();
        NactiZarucniServis();
        NactiDobropisPodlePuvodniFV();
    }

    /// <summary>
    /// Doplňkové paths pro prefetch.
    /// </summary>
    public override List<string> PrefetchPaths
    {
        // Builds a new list on each call, containing only "Skupiny".
        get { return new List<string> { "Skupiny" }; }
    }

    /// <summary>
    /// Klíče dodacích listů, ze kterých se zahájí fakturace.
    /// </summary>
    [Parameter]
    public IEnumerable<int> KliceDodacichListuKNacteni
    {
        get { return _KliceDLKNacteni; }
        set { _KliceDLKNacteni = value; }
    }

    /// <summary>
    /// Klíče výdejek, ze kterých se zahájí fakturace.
    /// </summary>
    [Parameter]
    public IEnumerable<int> KliceVydejekKNacteni
    {
        get { return _KliceVYKNacteni; }
        set { _KliceVYKNacteni = value; }
    }

    /// <summary>
    /// Klíče výkazů prací, ze kterých se zahájí fakturace.
    /// </summary>
    [Parameter]
    public IEnumerable<int> KlicePraciKNacteni
    {
        get { return _KlicePraciKNacteni; }
        set { _KlicePraciKNacteni = value; }
    }

    /// <summary>
    /// Klíč servisní zakázky v záručním servisu, ze které se zahájí fakturace.
    /// </summary>
    [Parameter]
    public int? KlicZarucniServisKNacteni
    {
        get { return _KlicZarucniServisKNacteni; }
        set { _KlicZarucniServisKNacteni = value; }
    }

    /// <summary>
    /// Klíče servisních zakázek, ze kterých se zahájí fakturace.
    /// </summary>
    [Parameter]
    public IEnumerable<int> KliceServisnichZakazek
    {
        get { return _KliceServisnichZakazek; }
        set { _KliceServisnichZakazek = value; }
    }

    /// <summary>
    /// Akce, která zajistí přímé načtení dodacích listů při startu formuláře.
    /// </summary>
    public void NactiDodaciListy()
    {
        // The wait window opens even when there are no keys. NactiPraci runs before it is hidden,
        // so work reports load even without delivery note keys.
        ShowWaitWindow("Načítám podklady k fakturaci ...");
        if (KliceDodacichListuKNacteni != null && Doklad != null)
        {
            String warning = "";
            // A false return shows the warning. The keys are cleared whatever the result, but only
            // when a Doklad exists.
            if (!Doklad.NactiPohybyZDodacichListu(KliceDodacichListuKNacteni, ref warning))
            {
                ShowDialogMessage(warning, "", AXDialogButtons.Ok);
            }
            KliceDodacichListuKNacteni = null;
        }
        NactiPraci();
        HideWaitForm();
    }

    /// <summary>
    /// Akce, která zajistí přímé načtení výkazů prací při startu formuláře.
    /// </summary>
    public void NactiPraci(String varianta = null)
    {
        // With no keys or no Doklad, nothing happens and the keys are kept. varianta is passed
        // through unchanged; NactiServisniZakazky passes "SZ".
        if (KlicePraciKNacteni == null || Doklad == null)
        {
            // nemáme data nebo doklad
        }
        else
        {
            // A thrown exception is shown as a message instead of propagating. The keys are
            // cleared after either outcome.
            try
            {
                ShowWaitWindow("načítám podklady k fakturaci ...");
                String warning = "";
                if (!Doklad.NactiPohybyZVykazuPrace(KlicePraciKNacteni, ref warning, varianta))
                {
                    ShowDialogMessage(warning, "", AXDialogButtons.Ok);
                }
            }
            catch (Exception ex)
            {
                ShowDialogMessage(ex.Message, "", AXDialogButtons.Ok);
            }
            KlicePraciKNacteni = null;
            HideWaitForm();
        }
    }

    /// <summary>
    /// Akce, která zajistí přímé načtení servisních zakázek při startu formuláře.
    /// </summary>
    public void NactiServisniZakazky()
    {
        if (KliceServisnichZakazek == null)
        {
            // nemáme data ze SZ
        }
        else
        {
            if (Doklad != null)
            {
                try
                {
                    ShowWaitWindow("načítám zakázky k fakturaci ...");
                    // A copy of the rows is iterated, so deleting rows does not change the
                    // collection being enumerated.
                    foreach (var radek in Doklad.Radky.ToList())
                    {
                        radek.Delete();
                    }
                    // Selects dispatch notes not yet in an invoice group that have a product
                    // movement on one of the orders. Unlike the work query below, this query is
                    // not materialized here.
                    var vydejky = Doklad.Session.Query<Vydejka>().Where(x => x.SkupinaFaktury == null && x.PohybyProduktu.Any(y => KliceServisnichZakazek.Contains(y.Zakazka.Oid))).Select(x => x.Oid);                    
                    // Selects work movements on the orders that are not yet on an invoice row.
                    var prace = Doklad.Session.Query<PohybPrace>().Where(x => KliceServisnichZakazek.Contains(x.Zakazka.Oid) && x.RadekFaktury == null).Select(x => x.Oid).ToList();

                    // NactiVydejky loads these and clears KliceVydejekKNacteni afterwards.
                    KliceVydejekKNacteni = vydejky;
                    NactiVydejky();

                    KlicePraciKNacteni= prace;

                    NactiPraci("SZ");

                    //nastavím fakturu ve všech vybraných zakázkách
                    var servisniZakazky = Doklad.Session.Query<ServisniZakazka>().Where(x => KliceServisnichZakazek.Contains(x.Oid));
                    // Holds the latest end date among the selected orders. Orders without an end
                    // date are skipped. For example, end dates on the 3rd, none, and the 10th give
                    // the 10th.
                    DateTime? posledniDatumUkonceni = null;
                    foreach (ServisniZakazka zakazka in servisniZakazky)
                    {
                        // Every selected order is linked to this invoice, whether or not it has an
                        // end date.
                        zakazka.Faktura = Doklad;
                        var datumUkonceni = zakazka.DatumUkonceni;
                        if (datumUkonceni.HasValue)
                        {
                            var zaJH = datumUkonceni.Value;
                            if (posledniDatumUkonceni.HasValue)
                            {
                                DateTime predchozidatum = posledniDatumUkonceni.Value;
                                if (zaJH > predchozidatum)
                                {
                                    posledniDatumUkonceni = zaJH;
                                }
                            }
                            // The first dated order seeds the maximum. Later dates replace it only
                            // in the comparison above.
                            if (!posledniDatumUkonceni.HasValue)
                            {
                                posledniDatumUkonceni = zaJH;
                            }
                        }
                    }
                    // DUZP and Datum both take the latest end date. If no order has one, both keep
                    // their current values.
                    if (posledniDatumUkonceni.HasValue)
                    {
                        DateTime nastavDatum = posledniDatumUkonceni.Value;
                        Doklad.DUZP = nastavDatum;
                        Doklad.Datum = nastavDatum;
                    }
                }
                catch (Exception ex)
                {
                    ShowDialogMessage(ex.Message, "", AXDialogButtons.Ok);
                }
                // Cleared even after an exception, but only when a Doklad existed.
                KliceServisnichZakazek = null;
                HideWaitForm();
            }
        }
    }

    /// <summary>
    /// Akce, která zajistí přímé načtení servisní zakazky v záručním servisu k faktuře.
    /// </summary>
    public void NactiZarucniServis()
    {
        if (KlicZarucniServisKNacteni.HasValue)
        {
            if (Doklad != null)
            {
                // Compares against the nullable key and takes the first matching order, or null.
                var zakazka = Doklad.Session.Query<ServisniZakazka>().FirstOrDefault(x => x.Oid == KlicZarucniServisKNacteni);
                String poznamka = "";
                if (zakazka == null)
                {
                    poznamka = "Nepodařilo se načíst zakázku";
                }
                else
                {
                    ShowWaitWindow("načítám podklady k fakturaci ...");
                    try
                    {
                        // The order has to be locked for editing before the warranty data is
                        // loaded; a failed lock is reported instead.
                        if (!zakazka.ZablokujKOprave())
                        {
                            poznamka = "Nepodařilo se zablokovat zakázku";
                        }
                        else
                        {
                            // If DejValidace returns null, nothing is loaded, but the key is still
                            // reset.
                            zakazka.DejValidace<ServisniZakazkaValidace>()?.NactiZarucniServis(Doklad, zakazka);
                            // The key is reset only on this path. After a failed lock, a missing
                            // order or an exception it stays set, so the next DataLoaded tries
                            // again.
                            KlicZarucniServisKNacteni = default;
                        }
                    }
                    catch (Exception ex)
                    {
                        poznamka = ex.Message;
                    }
                    HideWaitForm();
                }
                // All failure cases above are reported through this single dialog.
                if (!String.IsNullOrWhiteSpace(poznamka))
                {
                    ShowDialogMessage(poznamka, "", AXDialogButtons.Ok);
                }
            }
        }
    }

    /// <summary>
    /// Akce, která zajistí načtení výdejek při startu formuláře.
    /// </summary>
    public void NactiVydejky()
    {
        // Uses the same pattern as NactiDodaciListy: a false result shows the warning, and the
        // keys are cleared only when a Doklad exists.
        ShowWaitWindow("Načítám podklady k fakturaci ...");
        if (KliceVydejekKNacteni != null && Doklad != null)
        {
            var warning = "";
            if (!Doklad.NactiPohybyZVydejek(KliceVydejekKNacteni, ref warning))
            {
                ShowDialogMessage(warning, "", AXDialogButtons.Ok);
            }
            KliceVydejekKNacteni = null;
        }
        HideWaitForm();
    }

    /// <summary>
    /// Zero or a negative value means there is no original invoice to credit.
    /// NactiDobropisPodlePuvodniFV acts only on a positive key.
    /// </summary>
    int _KlicPuvodniFVProDObropis;
    /// <summary>
    /// Klíč původní faktury, podle které se načte dobropis.
    /// </summary>
    [Parameter]
    public int KlicPuvodniFVProDObropis
    {
        get { return _KlicPuvodniFVProDObropis; }
        set { _KlicPuvodniFVProDObropis = value; }
    }

    /// <summary>
    /// Metoda načte všechna data z původní FV pro dobropis.
    /// </summary>
    public void NactiDobropisPodlePuvodniFV()
    {
        if (KlicPuvodniFVProDObropis > 0)
        {
            // pokud máme klíč, načtu jej
            var doklad = Doklad;
            if (doklad != null)
            {
                var hlaska = "";
                // A non-empty message is shown. The key is then reset to 0 whatever the message.
                doklad.NactiSeJakoDobropis(KlicPuvodniFVProDObropis, ref hlaska);
                if (!string.IsNullOrWhiteSpace(hlaska))
                {
                    ShowDialogMessage(hlaska, "", AXDialogButtons.Ok);
                }
                KlicPuvodniFVProDObropis = 0;
            }
        }
    }
    #endregion

    #region Generování menu

    /// <summary>
    /// Akce po načtení dat.
    /// </summary>
    public override void PoNacti()
    {
        base.PoNacti();
    }

    public override void GenerujMenu()
    {
        base.GenerujMenu();

        // The button is added after the base menu and starts a new group.
        tlacitkoNactiZDL = PridejTlacitkoAkce("NacistZDL", tlacitkoNactiZDL_Clicked);
        tlacitkoNactiZDL.Caption = "Načíst z DL";
        tlacitkoNactiZDL.BeginGroup = true;
        tlacitkoNactiZDL.ImageName = "arrows/movedown";
    }

    AXMenuButton tlacitkoNactiZDL;
    public override void PriAktualizaciMenu()
    {
        base.PriAktualizaciMenu();
        if (tlacitkoNactiZDL != null)
        {
            // Enabled only while creating (Zalozeni) or editing (Oprava) the document.
            tlacitkoNactiZDL.Enabled = StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace == TypPraceSDatyEnum.Oprava;
        }
    }

    private void tlacitkoNactiZDL_Clicked(object sender, EventArgs e)
    {
        // The state is checked again when clicked, and the action runs only when a Doklad exists.
        if (StavEditace == TypPraceSDatyEnum.Zalozeni || StavEditace== TypPraceSDatyEnum.Oprava)
        {
            if (Doklad != null)
            {
                new NacteniDLdoFVAkce().SpustAkci(this);
            }
        }
    }
    #endregion
}
