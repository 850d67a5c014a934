/*
 * A card form for Konfigurator records that shows the focused record's Polozky in a viewer
 * control. It carries two identifiers, Serie and Konfigurace, read from the task parameters
 * "serie" and "konfigurace" when the form starts running.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Model;
using DevExpress.Data.Filtering;
using DevExpress.Spreadsheet;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace;

public class FormKonfiguratorKonfigurace : FormKarta<Konfigurator>
{
    private AXViewerControl Tabulka;

    public FormKonfiguratorKonfigurace(AXFormTask task = null)
        : base(task)
    {
    }

    public int Serie { get; set; }

    /// <summary>
    /// Returns Serie if it is nonzero. If Konfigurace is also 0, it returns 0. Otherwise it reads
    /// PohybProduktu.Serie.Oid of the Konfigurace with that Oid and caches it in Serie. For
    /// example, Konfigurace 42 costs one query, and later calls reuse the cached value.
    /// </summary>
    private int DejSerii()
    {
        if (Serie != 0)
        {
            return Serie;
        }

        if (Konfigurace == 0)
        {
            return Serie;
        }
        
        Serie = DatovyProstor.Query<Konfigurace>().Where(x => x.Oid == Konfigurace).Select(x => x.PohybProduktu.Serie.Oid).FirstOrDefault();
        return Serie;
    }
    public int Konfigurace { get; set; }

    public override void OnRunning(params object[] args)
    {
        base.OnRunning(args);
        Serie = Parameters.TryGetParameter<int>("serie");
        Konfigurace = Parameters.TryGetParameter<int>("konfigurace");
    }

    protected override void Init()
    {
        base.Init();
        Tabulka = new AXViewerControl(this, "konfigurator");
        Tabulka.DataSource = Collection.FocusedData;
        Tabulka.FieldName = "Polozky";

        Add(Tabulka);
    }

    public override void OnFocusedDataChanged()
    {
        base.OnFocusedDataChanged();
        if (Serie != 0 && FocusedDataObject != null)
        {
            _ = FocusedDataObject;
        }
    }
}
