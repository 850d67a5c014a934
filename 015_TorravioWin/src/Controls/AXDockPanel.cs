/*
 * Hosts a pane's content inside a docking panel and loads it lazily. The panel owns an inner
 * fill-docked container, and the pane container's control is placed inside it. The pane supplies
 * the caption and a loaded flag. These events all re-run the same check: the inner container's
 * visibility changing, the pane's object changing, and the pane or form container being assigned.
 * That check runs the pane container's load sequence once, and only when a pane container and a
 * loaded pane are both set and the inner container is visible.
 */
using DevExpress.XtraBars.Docking;

using Torravio.Framework;
using Torravio.Framework.Application;
using Torravio.Win.Containers;
using System;
using System.Windows.Forms;

namespace Torravio.Win.Controls
{
    public class AXDockPanel : DevExpress.XtraBars.Docking.DockPanel
    {
        AXFormContainer _FormContainer;
        AXPane _Pane;
        IAXPaneContainer _PaneContainer;
        ControlContainer container;
        /// <summary>
        /// Set once the pane container has been loaded and never cleared, so later triggers only
        /// refresh the caption.
        /// </summary>
        bool loaded;


        public AXDockPanel()
        {
            container = new ControlContainer();
            container.Dock = DockStyle.Fill;
            this.Controls.Add(container);

            container.VisibleChanged += container_VisibleChanged;
        }

        private void container_VisibleChanged(object sender, EventArgs e)
        {
            UpdateControl();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && container != null)
            {
                container.VisibleChanged -= container_VisibleChanged;
                container.Dispose();
                container = null;
            }

            // Clearing the pane unhooks its ObjectChanged handler. UpdateControl then does nothing
            // because the pane is null, so the container disposed above is not touched.
            Pane = null;
            base.Dispose(disposing);
        }

        public IAXPaneContainer PaneContainer
        {
            get
            {
                return _PaneContainer;
            }
            set
            {
                if (_PaneContainer == value)
                    return;

                _PaneContainer = value;
                if (value is Control)
                {
                    Control control = (Control)value;
                    control.Dock = DockStyle.Fill;
                    // Assigning the same instance again returns early above, so the control is not
                    // added twice.
                    container.Controls.Add(control);
                }
            }
        }

        public AXFormContainer FormContainer
        {
            get
            {
                return _FormContainer;
            }
            set
            {
                if(_FormContainer == value)
                    return;

                _FormContainer = value;
                // The new value is not part of the load check; assigning it only retries the
                // deferred load.
                UpdateControlEx();
            }
        }

        public AXForm Form
        {
            get
            {
                if(Pane != null)
                    return Pane.Form;
                return null;
            }
        }
    
        public AXPane Pane
        {
            get
            {
                return _Pane;
            }
            set
            {
                if(_Pane == value)
                    return;

                // The old pane is unhooked before replacement, and the new one is hooked only
                // after the caption and load check have run.
                if(_Pane != null)
                    _Pane.ObjectChanged -= _Pane_ObjectChanged;
                _Pane = value;

                UpdateControl();

                if(_Pane != null)
                    _Pane.ObjectChanged += _Pane_ObjectChanged;

            }
        }

        private void _Pane_ObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            UpdateControl();
        }

        void UpdateControl()
        {
            if(Pane != null)
            {
                Text = Pane.Caption;
                UpdateControlEx();
            }
        }

        void UpdateControlEx()
        {
            // All conditions must hold at once. For example, a pane assigned while the panel is
            // hidden waits until the container's VisibleChanged fires.
            if(!loaded && PaneContainer != null && Pane != null && Pane.IsLoaded && container.Visible)
            {
                loaded = true;
                PaneContainer.BeginUpdate();
                PaneContainer.UpdateControl(false);
                PaneContainer.AXLoad();
                PaneContainer.EndUpdate();
            }
        }
    }
}
