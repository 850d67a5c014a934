/*
 * Sets up a VAT report form over RadekDPH rows. Init first adds three Where conditions: the VAT
 * group and its obligation and deduction row numbers. It then adds two month-year date fields for
 * the start and end of the period, and a lookup of VAT months. OdData and PoDatum cast those
 * fields' data, so they can only be read after Init has created and filled the fields.
 * DejObjektPopisu passes the formatted period along with the criteria text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Data.Filtering;
using Alvilia;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace;
using Microsoft.CSharp;

namespace Alvilia.Aplikace.Katalog.Ulohy {
[AXClassLibraryFormAttribute("FormSestavaVypisDPH", "Formulář", "", "Servis", true)]
public class FormSestavaSestavaVypisDPH : FormSestavaTyp2<RadekDPH> {
private AXLookUpControl lookUpMesicDPH;
private AXDateTimeDataField lookUpMesicRokDPH;
private AXDateTimeDataField lookUpMesicRokDPHDo;

/// <summary>
/// The cast assumes Data holds a DateTime, which Init ensures by assigning one to both fields.
/// </summary>
public System.DateTime OdData =>
        (System.DateTime)this.lookUpMesicRokDPH.Data;

public System.DateTime PoDatum =>
        (System.DateTime)this.lookUpMesicRokDPHDo.Data;

public FormSestavaSestavaVypisDPH(Torravio.Framework.AXFormTask task = default) : base(task)
    {
    }

protected override void Init()
    {
        base.Init();

        Podminky.PridejPodminku<int>("RadekPovinnost", "SkupinaDPH.RadekPovinost",
            "Řádek povinnost", VariantaPodminkySestavyEnum.Where);

        Podminky.PridejPodminku<int>("RadekOdpocet", "SkupinaDPH.RadekOdpocet",
            "Řádek odpočet", VariantaPodminkySestavyEnum.Where);

        Podminky.PridejPodminku<SkupinaDPH>("SkupinaDPH", "SkupinaDPH",
            "Skupina DPH", VariantaPodminkySestavyEnum.Where);

        this.lookUpMesicRokDPH = new AXDateTimeDataField(this, "mesicRok");
        lookUpMesicRokDPH.Caption = "Od měsíce";
        lookUpMesicRokDPH.Enabled = true;
        lookUpMesicRokDPH.Mask = "MMMM yyyy";
        // Both fields default to the month before the current one; AddMonths(-1) in January rolls
        // back to December of the previous year.
        lookUpMesicRokDPH.Data = DateTime.Now.AddMonths(-1);
        Add(lookUpMesicRokDPH);

        this.lookUpMesicRokDPHDo = new AXDateTimeDataField(this, "mesicRokDo");
        lookUpMesicRokDPHDo.Caption = "Po měsíc";
        lookUpMesicRokDPHDo.Enabled = true;
        lookUpMesicRokDPHDo.Mask = "MMMM yyyy";
        lookUpMesicRokDPHDo.Data = DateTime.Now.AddMonths(-1);
        Add(lookUpMesicRokDPHDo);

        // The default is the current year's MesicDPH with the highest Mesic; if that year has no
        // record, FirstOrDefault gives null and the lookup starts empty.
        var mesicDefault = DatovyProstor.Query<MesicDPH>()
            .Where(x => x.Rok == DateTime.Now.Year)
            .OrderByDescending(x => x.Mesic)
            .FirstOrDefault();

        this.lookUpMesicDPH = new AXLookUpControl(this, "lookUpMesicDPH");
        lookUpMesicDPH.Caption = "Měsíc DPH";
        lookUpMesicDPH.Enabled = true;
        lookUpMesicDPH.LookupClassinfo = this.DatovyProstor.Session.GetClassInfo<MesicDPH>();
        // Only months whose Rok is 2016 or later are offered, and the current-year default falls
        // inside that range.
        lookUpMesicDPH.Criteria = new BinaryOperator("Rok", 2016, BinaryOperatorType.GreaterOrEqual);
        lookUpMesicDPH.Data = mesicDefault;
        Add(lookUpMesicDPH);

    }

    private void LookUpUcetniRok_DataChanged(object sender, EventArgs e)
    {
        
    }

    public override List<string> DejVarianty()
    {
        return ["Povinnost", "Odpočet", "Povinnost a Odpočet", "Vývoz EU"];
    }
    /// <summary>
    /// Both dates use the same month-year pattern as the field masks, so the description shows the
    /// month name and the four-digit year.
    /// </summary>
    public override object DejObjektPopisu() =>
        new { popis = DejPopisCriteria(), OdData = OdData.ToString("MMMM yyyy"), poDatum = PoDatum.ToString("MMMM yyyy") };


}
}
