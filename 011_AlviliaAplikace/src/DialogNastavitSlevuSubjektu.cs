/*
 * Bulk-sets the discount rows of subjects for the discount group whose Oid is in SkupinaSlevyOid,
 * in one of three ways chosen on a radio: add a base discount, copy values from a template group
 * picked in the lookup, or replace one exact value with another. Init builds the controls and
 * loads the group for display, and the radio's index decides both which inputs NastavControls
 * enables and which action the button runs. Each action opens its own DatovyProstor and re-reads
 * the group there. It counts the rows it would touch and asks for confirmation, then edits and
 * saves with Ulozit, reports the result and calls Prerusit(false).
 */
using System;
using System.Linq;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using Alvilia.Aplikace.Forms;
using static Torravio.Framework.SupervisorCore;

namespace Alvilia.Aplikace
{
	public class DialogNastavitSlevuSubjektu : FormKlasik
	{
		private AXTextDataField txtboxSkupinaSlevy;
		private AXRadioEdit RadioVarianta;
		private AXTextDataField txtboxSlevaDefault;
		private AXTextDataField txtboxSlevaPuvodni;
		private AXTextDataField txtboxSlevaNova;
		private AXLookUpControl LookupPodleSkupiny;

		//promenne
		public int SkupinaSlevyOid = 0;
		/// <summary>
		/// Loaded from the main session and used only for the group name in confirmation texts; the
		/// actions write through the group they query in their own space.
		/// </summary>
		SkupinaSlevy skupina;
		private AXButtonDataField ButtonZapsat;
		#region public DialogNastavitSlevuSubjektu(AXFormTask task = null)
		public DialogNastavitSlevuSubjektu( AXFormTask task = null )
			: base( task ) // This invokes the constructor for the inherited class
		{
		}
		#endregion

		#region protected override void Init()
		protected override void Init()
		{
			base.Init();
			RadioVarianta = new AXRadioEdit( this, "RadioVarianta" );
			RadioVarianta.Caption = "Varianta";
			RadioVarianta.AlwaysEditable = true;
			// The item order is the contract: index 0, 1 and 2 map to the three actions in
			// ButtonZapsat_Clicked and to the three branches of NastavControls.
			RadioVarianta.Items.AddRange( new[] { "Doplnit základní slevu", "Zkopírovat slevy podle skupiny", "Upravit slevu" }.ToList() );
			RadioVarianta.SelectedIndex = 0;
			RadioVarianta.SelectedIndexChanged += RadioVarianta_SelectedIndexChanged;
			this.Add( RadioVarianta );

			txtboxSkupinaSlevy = new AXTextDataField( this, "txtboxSkupinaSlevy" );
			txtboxSkupinaSlevy.Caption = "Pro skupinu slevy";
			txtboxSkupinaSlevy.AlwaysEditable = false;
			this.Add( txtboxSkupinaSlevy );

			txtboxSlevaDefault = new AXTextDataField( this, "txtboxSleva" );
			txtboxSlevaDefault.Caption = "Základní sleva";
			// Data starts as a boxed decimal zero so the actions' (decimal) casts have a value to
			// unbox; zero also serves as their "nothing entered" test.
			txtboxSlevaDefault.SetDataType( typeof( decimal ) );
			txtboxSlevaDefault.Data = decimal.Zero;
			txtboxSlevaDefault.AlwaysEditable = true;
			this.Add( txtboxSlevaDefault );

            txtboxSlevaPuvodni = new AXTextDataField( this, "txtboxSlevaPuvodni" );
			txtboxSlevaPuvodni.Caption = "Původní sleva";
			txtboxSlevaPuvodni.SetDataType( typeof( decimal ) );
			txtboxSlevaPuvodni.Data = decimal.Zero;
			txtboxSlevaPuvodni.AlwaysEditable = true;
			this.Add( txtboxSlevaPuvodni );

			txtboxSlevaNova = new AXTextDataField( this, "txtboxSlevaNova" );
			txtboxSlevaNova.Caption = "Nová sleva";
			txtboxSlevaNova.SetDataType( typeof( decimal ) );
			txtboxSlevaNova.Data = decimal.Zero;
			txtboxSlevaNova.AlwaysEditable = true;
			this.Add( txtboxSlevaNova );

            LookupPodleSkupiny = new AXLookUpControl( this, "LookupPodleSkupiny" );
			LookupPodleSkupiny.Caption = "Podle skupiny";
			// Lookup rows come from the main session; DoplnitPodleSkupiny uses only the picked
			// object's Oid when it queries its own space.
			LookupPodleSkupiny.LookupClassinfo = DataSpace.Session.GetClassInfo( typeof( SkupinaSlevy ) );
			LookupPodleSkupiny.DataMemberInfo = new AXMemberInfo( typeof( SkupinaSlevy ) );
			LookupPodleSkupiny.AlwaysEditable = true;
			LookupPodleSkupiny.DataChanged += LookupPodleSkupiny_DataChanged;
			this.Add( LookupPodleSkupiny );

			ButtonZapsat = new AXButtonDataField( this, null ) { Name = "ButtonZapsat" };
			ButtonZapsat.Caption = "Nastavit";
			ButtonZapsat.Clicked += ButtonZapsat_Clicked;
            this.Add(ButtonZapsat);

            if(SkupinaSlevyOid > 0)
			{
				skupina = DataSpace.Session.Query<SkupinaSlevy>().FirstOrDefault(x => x.Oid == SkupinaSlevyOid);
				if(skupina != null)
				{
					txtboxSkupinaSlevy.Data = skupina.ThisString;
				}
			}

			// Applies the enabled state for the initial index 0 before any radio change happens.
			NastavControls();

		}
		#endregion

