/*
 * Detail form for a task with two colored check buttons that set its nullable Splneno to false or
 * true. After a click, and on every focus change, both buttons are redrawn from Splneno. Menu
 * generation adds a group with an all-day checkbox bound to Celodenni of the focused record.
 */
using System.Xml.Serialization;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Xpo;

using Torravio.Framework;

using Torravio.Framework.Application;
using static Torravio.Framework.Supervisor;
using Torravio.Framework.Core;
using Alvilia.Aplikace.Forms;
using DevExpress.Data.Filtering;

namespace Alvilia.Aplikace
{
	public class UkolDetailForm : FormKarta<Ukol>
	{

		#region Konstruktor, Destruktor


		public UkolDetailForm(AXFormTask? task = null): base(task)
		{			
		}
        #endregion


        AXCheckButtonControl splneno { get; set; }
        AXCheckButtonControl nesplneno { get; set; }
        protected override void Init()
        
        {

            base.Init();
            nesplneno = new AXCheckButtonControl(this, "nesplneno");
            nesplneno.CaptionColorName = "Red";
            // Clicks do nothing without a focused task.
            nesplneno.Clicked += (s, e) => { Ukol u = (Ukol)FocusedDataObject; if (u != null) { u.Splneno = false; updatebuttons(); } };
            nesplneno.Enabled = true;
            this.Add(nesplneno);
            splneno = new AXCheckButtonControl(this, "splneno");
            splneno.CaptionColorName = "Green";
            splneno.Clicked += (s, e) => { Ukol u = (Ukol)FocusedDataObject; if (u != null) { u.Splneno = true; updatebuttons(); } };
            splneno.Enabled = true;
            this.Add(splneno);
        }

        void updatebuttons()
        {

            Ukol u = (Ukol)FocusedDataObject;
            if (u != null)
            {
                // Null Splneno leaves both buttons unchecked; true checks only splneno, false only
                // nesplneno.
                splneno.Data = u.Splneno ?? false;
                nesplneno.Data = u.Splneno == false ? true : false;
            }
        }

        public override void OnFocusedDataChanged()
        {
            base.OnFocusedDataChanged();
            updatebuttons();
        }
        public override void GenerujMenu()
        {
            base.GenerujMenu();
            AXMenu m = new AXMenu(this, "UkolMenuGroup");
            // The group is attached only when the first toolbar item is an AXMenu.
            if (ToolBar.Items[0] is AXMenu s)
                s.Items.Add(m);


            AXMenuCheckBox celodenni = new AXMenuCheckBox(this);
            AXControl ac = celodenni.Control;
            if (ac != null)
            {
                // Binding to Collection.FocusedData makes the checkbox follow whichever record is
                // focused.
                ac.DataSource = Collection.FocusedData;
                ac.FieldName = "Celodenni";
            }
            m.Items.Add(celodenni);
        }
    }
}
