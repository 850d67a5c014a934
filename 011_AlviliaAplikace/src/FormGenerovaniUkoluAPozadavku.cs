/*
 * Shows a dialog that collects a starting accounting period, a number of periods and a generation
 * mode, and hands them back through the properties Start, PocetObdobi and Rezim, which only this
 * class can set. Init builds the fields and preselects the latest completed monthly-turnover month
 * and its year. Changing the year re-filters the month list and picks a new month. OK validates
 * the count, fills the properties and closes with Commit; Storno closes with Rollback and leaves
 * the properties at their defaults. Callers should read the properties only after a Commit result.
 */
namespace Alvilia.Aplikace;

using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using System;
using System.Linq;
using System.Windows.Forms;

public class FormGenerovaniUkoluAPozadavku : FormKlasik
{
    AXDateTimeDataField dateStart;
    AXTextDataField txtPocetObdobi;
    AXRadioEdit radioRezim;
    AXButtonDataField btnOK;
    AXButtonDataField btnCancel;
    AXLookUpControl lookUpUcetniMesic;
    AXLookUpControl lookUpUcetniRok;
    public FormGenerovaniUkoluAPozadavku(AXFormTask task = null) : base(task)
    {
    }
    public DateTime Start { get; private set; }
    public int PocetObdobi { get; private set; }
    public ChovaniObchodniZakazky.RezimGenerovani Rezim { get; private set; }

    protected override void Init()
    {
        base.Init();


        dateStart = new AXDateTimeDataField(this)
        {
            Name = "dateStart",
            Caption = "Počáteční období"
        };
        Add(dateStart);


        txtPocetObdobi = new AXTextDataField(this)
        {
            Name = "txtPocetObdobi",
            Caption = "Počet období",
            Editable = true,
            AlwaysEditable = true
        };
        // Defaults to 1 so OK passes validation without input; the value is read back as text and
        // parsed on OK.
        txtPocetObdobi.Data = 1;
        Add(txtPocetObdobi);

        radioRezim = new AXRadioEdit(this, "radioRezim")
        {
            Caption = "Režim generování",
            AlwaysEditable = true
        };
        radioRezim.Items.Add("Všechny");
        radioRezim.Items.Add("Pouze vybrané");
        // The OK handler casts this index straight to RezimGenerovani, so the item order must
        // match the enum's underlying values.
        radioRezim.SelectedIndex = 0;
        Add(radioRezim);

        btnOK = new AXButtonDataField(this)
        {
            Name = "btnOK",
            Caption = "OK"
        };
        btnOK.Clicked += BtnOK_Clicked;
        Add(btnOK);

        btnCancel = new AXButtonDataField(this)
        {
            Name = "btnCancel",
            Caption = "Storno"
        };
        btnCancel.Clicked += BtnCancel_Clicked;
        Add(btnCancel);

        lookUpUcetniMesic = new AXLookUpControl(this, "lookUpUcetniMesic")
        {
            Caption = "měsíc",
            Enabled = true,
            AlwaysEditable = true,
        };
        lookUpUcetniMesic.LookupClassinfo = DatovyProstor.Session.GetClassInfo<UcetniMesic>();
        // Picks the monthly-turnover month with the latest end date that has already passed. If
        // today falls in March, for example, the February month is chosen when it exists. The
        // result is null when no such month exists.
        var aktualniMesic = DatovyProstor.Query<UcetniMesic>()
            .Where(x => x.DatumDo < DateTime.Now && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat)
            .OrderByDescending(x => x.DatumDo)
            .FirstOrDefault();
        // Limits the month list to the year of that month and to the monthly-turnover type; if no
        // month was found, the ?. chain compares the year against null.
        lookUpUcetniMesic.Criteria = new DevExpress.Data.Filtering.GroupOperator(
            DevExpress.Data.Filtering.GroupOperatorType.And,
            new DevExpress.Data.Filtering.BinaryOperator("UcetniRok.Oid", aktualniMesic?.UcetniRok?.Oid),
            new DevExpress.Data.Filtering.BinaryOperator("Typ", TypUcetnihoMesiceEnum.MěsíčníObrat));
        lookUpUcetniMesic.Data = aktualniMesic;
        Add(lookUpUcetniMesic);

        lookUpUcetniRok = new AXLookUpControl(this, "lookUpUcetniRok")
        {
            Caption = "Rok",
            Enabled = true,
            AlwaysEditable = true,
        };
        lookUpUcetniRok.LookupClassinfo = DatovyProstor.Session.GetClassInfo<UcetniRok>();
        // The year is preselected before DataChanged is subscribed, so this assignment does not
        // run the handler and the month chosen above is kept.
        lookUpUcetniRok.Data = aktualniMesic?.UcetniRok;
        lookUpUcetniRok.DataChanged += LookUpUcetniRok_DataChanged;
        Add(lookUpUcetniRok);

    }





    private void BtnOK_Clicked(object sender, EventArgs e)
    {
        // Null data or non-numeric text fails TryParse, and zero or negative counts are also
        // rejected; in each case the dialog stays open.
        if (!int.TryParse(txtPocetObdobi.Data?.ToString(), out int pocet) || pocet <= 0)
        {
            SupervisorCore.ShowDialogMessage("Počet období musí být kladné číslo.");
            return;
        }

        // Falls back from the selected month's start date to the current accounting year's start,
        // then to today.
        Start = (lookUpUcetniMesic.Data as UcetniMesic)?.DatumOd ?? UcetniRok.AktualniRok?.DatumOd ?? DateTime.Today;
        PocetObdobi = pocet;
        Rezim = (ChovaniObchodniZakazky.RezimGenerovani)radioRezim.SelectedIndex.Value;
        AXDialogResult = SupervisorCore.AXDialogResultEnum.Commit;

        Close();
    }
    private void BtnCancel_Clicked(object sender, EventArgs e)
    {
        AXDialogResult = SupervisorCore.AXDialogResultEnum.Rollback;
        Close();
    }

    private void LookUpUcetniRok_DataChanged(object sender, EventArgs e)
    {
        // When the year is cleared, only the month filter is removed and the selected month stays
        // as it was.
        if (lookUpUcetniRok.Data is UcetniRok rok)
        {
            lookUpUcetniMesic.Criteria = new DevExpress.Data.Filtering.BinaryOperator("UcetniRok.Oid", rok.Oid);
            // Unlike Init, this picks the highest month number in the year regardless of today's
            // date, so a month that has not ended yet can be selected.
            var aktualniMesic = DatovyProstor.Query<UcetniMesic>()
                .Where(x => x.UcetniRok == rok && x.Typ == TypUcetnihoMesiceEnum.MěsíčníObrat)
                .OrderByDescending(x => x.Cislo)
                .FirstOrDefault();
            lookUpUcetniMesic.Data = aktualniMesic;
            lookUpUcetniMesic.Update();
        }
        else
        {
            lookUpUcetniMesic.Criteria = null;
        }
    }
    public override string GetCaption()
    {
        return "Generování úkolů a požadavků";
    }
}
