/*
 * Book form that lists records of one data type through an AXViewDataSource collection over a
 * forward-cached DatovyProstor. When a product book is opened from a lookup column that holds
 * typed text, that text becomes an EAN filter. Administrators, users with bulk-change rights, and
 * certain price and product types get a bulk-edit button. For invoice and cash-document books the
 * form keeps the MesicDPH column filter sorted in descending order, applies it again whenever the
 * grid's columns change, and removes that handler on each load and on dispose. Static helpers
 * build save-error text and log the results of bulk posting.
 */
using Torravio.Framework;
namespace Alvilia.Aplikace.Forms;

public class FormKniha : FormData
{
    public FormKniha(Torravio.Framework.AXFormTask task = null) : base(task)
    {
    }

    /// <summary>
    /// Adds the exception message as a new line after the existing errors, whose trailing
    /// whitespace is trimmed. A null or blank message is replaced by a generic text. Example: chyby
    /// "A\n" and message "B" give "A" + NewLine + "B"; blank chyby give just "B".
    /// </summary>
    protected static string DoplnChybuUlozeni(string chyby, Exception chybaUlozeni)
    {
        var text = chybaUlozeni?.Message;
        if (string.IsNullOrWhiteSpace(text))
        {
            text = "Uložení dokladu se nezdařilo bez bližšího popisu.";
        }

        if (string.IsNullOrWhiteSpace(chyby))
        {
            return text;
        }

        return chyby.TrimEnd() + Environment.NewLine + text;
    }

    /// <summary>
    /// A non-blank protocol follows the result after one empty line. Severity is Error when
    /// pocetChyba &gt; 0 and Information otherwise.
    /// </summary>
    protected static void ZalogujVysledekHromadnehoZuctovani(string vysledek, string protokol, int pocetChyba)
    {
        var text = vysledek;
        if (!string.IsNullOrWhiteSpace(protokol))
        {
            text += Environment.NewLine + Environment.NewLine + protokol.TrimEnd();
        }

        Torravio.Framework.SupervisorCore.LogEvent("Hromadné zaúčtování dokladů", text, pocetChyba > 0 ? Torravio.Framework.LogSeverityEnum.Error : Torravio.Framework.LogSeverityEnum.Information);
    }

    /// <summary>
    /// Data types whose grids get the descending MesicDPH filter order.
    /// </summary>
    private static readonly Type[] TypyKnihSestupnehoFiltruMesiceDph = { typeof(FakturaVystavena), typeof(FakturaDosla), typeof(PokladniDoklad) };
    /// <summary>
    /// The grid currently subscribed to ColumnsChanged, kept so the handler can be removed on the
    /// next load or on dispose.
    /// </summary>
    private Torravio.Framework.Application.AXColumnsView tabulkaSestupnehoFiltruMesiceDph;

    protected override void AfterDataSpaceSet(Torravio.Framework.AXSpace dataSpace)
    {
        base.AfterDataSpaceSet(dataSpace);

        dataSpace.UseTheConnection = true;
    }

    public override string GetCaption()
    {
        // In lookup mode the caption is always "Hledáček".
        if (FormJakoHledacek)
        {
            return "Hledáček";
        }
        return base.GetCaption();
    }

    public override Torravio.Framework.AXSpace GetDefaultSpace()
    {
        return new DatovyProstor(DataType, "kniha", Torravio.Framework.AXSpace.CacheModeEnum.Forward);
    }

    public override Serializace.TypSerializaceEnum DejRozliseni()
    {
        return Serializace.TypSerializaceEnum.Nastaveni;
    }

    public override void OnRunning(params object[] args)
    {
        // The collection is created and configured before base.OnRunning runs. Rights are applied
        // unless the doNotApplyRights parameter is true.
        Collection = new Torravio.Framework.Application.AXViewDataSource(this, "DataSource");
        Collection.ApplyRights = !Parameters.TryGetParameter<bool>("doNotApplyRights");
        Add(Collection);
        Collection.ClassInfo = ClassInfo;
        // Applies only when the book shows Produkt and was opened from a lookup column whose
        // FilterText is not null. Example: text "123" becomes an active quick-access filter EAN =
        // "123" captioned "EAN 123" with Order -99, and the column's text is cleared.
        if (DataType == typeof(Produkt) && Interaction?.Creator is Torravio.Framework.Application.AXLookupColumn sl && sl.FilterText is not null)
        {
            Torravio.Framework.Application.AXNamedFilter f = Collection.Filters.AddUserFilter("ean", new DevExpress.Data.Filtering.BinaryOperator(nameof(Produkt.EAN), sl.FilterText), true, "EAN " + sl.FilterText);
            sl.FilterText = null;
            f.IsQuickAccess = true;
            f.Active = true;
            f.Order = -99;
        }

        base.OnRunning(args);
    }

