/*
 * Task captioned "Materiálové zabezpečení výroby" whose form is a new
 * FormSestavaMaterialoveZabezpeceniVyroby.
 */
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;
using Alvilia.Komunikace;
using DevExpress.Xpo;
using System.Windows.Forms;

namespace Alvilia.Aplikace.Katalog.Ulohy;

public class SestavaMaterialoveZabezpeceniVyroby : Uloha
{
	public SestavaMaterialoveZabezpeceniVyroby()
	{
		base.Caption = "Materiálové zabezpečení výroby";
	}

	/// <summary>
	/// Unlike the neighbouring report tasks, this form's constructor is called without any
	/// argument. Every call yields a separate instance.
	/// </summary>
	protected override object GetFormInternal()
	{
		return new FormSestavaMaterialoveZabezpeceniVyroby();
	}
}
