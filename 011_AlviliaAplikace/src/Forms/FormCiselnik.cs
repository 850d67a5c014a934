/*
 * Defines a grid form for browsing and editing a list of data objects, with a generic variant that
 * binds the form to one object type and lets callers enumerate its loaded objects. Init creates
 * the collection and table, and GenerujMenu adds the detail and editing buttons to the
 * EditaceToolbar. PriAktualizaciMenu then enables or hides those buttons from ReadOnly, the viewer
 * mode and the focused row. Editing is a switch of StavEditace: the Editovat button moves the form
 * into Oprava, while save and Storno bring it back to display. Loading always passes a null
 * criteria to the base, whatever criteria the caller gives.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using Torravio;
using Torravio.Framework;
using Torravio.Framework.Application;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;
using System.Collections.Generic;
using Alvilia.Aplikace;
using DevExpress.Utils;
using System.Net.Http.Json;
using System.Text.Json;
using DevExpress.XtraReports.UI;
using System.Collections;
using System.Windows.Forms;

namespace Alvilia.Aplikace.Forms
{
    /// <summary>
    /// Form for a flat or tree list of records, edited in place in its table. The read-only state
    /// decides which toolbar buttons are usable.
    /// </summary>
    public class FormCiselnik : FormEditovatelneData
    {
        /// <summary>
        /// Backing store for ZobrazovatToolbarTypuPohledu. It is read and written only through
        /// GetMemberValue and SetMemberValue, and defaults to true.
        /// </summary>
        private bool _ZobrazovatToolbarTypuPohledu = true;
        /// <summary>
        /// Read only in GenerujMenu. When it is false, none of the editing buttons are created, and
        /// PriAktualizaciMenu then skips them through its null checks.
        /// </summary>
        public bool ZobrazovateToolbarEditace = true;
        public bool ZobrazovateToolbarNavigace = true;
        public bool ZobrazovateToolbarZobrazeni = true;

        /// <summary>
        /// These button fields stay null until GenerujMenu creates them. The detail pair also needs
        /// a DetailTask, and the rest need ZobrazovateToolbarEditace, so every use below checks for
        /// null first.
        /// </summary>
        private AXMenuButton EditovatMenuButton;
        private AXMenuButton PridatMenuButton;
        private AXMenuButton PridatChildMenuButton;
        private AXMenuButton PridatKopiiMenuButton;
        private AXMenuButton UlozitMenuButton;
        private AXMenuButton PrerusitMenuButton;
        private AXMenuButton ZobrazitDetailMenuButton;
        private AXMenuButton OpravitDetailMenuButton;
        

        /// <summary>
        /// Reports the Ciselnik serialization kind for this form.
        /// </summary>
        public override Serializace.TypSerializaceEnum DejRozliseni() 
        {
          return Serializace.TypSerializaceEnum.Ciselnik;
        }

        /// <summary>
        /// Marked bindable and serializable under the same name that the accessors pass to the
        /// member-value helpers, so the two names must stay in step.
        /// </summary>
        [AXBindable("ZobrazovatToolbarTypuPohledu")]
        [AXSerializable]
        public bool ZobrazovatToolbarTypuPohledu
        {
            get { return GetMemberValue<bool>("ZobrazovatToolbarTypuPohledu", ref _ZobrazovatToolbarTypuPohledu); }
            set { SetMemberValue<bool>("ZobrazovatToolbarTypuPohledu", value, ref _ZobrazovatToolbarTypuPohledu); }
        }

        public override bool OnDataReloading()
        {
            return base.OnDataReloading();
        }


        public FormCiselnik(AXFormTask task = null) : base(task)
        {
        }

        public FormCiselnik(Type dataType, AXFormTask task = null) : base(dataType, task)
        {
        }

        /// <summary>
        /// Overridden with an empty body, so the base positioning step does not run after a load.
        /// </summary>
        public override void NastavPoziciVKolekciPoNacteni()
        {
        }

        /// <summary>
        /// Runs after an edit is cancelled. It reloads first and only then sets StavEditace to
        /// Zobrazeni, so the table is back in display mode with the reloaded data.
        /// </summary>
        public override void PoPrerusit()
        {
            ReloadData(false);            
            this.StavEditace = TypPraceSDatyEnum.Zobrazeni;
        }

        /// <summary>
        /// Creates the collection bound to "DataSource" and adds it to the form before base.Init
        /// runs. The base initialisation therefore already finds the collection in place.
        /// </summary>
        protected override void Init()
        {
            this.Collection = new AXCollection(this, "DataSource");
            this.Collection.LoadingEnabled = true;

           this.Add(this.Collection);

            base.Init();

            ((AXClassInfoDataSource)this.Collection).ClassInfo = this.ClassInfo;
            
            // Built last, after the collection has its ClassInfo, so the default table is built
            // from a data source that already has its class information.
            VytvorVychoziTabulku();               
        }


        /// <summary>
        /// Only property changes on the filter control refresh the filter button. Other change
        /// reasons are ignored.
        /// </summary>
        private void FiltrControl_ObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            if (e.Reason == IAXObjectChangedReasonEnum.ObjectPropertyChanged)
            {
                UpdateTlacitkoFiltrovat();
            }
        }

        #region IAXForm Members

        /// <summary>
        /// In its finder role the form shows the fixed caption "Hledáček" and does not use the base
        /// caption.
        /// </summary>
        public override string GetCaption()
        {
            if (FormJakoHledacek)
                return "Hledáček"; 

            return base.GetCaption();
        }

        public override void OnRunning(params Object[] args)
        {
            base.OnRunning(args);            
        }        

        /// <summary>
        /// The filter button is updated after base.OnLoading, once the base load steps have run.
        /// </summary>
        public override void OnLoading()
        {            
            base.OnLoading();
            UpdateTlacitkoFiltrovat();            
        }

        /// <summary>
        /// Builds the base menu, then appends this form's buttons to EditaceToolbar. The detail
        /// buttons come first, and the editing group follows them, starting a new group at
        /// Editovat.
        /// </summary>
        public override void GenerujMenu()
        {
            base.GenerujMenu();
            
            if (this.DataType != null)
            {
              // The Zobrazit and Opravit buttons exist only when the metadata for DataType has a
              // DetailTask. Without a DataType or such metadata, they stay null.
              if (Supervisor.GetMetadata(this.DataType)?.DetailTask != null)
              {
                //******** Menu tlačítka detail *************************************              
                ZobrazitDetailMenuButton = new AXMenuButton(this, "AXZobrazitDetailMenuButton");
                ZobrazitDetailMenuButton.ImageName = "Open";
                ZobrazitDetailMenuButton.Caption = "Zobrazit";
                ZobrazitDetailMenuButton.ShortCut = "F3";
                ZobrazitDetailMenuButton.ImageVisibility = AXControl.AXImageVisibilityEnum.Large;
                ZobrazitDetailMenuButton.Enabled = true;
                ZobrazitDetailMenuButton.Clicked += new System.EventHandler(this.ZobrazitDetailMenuButton_Clicked);
                this.EditaceToolbar.Items.Add(ZobrazitDetailMenuButton);

                OpravitDetailMenuButton = new AXMenuButton(this, "AXOpravitDetailMenuButton");
                OpravitDetailMenuButton.ImageName = "Pen";
                OpravitDetailMenuButton.Caption = "Opravit";
                OpravitDetailMenuButton.ShortCut = "F5";
                OpravitDetailMenuButton.ImageVisibility = AXControl.AXImageVisibilityEnum.Large;
                OpravitDetailMenuButton.Enabled = true;
                OpravitDetailMenuButton.Clicked += new System.EventHandler(this.OpravitDetailMenuButton_Clicked);
                this.EditaceToolbar.Items.Add(OpravitDetailMenuButton);

              }
            }

            //******** Menu tlačítka editace *************************************
            if (this.ZobrazovateToolbarEditace)
            {
                EditovatMenuButton = new AXMenuButton(this, null);
                EditovatMenuButton.ImageName = "Pen";
                EditovatMenuButton.Caption = "Editovat";
                EditovatMenuButton.ImageVisibility = AXControl.AXImageVisibilityEnum.Small;
                EditovatMenuButton.Clicked += new System.EventHandler(this.newAXEditMenuButton_Click);
                EditovatMenuButton.BeginGroup = true;
                this.EditaceToolbar.Items.Add(EditovatMenuButton);

                PridatMenuButton = new AXMenuButton(this, null);
                PridatMenuButton.ImageName = "Add";
                PridatMenuButton.Caption = "Přidat";
                PridatMenuButton.ImageVisibility = AXControl.AXImageVisibilityEnum.Large;
                PridatMenuButton.Clicked += new System.EventHandler(this.newAXAddMenuButton_Click);
                this.EditaceToolbar.Items.Add(PridatMenuButton);

                // Created hidden. PriAktualizaciMenu makes it visible only when the table is a
                // tree control.
                PridatChildMenuButton = new AXMenuButton(this, null);
                PridatChildMenuButton.ImageName = "Add";
                PridatChildMenuButton.Caption = "Přidat do větve";
                PridatChildMenuButton.Visible = false;
                PridatChildMenuButton.ImageVisibility = AXControl.AXImageVisibilityEnum.Large;
                PridatChildMenuButton.Clicked += new System.EventHandler(this.PridatChildMenuButton_Clicked);
                this.EditaceToolbar.Items.Add(PridatChildMenuButton);

                PridatKopiiMenuButton = new AXMenuButton(this, null);
                PridatKopiiMenuButton.ImageName = "Add";
                PridatKopiiMenuButton.Caption = "Přidat a kopie";
                PridatKopiiMenuButton.ImageVisibility = AXControl.AXImageVisibilityEnum.Large;
                PridatKopiiMenuButton.Clicked += new System.EventHandler(this.addAndCopyMenuButton_Clicked);
                this.EditaceToolbar.Items.Add(PridatKopiiMenuButton);

                VymazatMenuButton = new AXMenuButton(this, null);
                VymazatMenuButton.ImageName = "Remove";
                VymazatMenuButton.Caption = "Vymazat";
                VymazatMenuButton.ImageVisibility = AXControl.AXImageVisibilityEnum.Small;
                VymazatMenuButton.Clicked += new System.EventHandler(this.newAXDeleteMenuButton_Clicked);
                this.EditaceToolbar.Items.Add(VymazatMenuButton);

                UlozitMenuButton = new AXMenuButton(this, null);
                UlozitMenuButton.ImageName = "Save";
                UlozitMenuButton.Caption = "Uložit";
                UlozitMenuButton.ImageVisibility = AXControl.AXImageVisibilityEnum.Small;
                this.EditaceToolbar.Items.Add(UlozitMenuButton);
                UlozitMenuButton.Clicked += new System.EventHandler(this.newAXSaveMenuButton_Click);

                PrerusitMenuButton = new AXMenuButton(this, null);
                PrerusitMenuButton.ImageName = "Undo";
                PrerusitMenuButton.Caption = "Storno";
                PrerusitMenuButton.ImageVisibility = AXControl.AXImageVisibilityEnum.Small;
                PrerusitMenuButton.Clicked += new System.EventHandler(this.newAXCancelMenuButton_Clicked);
                this.EditaceToolbar.Items.Add(PrerusitMenuButton);
            }
        }


        /// <summary>
        /// Opens the focused row through ChovaniAplikace.ZobrazData. It does nothing when no view
        /// is focused or the focused object has no Key.
        /// </summary>
        private void ZobrazitDetailMenuButton_Clicked(object sender, EventArgs e)
        {
            AXColumnsView view = this.Tabulka?.FocusedView;
            if (view != null)
            {
               if (view.FocusedDataObject?.Key != null)
                  ChovaniAplikace.ZobrazData(view, this.DataType, view.FocusedDataObject.Key);
            }
        }

 
        /// <summary>
        /// Same guards as the Zobrazit handler, but it opens the focused row for correction through
        /// ChovaniAplikace.OpravData.
        /// </summary>
        private void OpravitDetailMenuButton_Clicked(object sender, EventArgs e)
        {
            AXColumnsView view = this.Tabulka?.FocusedView;
            if (view != null)
            {
                if (view.FocusedDataObject?.Key != null)
                   ChovaniAplikace.OpravData(view, this.DataType, view.FocusedDataObject.Key);
            }
        }

        private void AktualizovatMenuButton_Clicked(object sender, EventArgs e)
        {
            ReloadData(false);
        }


        internal void UpdateTlacitkoFiltrovat() 
        {
        }

   
        private void mb_Clicked(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Calls PredejHodnotuAZavriSe with true to pass a value back and close the form.
        /// </summary>
        private void ZavritMenuButton_Clicked(object sender, EventArgs e)
        {
            this.PredejHodnotuAZavriSe(true);
        }

        /// <summary>
        /// Adds a child under the current node and refreshes the tree. It does nothing unless the
        /// focused view is an AXTreeViewControl.
        /// </summary>
        private void PridatChildMenuButton_Clicked(object sender, EventArgs e)
        {
          if (this.Tabulka.FocusedView is AXTreeViewControl)
          {
              AXTreeViewControl treeView = (AXTreeViewControl)this.Tabulka.FocusedView;
              treeView.InsertChild();
              treeView.RefreshData();
          }
        }
 

 
        /// <summary>
        /// Applies two rules. The view, print, export, filter and Editovat buttons are enabled
        /// while ReadOnly is true, and the buttons that change data are enabled while it is false.
        /// For example, a read-only form in Viewer mode has Editovat enabled and Uložit greyed out;
        /// after Editovat is pressed, the reverse holds.
        /// </summary>
        public override void PriAktualizaciMenu()
        {
            base.PriAktualizaciMenu();

            if (this.NavrhTiskoveSestavyMenuButton != null)
                this.NavrhTiskoveSestavyMenuButton.Enabled = this.ReadOnly;

            if (this.TisknoutMenuButton != null)
                this.TisknoutMenuButton.Enabled = this.ReadOnly;

            if (this.ExportTabulkyMenuButton != null)
                this.ExportTabulkyMenuButton.Enabled = this.ReadOnly;

            if (this.FiltrovatMenuButton != null)
                this.FiltrovatMenuButton.Enabled = this.ReadOnly;

            // Both detail buttons also need a focused row with a non-null Key, which matches the
            // guard in their click handlers.
            if (this.ZobrazitDetailMenuButton != null)
                this.ZobrazitDetailMenuButton.Enabled = this.ReadOnly && this.Tabulka?.FocusedView?.FocusedDataObject?.Key != null;

            if (this.OpravitDetailMenuButton != null)
                this.OpravitDetailMenuButton.Enabled = this.ReadOnly && this.Tabulka?.FocusedView?.FocusedDataObject?.Key != null;


            if (this.EditovatMenuButton!=null)
            {
                // Editing buttons are visible only in Viewer mode. In any other viewer mode they
                // are hidden, though their Enabled state is still updated.
                this.EditovatMenuButton.Visible = this.Tabulka.ViewerMode == AXViewerControl.ViewerModeEnum.Viewer;
                this.EditovatMenuButton.Enabled = this.ReadOnly;
            }

            if (this.UlozitMenuButton != null)
            {
                this.UlozitMenuButton.Visible = this.Tabulka.ViewerMode == AXViewerControl.ViewerModeEnum.Viewer;
                this.UlozitMenuButton.Enabled = !this.ReadOnly;
            }

            if (this.PridatMenuButton!=null)
            {
                this.PridatMenuButton.Visible = this.Tabulka.ViewerMode == AXViewerControl.ViewerModeEnum.Viewer;
                this.PridatMenuButton.Enabled = !this.ReadOnly;
            }

            if (this.PridatChildMenuButton != null)
            {
               // Unlike its neighbours, this button's visibility depends on the control type,
               // Tree, and not on the viewer mode.
               this.PridatChildMenuButton.Visible = this.Tabulka.ViewerControlType == AXViewerControlType.Tree;
               this.PridatChildMenuButton.Enabled = !this.ReadOnly;
            }

            if (this.PridatKopiiMenuButton!=null)
            {
                this.PridatKopiiMenuButton.Visible = this.Tabulka.ViewerMode == AXViewerControl.ViewerModeEnum.Viewer;
                this.PridatKopiiMenuButton.Enabled = !this.ReadOnly;
            }

            if (this.PrerusitMenuButton!=null)
            {
                this.PrerusitMenuButton.Visible = this.Tabulka.ViewerMode == AXViewerControl.ViewerModeEnum.Viewer;
                this.PrerusitMenuButton.Enabled = !this.ReadOnly;
            }

             if (this.VymazatMenuButton!=null)
            {
                this.VymazatMenuButton.Visible = this.Tabulka.ViewerMode == AXViewerControl.ViewerModeEnum.Viewer;
                this.VymazatMenuButton.Enabled = !this.ReadOnly;
            }

        }

        private void newAXCancelMenuButton_Clicked(object sender, EventArgs e)
        {
            this.Prerusit(true);
        }

        private void newAXDeleteMenuButton_Clicked(object sender, EventArgs e)
        {
            this.Vymazat(true);
        }

        /// <summary>
        /// Deletes every selected object in one Session.Delete call. An empty selection deletes
        /// nothing and still returns true. Any exception is shown through Supervisor.ShowException,
        /// and the method then returns false.
        /// </summary>
        public override bool Vymazat(bool sDotazem = true)
        {
            try
            {
              if (this.Tabulka.SelectedDataObjects.Count > 0)
                this.DataSpace.Session.Delete(this.Tabulka.SelectedDataObjects);                
            }
            catch (Exception Ex)
            {
               Supervisor.ShowException(Ex, LogSeverityEnum.Default);
               return false;
            }
            return true;
        }

        /// <summary>
        /// Inserts a new row in the focused view through InsertAndCopyRow.
        /// </summary>
        private void addAndCopyMenuButton_Clicked(object sender, System.EventArgs e)
        {
            this.Tabulka.FocusedView.InsertAndCopyRow();
        }


        /// <summary>
        /// Reloads, then flips the state. A read-only form goes to Oprava, and any other form goes
        /// back to Zobrazeni, so the same button enters and leaves editing.
        /// </summary>
        private void newAXEditMenuButton_Click(object sender, EventArgs e)
        {
            this.ReloadData(false);
            this.StavEditace = this.ReadOnly ? TypPraceSDatyEnum.Oprava : TypPraceSDatyEnum.Zobrazeni;
        }

        /// <summary>
        /// Inserts into the focused view only when Tabulka is set.
        /// </summary>
        private void newAXAddMenuButton_Click(object sender, System.EventArgs e)
        {
            if (this.Tabulka!=null)
              this.Tabulka.FocusedView.InsertRow();
        }

        /// <summary>
        /// Starts an asynchronous save and passes a callback that calls Zobrazit, so the form
        /// returns to display mode through that callback.
        /// </summary>
        private void newAXSaveMenuButton_Click(object sender, System.EventArgs e)
        {
            UlozitAsync((s,ee)=> this.Zobrazit());
        }



        #endregion

        /// <summary>
        /// The criteria argument is not passed on: the base always gets a null CriteriaOperator,
        /// while seStavem and async are forwarded unchanged.
        /// </summary>
        protected override void Nacti(CriteriaOperator criteria, TypPraceSDatyEnum seStavem, bool async = true)
        {
            base.Nacti((CriteriaOperator)null, seStavem, async);
        }

    }


    

    /// <summary>
    /// Typed variant whose data type comes from T. It enumerates the objects held by its collection
    /// as T.
    /// </summary>
    public class FormCiselnik<T> : FormCiselnik, IEnumerable<T> where T : DatovyObjekt
    {
        public FormCiselnik(AXFormTask task = null) : base(task) { }

        public override void GenerujMenu()
        {
            base.GenerujMenu();
        }

        /// <summary>
        /// Returns typeof(T), so the form's data type is fixed by the type argument and does not
        /// depend on the constructor.
        /// </summary>
        protected override Type GetDataTypeBase()
        {
            return typeof(T);
        }

        protected override void OnAfterLoaded(object sender, EventArgs e)
        {
            base.OnAfterLoaded(sender, e);
        }

        #region IEnumerable<T> Members

        /// <summary>
        /// Wraps the enumerator of the inner Collection.Collection in AXIEnumerator&lt;T&gt; and
        /// returns it cast to IEnumerator&lt;T&gt;. Enumeration therefore covers only what the
        /// collection currently holds.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
          AXIEnumerator<T> enuma = new AXIEnumerator<T>(this.Collection.Collection.GetEnumerator());
           return (IEnumerator<T>)enuma;
        }

        /// <summary>
        /// The non-generic form hands back the inner collection's enumerator directly, without the
        /// typed wrapper.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.Collection.Collection.GetEnumerator();
        }

        #endregion        
    
    }
}
