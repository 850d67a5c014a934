/*
 * Dialog showing the result of a bulk DIČ check against the VAT control statement. A label
 * summarises the counts, and a grid lists the problem rows. Init builds both controls and binds a
 * ToList snapshot of Problemy, so later changes to that collection do not reach the grid.
 * Double-clicking a row opens the linked document for editing.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace.Forms;
using System.Linq;

namespace Alvilia.Aplikace;

/// <summary>
/// Výsledek hromadné kontroly DIČ vůči kontrolnímu hlášení DPH.
/// Dvojklik otevře doklad TORRAVIO.
/// </summary>
internal sealed class FormVysledkuKontrolyDicKontrolnihoHlaseni : FormKlasik
{
	private readonly VysledekKontrolyDicKontrolnihoHlaseni vysledek;

	private AXLabelControl souhrn;
	private AXViewerControl tabulka;

	public FormVysledkuKontrolyDicKontrolnihoHlaseni(VysledekKontrolyDicKontrolnihoHlaseni vysledek, AXFormTask task = null)
		: base(task)
	{
		// A null result is rejected here, so every later method can read vysledek without checks.
		this.vysledek = vysledek ?? throw new System.ArgumentNullException(nameof(vysledek));
		IsDialog = true;
	}

	protected override void Init()
	{
		base.Init();

		souhrn = new AXLabelControl(this, "souhrn")
		{
			Caption = "Souhrn kontroly"
		};
		Add(souhrn);
		// Called here and again after load. The guard inside skips the call while the label does
		// not exist yet.
		NastavSouhrn();

		tabulka = new AXViewerControl(this, "tabulka")
		{
			Caption = "Doklady s problémovým DIČ",
			ViewerControlType = AXViewerControlType.Grid,
			ViewerMode = AXViewerControl.ViewerModeEnum.Editable,
			ShowFilter = true,
			ShowToolBar = false
		};
		tabulka.CustomDoubleClick += Tabulka_CustomDoubleClick;
		Add(tabulka);

		AXGridViewControl view = new AXGridViewControl(this, "Tabulka");
		tabulka.Views.Add(view);
		tabulka.FocusedView = view;

		// Column setup is wrapped in BeginUpdate and EndUpdate, and automatic column widths are
		// turned off so the explicit widths below apply.
		tabulka.BeginUpdate();
		view.AutoColumnsWidth = false;
		// Field names must match properties of the problem rows, and columns appear in call order.
		PridejSloupec(view, "Stav", "Stav", 90);
		PridejSloupec(view, "Sekce", "Sekce KH", 75);
		PridejSloupec(view, "CisloRadku", "Řádek", 70);
		PridejSloupec(view, "DokladThisString", "Doklad TORRAVIO", 135);
		PridejSloupec(view, "EvidencniCisloDokladu", "Evidenční číslo dokladu", 180);
		PridejSloupec(view, "Dic", "DIČ", 130);
		PridejSloupec(view, "Duvod", "Důvod", 420);
		tabulka.EndUpdate(true);

		tabulka.Data = vysledek.Problemy.ToList();
		tabulka.Update();
	}

	protected override void OnAfterLoaded(object sender, System.EventArgs e)
	{
		base.OnAfterLoaded(sender, e);
		NastavSouhrn();
	}

	private void NastavSouhrn()
	{
		if (souhrn == null)
		{
			return;
		}
		// For example, 10 records with 4 distinct DIČ, 1 problematic and 2 unverified produce
		// "Zkontrolováno 10 záznamů / 4 unikátních DIČ. Problematická DIČ: 1, neověřená: 2."
		// followed by the hint.
		souhrn.Label = $"Zkontrolováno {vysledek.PocetZaznamu} záznamů / {vysledek.PocetUnikatnichDic} unikátních DIČ. " +
			$"Problematická DIČ: {vysledek.PocetProblematickychDic}, neověřená: {vysledek.PocetNeoverenychDic}. " +
			"Dvojklikem na řádek otevřete doklad.";
	}

	private void Tabulka_CustomDoubleClick(object sender, CustomActionEventArgs e)
	{
		// The handler exits if the row is not a problem entry or has no document type. Because !(x
		// > 0) is true for a null DokladOid, it also exits when the Oid is null, zero or negative.
		if (tabulka.FocusedView?.FocusedObject is not ProblemKontrolyDicKontrolnihoHlaseni problem || !(problem.DokladOid > 0) || problem.TypDokladu == null)
		{
			return;
		}
		ChovaniAplikace.OpravData(this, problem.TypDokladu, problem.DokladOid.Value);
		// Handled is set only when a document was opened, so other double-clicks keep their
		// default handling.
		e.Handled = true;
	}

	private void PridejSloupec(AXGridViewControl grid, string fieldName, string caption, int width)
	{
		grid.Columns.Add(new AXColumnBase(this, null)
		{
			FieldName = fieldName,
			Caption = caption,
			ColumnIndex = grid.Columns.Count,
			Width = width
		});
	}

	public override string GetCaption()
	{
		return "Výsledek kontroly DIČ";
	}
}
