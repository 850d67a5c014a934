/*
 * A dialog that takes a date range, runs the exchange-rate import for it and shows the returned
 * text. Init builds the Import button, the protocol memo and two date fields, filled in advance
 * with yesterday and today. Clicking Import reads both dates, awaits BLKurzy.NactiKurzyCNB with
 * them and writes its string result into the memo.
 */
using System;
using System.ComponentModel;
using Torravio.Framework;
using Torravio.Framework.Application;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Forms;

namespace Alvilia.Aplikace
{
	public class DialogNacteniKurzovnichListku : FormKlasik
	{
		private AXMemoDataField MemoDataFieldProtokol;
		private AXDateTimeDataField dateEditOdeDne;
		private AXDateTimeDataField dateEditPoDen;
		private AXButtonDataField ButtonImport;

		public DialogNacteniKurzovnichListku(AXFormTask task = null)
			: base(task)
		{
		}

		protected override void Init()
		{
			base.Init();

			// This and GuessReadOnly returning false keep the dialog's fields editable, so the
			// user can change both dates before importing.
			ReadOnly = false;

			this.ButtonImport = new AXButtonDataField(this, null);
			this.ButtonImport.Name = "ButtonImport";
			this.ButtonImport.Caption = "Import";
			Add(this.ButtonImport);

			this.ButtonImport.Clicked += this.HandleButtonImportClicked;
			this.MemoDataFieldProtokol = new AXMemoDataField(this, "MemoDataFieldProtokol");
			this.MemoDataFieldProtokol.Caption = "Protokol";
			Add(MemoDataFieldProtokol);


			this.dateEditOdeDne = new AXDateTimeDataField(this, "dateEditOdeDne");
			this.dateEditOdeDne.Caption = "Od data";
			Add(this.dateEditOdeDne);
			// With the default range of yesterday to today, the user can click Import without
			// touching the dates.
			this.dateEditOdeDne.Data = DateTime.Today.AddDays(-1);

			this.dateEditPoDen = new AXDateTimeDataField(this, "dateEditPoDen");
			this.dateEditPoDen.Caption = "Po den";
			Add(this.dateEditPoDen);
			this.dateEditPoDen.Data = DateTime.Today;
		}

		public override bool? GuessReadOnly()
		{
			return false;
		}

		public override string GetCaption()
		{
			return "Načtení kurzovních lístků";
		}

		public override string SerializationType
		{
			get
			{
				return base.SerializationType;
			}
		}

		/// <summary>
		/// The handler is async void because it is an event handler. It returns to the caller at
		/// the await, and the memo is written only after the awaited task completes.
		/// </summary>
		private async void HandleButtonImportClicked(object sender, EventArgs e)
		{
			var datumOd = DateTime.Today;
			var datumDo = DateTime.Today;
			var protokol = "";
            
			// An empty date field holds a null Data, which cannot be unboxed to DateTime, so the
			// import does not run until both dates are filled in.
			if (dateEditOdeDne.Data == null || dateEditPoDen.Data == null)
				return;
			// The defaults set above are always overwritten here, because the check before this
			// returns early when either field is empty.
			datumOd = (DateTime)dateEditOdeDne.Data;
			datumDo = (DateTime)dateEditPoDen.Data;

			protokol = await BLKurzy.NactiKurzyCNB(datumOd, datumDo);
			MemoDataFieldProtokol.Data = protokol;
		}
	}
}
