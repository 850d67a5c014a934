/*
 * Hosts a form control and, once shown and visible, runs the control's action to open the real
 * form inside a docked UlohaContainerWithToolbar. AfterShown2 marks the control as shown, then
 * AfterShown creates the form through VytvorForm, which builds the container only once. Visibility
 * changes of the control and of its component re-enter this path. The component's Visible property
 * is mirrored onto the hosted form. Activate and Deactivate update Active and pass the call on to
 * the container.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win;
using DevExpress.XtraEditors.Controls;
using Alvilia.Aplikace;
using Alvilia.Aplikace.Core;
using Alvilia.Aplikace.Forms;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Alvilia.Win
{
    /// <summary>
    /// Kontejner úlohy
    /// </summary>
    public class AXUlohaContainerExteded : AXControlControl, IAXWinForm, IAXActivable
    {
        /// <summary>
        /// Initializes a new instance of the AXUlohaContainerExteded class.
        /// </summary>
        public AXUlohaContainerExteded()
        {
            InitializeComponent();
            this.VisibleChanged += AXUlohaContainerExteded_VisibleChanged;
        }


        /// <summary>
        /// IsShown must be set before AfterShown, whose body is skipped otherwise. The container
        /// then gets its own AfterShown unless it already reports shown; nothing happens when there
        /// is no container.
        /// </summary>
        public void AfterShown2()
        {

            this.IsShown = true;
            if (this.Visible)
            {
                this.AfterShown();
            }
            if (this.FormContainer?.IsShown != true)
            {
                this.FormContainer?.AfterShown();
            }
        }

        /// <summary>
        /// Ukázáno
        /// </summary>
        public override void AfterShown()
        {
            // Does nothing until AfterShown2 has set IsShown, so earlier calls are no-ops.
            if (this.IsShown)
            {
                if (this.FormControl != null)
                {
                    this.FormControl.Visible = this.Visible;
                }
                this.VytvorForm();
            }
        }

        private void AXUlohaContainerExteded_VisibleChanged(object sender, EventArgs e)
        {
            // Re-runs the show path when the host becomes visible after the inner form was already
            // shown.
            if (this.FormControl?.Form?.IsShown == true && this.Visible)
            {
                AfterShown2();
            }
        }

        /// <summary>
        /// Nastaví obsah
        /// </summary>
        /// <param name="newcomponent"></param>
        protected override void AfterComponentSet(AXControl newcomponent)
        {
            base.AfterComponentSet(newcomponent);
            // Subscribed so later Visible changes of the component reach the hosted form.
            newcomponent.ObjectChanged += Newcomponent_ObjectChanged;
            if (this.FormControl?.Form?.IsShown == true && this.Visible)
            {
                AfterShown2();
            }
        }

        private void Newcomponent_ObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            if (e.PropertyName == "Visible")
            {
                if (this.FormContainer?.Form != null)
                {
                    // A missing FormControl counts as not visible, so the hosted form is hidden.
                    this.FormContainer.Form.Visible = this.FormControl?.Visible ?? false;
                }
            }
        }

        public Color ParentBackColor
        {
            get
            {
                return SupervisorWin.TabBackColor;
            }
        }

        bool _IsParentTab;
        public bool IsParentTab
        {
            get
            {
                return _IsParentTab;
            }
            set
            {
                _IsParentTab = value;
            }
        }


        private AXFormControl FormControl
        {
            get
            {
                if (this.AXComponent is AXFormControl)
                {
                    return (AXFormControl)this.AXComponent;
                }
                return null;
            }
        }

        private void VytvorForm()
        {
            try
            {
                // FormContainer == null makes this a one-time step: once a container exists, later
                // calls do nothing. When SpustAkci returns null no container is set, so the next
                // call tries again.
                if (this.IsShown && this.Visible && this.AXComponent != null && this.FormContainer == null)
                {
                    // The action button is made visible before SpustAkci runs the action.
                    this.FormControl.TlacitkoAkce.Visible = true;
                    AXForm form = this.FormControl.SpustAkci();
                    this.IsParentTab = this.FormControl.IsParentTabPanel;
                    if (form != null)
                    {
                        form.SetSyncObject(this);
                        this.BeginUpdate(false);
                        // Panes in the new container get no spacing. The container fills this
                        // control and is brought in front of the other children after loading.
                        IAXFormContainer Container = new UlohaContainerWithToolbar() { PaneSpacing = 0 };
                        Container.Form = form;
                        Container.ParentAXForm = this;
                        Container.Control.Dock = DockStyle.Fill;
                        this.FormContainer = Container;
                        this.Controls.Add(Container.Control);
                        // AfterLoad runs only after the container control has been added to this
                        // control.
                        Container.AfterLoad();
                        Container.Control.BringToFront();

                        this.EndUpdate(true);
                    }
                }
            }
            catch (Exception exc)
            {
                // Failures are reported to the user and not rethrown. FormContainer stays null if
                // the failure came before it was assigned, so a later call retries.
                SupervisorCore.ShowException(exc);
            }
        }
        System.Drawing.Rectangle IAXWinForm.ClientRectangle => base.ClientRectangle;

        /// <summary>
        /// Okno
        /// </summary>
        public System.Windows.Forms.Form ThisForm
        {
            get
            {
                // This control is not a Form, so it reports no window.
                return null;
            }
        }


        /// <summary>
        /// Empty here, so the BeginUpdate/EndUpdate pair in VytvorForm has no effect.
        /// </summary>
        public void BeginUpdate(bool showWaitWindow, string caption = null, string description = null, bool animate = false)
        {
        }

        public void EndUpdate(bool forceEndUpdate = false)
        {
        }

        public Image DocumentImage { get; set; }

        public Color? DocumentColor { get; set; }

        public string FormCaption { get; set; }

        public string DocumentCaption { get; set; }

        public IAXFormContainer FormContainer { get; set; }

        /// <summary>
        /// Nastavuje aktivnost
        /// </summary>
        public bool Active { get; set; }

        public void Activate()
        {
            Active = true;
            if (this.FormContainer != null)
            {
                this.FormContainer.Activate();
            }
        }

        public void Deactivate()
        {
            Active = false;
            if (this.FormContainer != null)
            {
                this.FormContainer.Deactivate();
            }
        }

        public void SetClientRectangle(Rectangle rectangle, bool isCentered)
        {

        }

        /// <summary>
        /// Uvolnění z paměti
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // AXUlohaContainerExteded
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "AXUlohaContainerExteded";
            this.Size = new System.Drawing.Size(909, 662);
            this.ResumeLayout(false);

        }
        private System.ComponentModel.IContainer components;
    }
}