    public FormKniha(Type dataType, Torravio.Framework.AXFormTask task = null) : base(dataType, task) { }

    public override string SerializationType
    {
        get
        {
            // Without a Task the value is "kniha_" plus the local name of the member's data type,
            // or just "kniha_" when MemberMetadata is null. With a Task the base value is used.
            return Task == null ? "kniha_" + MemberMetadata?.DataType.GetLocalName() : base.SerializationType;
        }
    }

    public override void AfterRun()
    {
        // The default table is created before base.AfterRun runs.
        VytvorVychoziTabulku();

        base.AfterRun();
    }

    protected override void OnAfterLoaded(object sender, EventArgs e)
    {
        base.OnAfterLoaded(sender, e);

        if (tabulkaSestupnehoFiltruMesiceDph is not null)
        {
            // Detaching from the previous grid first means a repeated load does not leave
            // duplicate handlers.
            tabulkaSestupnehoFiltruMesiceDph.ColumnsChanged -= SloupceMesiceDph_Changed;
        }

        // Set only for the listed types and when a Tabulka grid exists; otherwise it stays null
        // and no handler is attached.
        tabulkaSestupnehoFiltruMesiceDph = TypyKnihSestupnehoFiltruMesiceDph.Contains(DataType) ? Tabulka?.Grid : null;
        if (tabulkaSestupnehoFiltruMesiceDph is null)
        {
            return;
        }

        tabulkaSestupnehoFiltruMesiceDph.ColumnsChanged += SloupceMesiceDph_Changed;
        NastavSestupnyFiltrMesiceDph(tabulkaSestupnehoFiltruMesiceDph);
    }

    private void SloupceMesiceDph_Changed(object sender, EventArgs e)
    {
        if (sender is Torravio.Framework.Application.AXColumnsView tabulka)
        {
            NastavSestupnyFiltrMesiceDph(tabulka);
        }
    }

    private static void NastavSestupnyFiltrMesiceDph(Torravio.Framework.Application.AXColumnsView tabulka)
    {
        // Matches the MesicDPH column itself or its ThisString field. ToArray copies the matches
        // before the loop changes them.
        foreach (Torravio.Framework.Application.AXColumnBase sloupec in tabulka.Columns.Where(x => x.FieldName == "MesicDPH" || x.FieldName == "MesicDPH.ThisString").ToArray())
        {
            if (sloupec.ColumnFilterSortOrder != DevExpress.Xpo.DB.SortingDirection.Descending)
            {
                sloupec.ColumnFilterSortOrder = DevExpress.Xpo.DB.SortingDirection.Descending;
            }

            if (tabulka.Data is Torravio.Framework.AXView view)
            {
                // Sorts by ColumnFilterFieldName when set and by FieldName otherwise. The entry is
                // stored under FieldName in the view's ColumnFilters.
                var sortProperty = String.IsNullOrWhiteSpace(sloupec.ColumnFilterFieldName) ? sloupec.FieldName : sloupec.ColumnFilterFieldName;
                view.ColumnFilters[sloupec.FieldName] = (sortProperty, DevExpress.Xpo.DB.SortingDirection.Descending);
            }
        }
    }

    protected override void Dispose(bool disposing)
    {
        // Unsubscribes only during managed disposal.
        if (disposing && tabulkaSestupnehoFiltruMesiceDph is not null)
        {
            tabulkaSestupnehoFiltruMesiceDph.ColumnsChanged -= SloupceMesiceDph_Changed;
            tabulkaSestupnehoFiltruMesiceDph = null;
        }

        base.Dispose(disposing);
    }

    public override void GenerujMenu()
    {
        base.GenerujMenu();

        // Lookup mode gets no bulk-edit button.
        if (FormJakoHledacek) { return; }

        // Administrators and users with PravoHromadneZmeny always get the button; other users get
        // it only for the four listed data types.
        if (Role.RolePrihlasenehouzivatele.JeAdministrator || Role.RolePrihlasenehouzivatele.PravoHromadneZmeny || (DataType != null && new[] { typeof(NettocenaProSubjekt), typeof(SlevaProSubjekt), typeof(CenaProduktu), typeof(Produkt) }.Contains(DataType)))
        {
            AkceGroup.AddButtonItem("Hromadné úpravy", hromadneupravyclick, "EditDataSource");
        }
    }

    private void hromadneupravyclick(object sender, EventArgs e)
    {
        Torravio.Framework.SupervisorCore.PlatformSuperVisor.EditMany(this);
    }

    public override void DeleteData(params Torravio.Framework.IAXDataDescription[] data)
    {
        base.DeleteData(data);
    }

    public override bool OnDataReloading()
    {
        // Without a collection nothing is reloaded, but true is still returned. Otherwise the data
        // space reloads before the collection updates from it.
        if (Collection != null)
        {
            DataSpace.Reload();
            Collection.UpdateData(false, true);
        }
        return true;
    }


}