		private void LookupPodleSkupiny_DataChanged(object sender, EventArgs e)
		{
			
		}

		private void RadioVarianta_SelectedIndexChanged(object sender, EventArgs e)
		{
			NastavControls();
			
		}
		
		/// <summary>
		/// Any index other than 0 or 1, not only 2, falls through to OpravitSlevu.
		/// </summary>
		private void ButtonZapsat_Clicked( object sender, EventArgs e )
		{
			if(RadioVarianta.SelectedIndex == 0)
			{
				DoplnitDefaultSlevu();
			}
			else if(RadioVarianta.SelectedIndex == 1)
			{
				DoplnitPodleSkupiny();
			}
			else
			{
				OpravitSlevu();
			}
		}
		public override string GetCaption()
		{
			return "Nastavení slevy u subjektů";
		}

		private void DoplnitDefaultSlevu()
		{
			using DatovyProstor space = new();
			decimal sleva = (decimal)txtboxSlevaDefault.Data;
			// A zero discount is allowed only after the user confirms it; answering No cancels the
			// whole action.
			if(sleva == decimal.Zero)
			{
				if(SupervisorCore.ShowDialogMessage("Nezadáno procento slevy, doplnit slevu 0?", "Nulová sleva", AXDialogButtons.YesNo, AXDialogIcons.Question) == AXDialogResultEnum.No) return;
			}
			var ss = space.Query<SkupinaSlevy>().FirstOrDefault(x => x.Oid == SkupinaSlevyOid);
			if(ss == null)
			{
				SupervisorCore.ShowDialogMessage("Nezadána slevová skupina", "" );
				return;
			}
			// Picks subjects with no row in the target group that have a nonzero discount in some
			// other group. For example, a subject with {A: 5} and target B gets a new B row, while
			// {A: 5, B: 0} already has B and is skipped, and so is a subject with no rows or only
			// zero rows.
			IQueryable<Subjekt> query = space.Query<Subjekt>()
				.Where(x => !x.Slevy.Any(y => y.SkupinaSlevy.Oid == SkupinaSlevyOid))
				.Where(x => x.Slevy.Any(y => y.Sleva != decimal.Zero))
				.Select(x => x);

			// Count runs the query once, and the foreach below runs it again to get the rows to
			// change.
			int pocet = query.Count();
			if(pocet == 0)
			{
				SupervisorCore.ShowDialogMessage("Žádny subjekt k doplnění","");
				return;
			}
			if(SupervisorCore.ShowDialogMessage($"Doplnit pro skupinu {skupina.ThisString} u {pocet} subjektů{Environment.NewLine}slevu {sleva}%", "Potvrdit doplnění", AXDialogButtons.YesNo, AXDialogIcons.Question) == AXDialogResultEnum.Yes)
			{
				SupervisorCore.ShowWaitWindow("Doplňují slevy");
				foreach(var item in query)
				{
					// Each new row is created in the same space as the subject, so the single
					// Ulozit below saves all of them together.
					SlevaProSubjekt sp = new SlevaProSubjekt( space );
					sp.SkupinaSlevy = ss;
					item.Slevy.Add( sp );
					sp.Sleva = sleva;
				}
				SupervisorCore.HideWaitForm();
				// Ulozit returns false on failure and leaves the reason in space.Exception;
				// Prerusit(false) runs after a success or a failure.
				bool ret = space.Ulozit();
				if(!ret) SupervisorCore.ShowDialogMessage($"Nepodařilo se uložit změny{Environment.NewLine}{space.Exception?.Message}","");
				else SupervisorCore.ShowDialogMessage("Doplněno");
				space.Prerusit( false );
			}
		}

