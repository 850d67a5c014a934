/*
 * Records an advance payment received against an incoming order, issuing a ZalohaVystavena
 * document. Init builds the controls and, when objednavkaOid is positive at that moment, fills the
 * amount and currency from that order. The two checkbox handlers keep the amount box and the VAT
 * group lookup editable or locked to match the chosen mode. On save the document is created and
 * saved in its own data space, then optionally printed or emailed. All problems are gathered into
 * one text, shown in a single message, and the dialog then closes.
 */
namespace Alvilia.Aplikace;

using Torravio.Framework;
using Torravio.Framework.Application;
using static Torravio.Framework.SupervisorCore;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

public class DialogPrijetiZalohy : FormKlasik
{
    AXButtonDataField ButtonZapsat;
    AXTextDataField TxtBoxCastka;
	AXCheckBoxControl checkboxEmail;
	AXCheckBoxControl checkboxTisk;
	AXLookUpControl zpusobPlatbyLookup;
	AXLookUpControl skupinaDPHLookup;
	AXLookUpControl menaLookup;
	/// <summary>
	/// Zero means no order: Init and the save handler query the order only when this is positive.
	/// </summary>
	public int objednavkaOid = 0;
	AXCheckBoxControl checkboxDPH;
	AXCheckBoxControl checkboxCelaCastka;
	/// <summary>
	/// The order's total, loaded in Init and put back into the amount box whenever "whole order" is
	/// ticked again.
	/// </summary>
	decimal castkaCelkemOD = 0;

	/// <summary>
	/// Series code for the advance invoice; on save it is replaced from the order's template when
	/// one exists.
	/// </summary>
	public string kodradyZV = null;

	public DialogPrijetiZalohy(AXFormTask task = null) : base(task)
    {
    }

    protected override void Init()
    {
        base.Init();

        ButtonZapsat = new AXButtonDataField(this);
        ButtonZapsat.Name = "ButtonZapsat";
        ButtonZapsat.Caption = "Uložit";
        ButtonZapsat.Clicked += this.ButtonZapsat_Clicked;
        this.Add(ButtonZapsat);

        TxtBoxCastka = new AXTextDataField(this, "TxtBoxCastka");
        TxtBoxCastka.Caption = "Částka";
        TxtBoxCastka.Data = 0m;
        // Locked at first because the "whole order" checkbox starts ticked.
        TxtBoxCastka.Enabled = false;
        this.Add(TxtBoxCastka);

		zpusobPlatbyLookup = new AXLookUpControl(this, "zpusobPlatbyLookup");
		zpusobPlatbyLookup.Caption = "Způsob platby";
		zpusobPlatbyLookup.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(ZpusobUhrady));
		zpusobPlatbyLookup.DataMemberInfo = new AXMemberInfo(typeof(ZpusobUhrady));
		zpusobPlatbyLookup.AlwaysEditable = true;

		zpusobPlatbyLookup.Data = ZpusobUhrady.DejZpusobUhradyProDruhPlatby(this.DataSpace.Session, SystemoveDruhyPlatbyEnum.Hotovost);
		this.Add(zpusobPlatbyLookup);

