/*
 * A pivot view control built on the columns view whose columns are pivot fields. It adds an export
 * button and a dimensions button to the toolbar, exposes bindable flags and a serialized Cube
 * name, and can fill its fields from an XPView's properties or from the columns a queryable data
 * source reports.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
namespace Torravio.Framework.Application {
	public class AXPivotViewControl:AXColumnsView {
		public AXPivotViewControl(AXForm form,string name=null):base(form,name) {}
		protected override void Init() {
			base.Init();
			// Registers AXPivotField as the component type of the column collection, matching the
			// fields created below.
			Columns.SetComponentTypes(typeof(AXPivotField));
		}
		AXMenuButton HledatMenuButton;
		protected override void UpdateToolBarMenu() {
			// Because of the null checks, repeated toolbar updates add each button only once and
			// reuse the same instances.
			if(HledatMenuButton==null){
				HledatMenuButton=new AXMenuButton(Form, "HledatMenuButton");
				HledatMenuButton.ImageName="Export";
				HledatMenuButton.Caption="Exportovat tabulku";
				HledatMenuButton.Enabled=true;
				HledatMenuButton.BeginGroup=true;
				HledatMenuButton.BeginButtonGroup=true;
				HledatMenuButton.ImageVisibility=AXControl.AXImageVisibilityEnum.Large;
				// Clicking the export button calls ShowReport with false.
				HledatMenuButton.Clicked+=((s, e)=> ShowReport(false));
				ToolbarMenu.Add(HledatMenuButton);
			}
			if(TlacitkoSloupcu==null){
				TlacitkoSloupcu=new AXMenuButton(Form,nameof(SuspendLayout));
				TlacitkoSloupcu.ImageName="CustomizeGrid";
				TlacitkoSloupcu.Caption="Definovat rozměry v tabulce";
				TlacitkoSloupcu.Enabled=true;
				TlacitkoSloupcu.ImageVisibility=AXControl.AXImageVisibilityEnum.Large;
				ToolbarMenu.Add(TlacitkoSloupcu);
			}
		}
		public  AXMenuButton TlacitkoSloupcu{get;set;}
		bool _ShowFields;
		[AXBindable(nameof(ShowFields))]
		public bool ShowFields{
			get=>GetMemberValue<bool>(nameof(ShowFields),ref _ShowFields);
			set=>SetMemberValue<bool>(nameof(ShowFields),value,ref _ShowFields);
		}
		bool _SuspendLayout;
		[AXBindable(nameof(SuspendLayout))]
		public bool SuspendLayout{
			get=>GetMemberValue<bool>(nameof(SuspendLayout),ref _SuspendLayout);
			set=>SetMemberValue<bool>(nameof(SuspendLayout),value,ref _SuspendLayout);
		}
		public override AXMenu GetContextMenu() {
			return base.GetContextMenu();
		}
		string _Cube;
		[AXBindable(nameof(Cube))]
		[AXSerializable()]
		public string Cube{
			get=>GetMemberValue<string>(nameof(Cube),ref _Cube);
			set=>SetMemberValue<string>(nameof(Cube),value,ref _Cube);
		}
		/// <summary>
		/// Works as a write-only trigger. Reading always yields false, and setting false does
		/// nothing. Setting true when the viewer's data is an XPView adds one pivot field per view
		/// property inside BeginUpdate/EndUpdate, and EndUpdate then issues an Update notification.
		/// </summary>
		public bool GenerateFields{
			get=>false;
			set{
				if(value&&Viewer.Data is DevExpress.Xpo.XPView view){
					BeginUpdate();
					foreach(DevExpress.Xpo.ViewProperty xv in view.Properties){
						AXPivotField col=new AXPivotField(Form){
							FieldName=xv.Name,
						};
						Columns.Add(col);
					}
					EndUpdate();
				}
			}
		}
		public override void OnLoading() {
			base.OnLoading();
		}
		/// <summary>
		/// Merges the data source's possible columns into Columns after loading the stored
		/// description. A column with a matching FieldName is kept and only gets the new caption. A
		/// missing one is created, so a field "Amount" becomes a column named pivot_Amount. Data
		/// sources that are not queryable leave the columns untouched.
		/// </summary>
		public void UpdateColumnsToAllPossible() {
			LoadIfNeeded();
			if(DataSource is AXQuerableDataSource qualDS){
				foreach(Tuple<string, string> x in qualDS.GetAllColumnsPossible()){
					AXColumnBase col=Columns.FirstOrDefault(p=>p.FieldName==x.Item1);
					if(col==null){
						col=new AXPivotField(Form, "pivot_" + x.Item1){
							FieldName=x.Item1,
						};
						Columns.Add(col);
					}
					col.Caption=x.Item2;
				}
			}
		}
	}
}