		private void DoplnitPodleSkupiny()
		{
			using DatovyProstor context = new();
			var podleSlevoveSkupiny = this.LookupPodleSkupiny.Data as SkupinaSlevy;
			if(podleSlevoveSkupiny != null)
			{
				var ss = context.Query<SkupinaSlevy>().FirstOrDefault(x => x.Oid == SkupinaSlevyOid);
				if(ss == null)
				{
					SupervisorCore.ShowDialogMessage("Nezadána nová slevová skupina", "");
					return;
				}
				// Source rows are the nonzero discounts in the template group; their subjects
				// decide where target rows are written.
				var kde = context.Query<SlevaProSubjekt>()
					.Where(x=> x.SkupinaSlevy != null && x.SkupinaSlevy.Oid == podleSlevoveSkupiny.Oid &&
						x.Sleva != decimal.Zero)
					.Select(x => x);

				int pocet = kde.Count();
				if(pocet == 0)
				{
					SupervisorCore.ShowDialogMessage("Žádné slevy k doplnění", "");
					return;
				}
				if(SupervisorCore.ShowDialogMessage($"Doplnit pro skupinu {skupina.ThisString} u {pocet} řádků{Environment.NewLine} slevu podle skupiny {podleSlevoveSkupiny.ThisString}", "Potvrdit doplnění", AXDialogButtons.YesNo, AXDialogIcons.Question) == AXDialogResultEnum.Yes)
				{
					SupervisorCore.ShowWaitWindow("Doplňují slevy");
					foreach(var sleva in kde) {
						// Works as an upsert per source row: the subject's existing target-group
						// row is overwritten, otherwise a new one is created. For example,
						// template 7 and target 3 leave the target at 7.
						SlevaProSubjekt newsleva = context.Query<SlevaProSubjekt>().FirstOrDefault(x => x.Subjekt == sleva.Subjekt && x.SkupinaSlevy == ss);
						if(newsleva == null)
						{
							newsleva = new SlevaProSubjekt( context )
							{
								Subjekt = sleva.Subjekt,
								SkupinaSlevy = ss
							};
						}
						newsleva.Sleva = sleva.Sleva;
					}
					SupervisorCore.HideWaitForm();
					bool ret = context.Ulozit();
					if(!ret) SupervisorCore.ShowDialogMessage( $"Nepodařilo se uložit změny{Environment.NewLine}{context.Exception?.Message}", "" );
					else SupervisorCore.ShowDialogMessage( "Doplněno" );
					context.Prerusit( false );
				}
			}
			else
			{
				SupervisorCore.ShowDialogMessage("Nezadána vzorová skupina slevy", "");
			}
        }

		private void OpravitSlevu()
		{
			using DatovyProstor context = new();
			decimal stara = (decimal)txtboxSlevaPuvodni.Data;
			decimal nova = (decimal)txtboxSlevaNova.Data;
			// A zero original value is rejected, so this variant cannot change rows whose discount
			// is zero; the new value may be zero.
			if(stara == decimal.Zero)
			{
				SupervisorCore.ShowDialogMessage("Nezadáno procento původní slevy", "");
				return;
			}
			var ss = context.Query<SkupinaSlevy>().FirstOrDefault(x => x.Oid == SkupinaSlevyOid);
			if(ss == null)
			{
				SupervisorCore.ShowDialogMessage("Nezadána nová slevová skupina", "");
				return;
			}

			// Matches only rows of the target group whose discount equals the entered value
			// exactly.
			var query = context.Query<SlevaProSubjekt>().Where(x => x.SkupinaSlevy != null && x.SkupinaSlevy.Oid == SkupinaSlevyOid && x.Sleva == stara)
				.Select( x => x );

			int pocet = query.Count();
			if(pocet == 0)
			{
				SupervisorCore.ShowDialogMessage("Žádné slevy k opravě", "");
				return;
			}
			// The old value is shown with one decimal and the new one with two, while matching
			// above uses the full value. For example, 12.34 is displayed as 12.3 but still matches
			// only 12.34.
			if(SupervisorCore.ShowDialogMessage($"Změnit pro skupinu {skupina.ThisString} u {pocet} řádků{Environment.NewLine}slevu z hodnoty {stara:F1} na hodnotu {nova:F2}", "Potvrdit opravu", AXDialogButtons.YesNo, AXDialogIcons.Question) == AXDialogResultEnum.Yes)
			{
				SupervisorCore.ShowWaitWindow("Doplňují slevy");
				foreach(var sleva in query) {
					sleva.Sleva = nova;
				}
				SupervisorCore.HideWaitForm();
				bool ret = context.Ulozit();
				if(!ret) SupervisorCore.ShowDialogMessage( $"Nepodařilo se uložit změny{Environment.NewLine}{context.Exception?.Message}", "" );
				else SupervisorCore.ShowDialogMessage( "Změněno" );
				context.Prerusit( false );
			}
		}

		/// <summary>
		/// Enables only the inputs the selected variant needs: the base discount for index 0, the
		/// template lookup for index 1, and the old and new values plus the lookup for any other
		/// index.
		/// </summary>
		private void NastavControls()
		{
			if(RadioVarianta.SelectedIndex == 0)
			{
				txtboxSlevaDefault.Enabled = true;
				txtboxSlevaPuvodni.Enabled = false;
				txtboxSlevaNova.Enabled = false;
				LookupPodleSkupiny.Enabled = false;
			}
			else if(RadioVarianta.SelectedIndex == 1)
			{
				txtboxSlevaDefault.Enabled = false;
				txtboxSlevaPuvodni.Enabled = false;
				txtboxSlevaNova.Enabled = false;
				LookupPodleSkupiny.Enabled = true;
			}
			else
			{
                txtboxSlevaDefault.Enabled = false;
				txtboxSlevaPuvodni.Enabled = true;
				txtboxSlevaNova.Enabled = true;
				LookupPodleSkupiny.Enabled = true;
			}
		}
	}
}