		skupinaDPHLookup = new AXLookUpControl(this, "skupinaDPHLookup");
		skupinaDPHLookup.Caption = "Skupina DPH";
		skupinaDPHLookup.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(SkupinaDPH));
		skupinaDPHLookup.DataMemberInfo = new AXMemberInfo(typeof(SkupinaDPH));
		skupinaDPHLookup.AlwaysEditable = true;

		this.Add(skupinaDPHLookup);

		//vyber default skupiny dph: 
		SkupinaDPH skupinadph = this.DataSpace.Query<SkupinaDPH>()
			.Where(x => x.MistoPlneni == MistoPlneniDPHEnum.Tuzemsko && x.DruhSazby == DruhSazbyDPHEnum.Základní_sazba && x.NabizetProProdej == true)
			.OrderBy(x => x.Poradi).FirstOrDefault();

		// If no group matches the filter, FirstOrDefault gives null and the lookup starts empty.
		skupinaDPHLookup.Data = skupinadph;

		menaLookup = new AXLookUpControl(this, "menaLookup");
		menaLookup.Caption = "Měna";
		menaLookup.LookupClassinfo = DataSpace.Session.GetClassInfo(typeof(Mena));
		menaLookup.DataMemberInfo = new AXMemberInfo(typeof(Mena));
		menaLookup.Data = DataSpace.Session.Query<Mena>().Where(x => x.Oid == Mena.OidNarodniMeny).FirstOrDefault();
		// The currency is not user-editable; it is set from the order further down.
		menaLookup.Enabled = false;
		menaLookup.AlwaysEditable = true;

		this.Add(menaLookup);

		checkboxDPH = new AXCheckBoxControl(this, "checkboxDPH");
		checkboxDPH.Caption = "Daňový doklad DPH";
		checkboxDPH.AlwaysEditable = true;

		checkboxDPH.Data = true;

		this.Add(checkboxDPH);
		checkboxDPH.DataChanged += this.CheckboxDPH_DataChanged;

		checkboxCelaCastka = new AXCheckBoxControl(this, "checkboxCelaCastka");
		checkboxCelaCastka.Caption = "Záloha na celou objednávku";
		checkboxCelaCastka.AlwaysEditable = true;
		checkboxCelaCastka.Data = true;

		this.Add(checkboxCelaCastka);
		checkboxCelaCastka.DataChanged += this.CheckboxCelaCastka_DataChanged;

		checkboxEmail = new AXCheckBoxControl(this, "checkboxEmail");
		checkboxEmail.Caption = "Odeslat emailem";
		checkboxEmail.AlwaysEditable = true;

		checkboxEmail.Data = false;
		this.Add(checkboxEmail);

		checkboxTisk = new AXCheckBoxControl(this, "checkboxTisk");
		checkboxTisk.Caption = "Vytisknout";
		checkboxTisk.AlwaysEditable = true;

		checkboxTisk.Data = false;

		this.Add(checkboxTisk);

		//nastaveni meny z objednavky:
		int? menaOid = default;
		if (objednavkaOid > 0)
		{
			var dataObj = this.DataSpace.Query<ObjednavkaDosla>().Where(x => x.Oid== objednavkaOid).
				Select(x => new { castka = x.Castka, menaOid = x.Mena.Oid, zu = x.Subjekt.ZpusobUhrady.Oid}).FirstOrDefault();

			castkaCelkemOD = dataObj.castka;
			// A currency Oid of zero or less counts as missing, so the national currency is used
			// instead.
			if (dataObj.menaOid > 0)
			{
				menaOid = dataObj.menaOid;
			}

			TxtBoxCastka.Data = castkaCelkemOD;
		}

		if (menaOid == null)
		{
			menaOid = Mena.OidNarodniMeny;
		}

		menaLookup.Data = DataSpace.Query<Mena>().Where(x => x.Oid == menaOid).FirstOrDefault();
	}

	private void CheckboxCelaCastka_DataChanged(object sender, EventArgs e)
	{
		// Ticked: the amount is locked to the order total and the VAT group cannot be chosen.
		// Unticked: the amount is cleared to 0 for manual entry and the VAT group becomes
		// selectable.
		if (checkboxCelaCastka.Data is bool && (bool)checkboxCelaCastka.Data)
		{
			TxtBoxCastka.Enabled = false;
			TxtBoxCastka.Data = castkaCelkemOD;

			if (checkboxDPH != null)
			{
				checkboxDPH.Enabled = true;
			}

			if (skupinaDPHLookup != null)
			{
				skupinaDPHLookup.Enabled = false;
			}
		}
		else
		{
			TxtBoxCastka.Enabled = true;
			TxtBoxCastka.Data = 0;

			if (checkboxDPH != null)
			{
				checkboxDPH.Enabled = true;
			}

			if (skupinaDPHLookup != null)
			{
				skupinaDPHLookup.Enabled = true;
			}
		}
	}

	private void CheckboxDPH_DataChanged(object sender, EventArgs e)
	{
		// The VAT group is selectable only for a tax document with a partial amount, e.g. DPH
		// ticked and "whole order" unticked; if either value is not a bool, nothing changes.
		if (checkboxDPH.Data is bool && checkboxCelaCastka.Data is bool)
		{
			if ((bool)checkboxDPH.Data && !(bool)checkboxCelaCastka.Data)
			{
				skupinaDPHLookup.Enabled = true;
			}
			else
			{
				skupinaDPHLookup.Enabled = false;
			}
		}
	}

	private async void ButtonZapsat_Clicked(object sender, EventArgs e)
	{
		
		// The new document is created and saved through this separate data space, which is
		// disposed when the handler ends.
		using (DatovyProstor spaceTemp = new DatovyProstor<ZalohaVystavena>(null, true))
		{

            string textovyErr = "";

            if (objednavkaOid > 0)
			{
				// If the order has no template, the Oid is 0 and kodradyZV keeps whatever value
				// the caller set.
				var oidSablonyOD = this.DataSpace.Query<ObjednavkaDosla>().FirstOrDefault(x => x.Oid == objednavkaOid)?.Sablona?.Oid ?? 0;
				if (oidSablonyOD > 0)
				{
					kodradyZV = this.DataSpace.Query<SablonaObjednavkaDosla>().FirstOrDefault(x => x.Oid == oidSablonyOD).KodRadyZVHodnota;
				}
			}

			// Errors are only collected; processing continues and they are shown together at the
			// end.
			if (string.IsNullOrWhiteSpace(kodradyZV))
			{
				textovyErr += $"Nenalezen kód řady pro zálohovou fakturu{Environment.NewLine}";
			}

			// Only the first five characters are kept, e.g. "ABCDEFG" becomes "ABCDE".
			if (kodradyZV != null && kodradyZV.Length > 5)
			{
				kodradyZV = kodradyZV.Substring(0, 5);
			}

			// The series is looked up for the accounting year that contains today's date.
			var rada = RadaDokladu.DejRadu(typeof(ZalohaVystavena), UcetniRok.DejRokProDatum(DateTime.Today, spaceTemp), kodradyZV, spaceTemp);

			if (rada == null || rada.TypDokladu?.ObjectDataType != typeof(ZalohaVystavena))
			{
				textovyErr += $"Nenalezena řada pro ZV s kódem {kodradyZV}{Environment.NewLine}";
			}

			var doklad = Doklad.Poridit(rada);

			// Doklad.Poridit runs even after a series error; only this type check decides whether
			// the document is filled in.
			if (!(doklad is ZalohaVystavena))
			{
				textovyErr += $"ZV nejde pořídit (neočekávána chyba){Environment.NewLine}";
			}
			else
			{
				ZalohaVystavena zalohavystavena = (ZalohaVystavena)doklad;

				List<int> idObjednavky = new List<int>();
				idObjednavky.Add(objednavkaOid);

				string textErr = "";

				bool b = false;

				SkupinaDPH skupinadph = null;

				if (zpusobPlatbyLookup.Data is ZpusobUhrady)
				{
					// The payment method is looked up again by its Kod in the document's own
					// session, so the assigned object belongs to that session; the currency below
					// is looked up by Oid for the same reason.
					zalohavystavena.ZpusobUhrady = ZpusobUhrady.DejZpusobUhradyProKod(zalohavystavena.Session, ((ZpusobUhrady)zpusobPlatbyLookup.Data).Kod);
				}

				if (menaLookup.Data is Mena)
				{
					zalohavystavena.Mena = zalohavystavena.Session.Query<Mena>().Where(x => x.Oid == ((Mena)menaLookup.Data).Oid).FirstOrDefault();
				}

				if (checkboxDPH.Data is bool && (bool)checkboxDPH.Data)
				{
					zalohavystavena.JeDanovyDoklad = true;
				}

				if (checkboxCelaCastka.Data is bool && (bool)checkboxCelaCastka.Data)
				{
					// With the whole order, no amount or VAT group is passed, so the items come
					// from the order itself.
					b = zalohavystavena.NactiPohybyZObjednavekDoslych(idObjednavky, ref textErr, null, null);
				}
				else
				{
					// A partial amount is taken as including VAT, using the castka property and
					// the selected group, or null when none is chosen.
					zalohavystavena.JsouCenySDPH = true;

					if (skupinaDPHLookup.Data is SkupinaDPH)
					{
						skupinadph = (SkupinaDPH)skupinaDPHLookup.Data;
					}

					b = zalohavystavena.NactiPohybyZObjednavekDoslych(idObjednavky, ref textErr, castka, skupinadph);
				}

				// On failure the temporary space is cancelled and the loader's own error text is
				// appended.
				if (!b)
				{
					spaceTemp.Cancel(false);
					textovyErr += $"ZV nejde vytvořit{Environment.NewLine}{textErr}" + Environment.NewLine;
				}
				else if (spaceTemp.Save(true))
				{
					// Printing and emailing happen only after the save succeeds.
					if (checkboxTisk?.Checked == true)
					{
						doklad?.Vytisknout();
					}

					if (checkboxEmail?.Checked == true)
					{
						// Emailing runs the "odeslidoc" action with the document's report and is
						// awaited before the dialog closes.
						await PlatformSuperVisor.RunAction("odeslidoc", doklad, AplikaceHelper.DejReport(doklad));
					}
				}
				else
				{
					textovyErr += $"ZV nejde uložit{Environment.NewLine}{spaceTemp.Exception?.Message}" + Environment.NewLine;
				}
			}

			textovyErr = textovyErr ?? "";

			if (!string.IsNullOrWhiteSpace(textovyErr))
			{
				SupervisorCore.ShowDialogMessage(textovyErr, "", AXDialogButtons.OK, null);
			}

			// The dialog closes in every path, after any error message has been shown.
			this.Close(true);
        }
    }

    public override string GetCaption()
    {
        return "Přijetí zálohy";
    }

    /// <summary>
    /// Reads the amount box as a decimal; any conversion failure yields 0, e.g. the text "abc"
    /// gives 0.
    /// </summary>
    public decimal castka
    {
        get
        {
            decimal castka = 0;
            try
            {
                castka = Convert.ToDecimal(TxtBoxCastka.Data);
            }
            catch { }
            return castka;
        }

    }
}
