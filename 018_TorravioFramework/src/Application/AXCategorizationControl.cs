/*
 * Links a categorization to its form and pushes its filter into the form's data. A change of
 * CategorizationName fetches a fresh Info through AXBehaviour.GetCategorizationInfo. When that
 * Info reports a filter change, the control raises CategorizationFilterChanged and sets the Info's
 * filter as a system filter of the data source under "axCategorization". Active follows the
 * visibility of the pane the control sits on, and becoming active makes the form's CategorizedBy
 * point at this control. After the form has loaded, each viewer whose CategorizedByName equals
 * this control's Name is linked back to it.
 */
using DevExpress.Xpo;
using System;
using System.ComponentModel;

namespace Torravio.Framework.Application
{
    /// <summary>
    /// Kategorizace prvku.
    /// </summary>
    public class AXCategorizationControl : AXControl
    {
        /// <summary>
        /// Written only through FocusedObject, which raises FocusedChanged when the value really
        /// changes.
        /// </summary>
        private object _FocusedObject;

        /// <summary>
        /// Nullable so that the very first assignment of false still counts as a change (null
        /// differs from false); the getter reports null as false.
        /// </summary>
        private bool? _Active;
        private AXCategorizationInfo _Info;

        public AXCategorizationControl(AXForm form , string name = null) : base(form, name)
        {

        }

        private string _CategorizationName;
        [AXBindable("CategorizationName")]
        public string CategorizationName
        {
            get
            {
                return GetMemberValue(nameof(CategorizationName), ref _CategorizationName);
            }
            set
            {
                SetMemberValue(nameof(CategorizationName), value, ref _CategorizationName);
            }
        }
        /// <summary>
        /// Zvoleny datovy objekt
        /// </summary>
        public object FocusedObject
        {
            get
            {
                return _FocusedObject;
            }
            set
            {
                // Object == compares references, so an equal but distinct object still counts as a
                // change and raises FocusedChanged.
                if (_FocusedObject == value) 
                    return;
                _FocusedObject = value;
                if (FocusedChanged != null)
                    FocusedChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Nastala zmena v FocusedObject
        /// </summary>
        public event EventHandler FocusedChanged;

        public override IAXDataDescription FocusedDataObject
        {
            get
            {
                // Without a data source there is no description; otherwise the data source
                // describes the current FocusedObject, which may itself be null.
                if (DataSource != null)
                    return DataSource.GetAXDataDescription(FocusedObject);
                else
                    return null;
            }
        }

        protected override void OnObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            if (e.IsResetOrPropertyName(nameof(CategorizationName)))
            {
                Info = AXBehaviour.GetCategorizationInfo(this);
            }
            // The visibility handler moves with the pane: it is removed from the old pane taken
            // from e.OldValue and added to the new one, so only the current pane drives Active.
            if (e.IsResetOrPropertyName(nameof(Pane)))
            {
                if (e.OldValue is AXPane)
                    (e.OldValue as AXPane).ObjectChanged -= new IAXObjectChangedHandler(AXCategorizationControl_ObjectChanged);

                if (Pane != null)
                {
                    Pane.ObjectChanged += new IAXObjectChangedHandler(AXCategorizationControl_ObjectChanged);
                    // A pane that is already visible activates the control at once, because the
                    // handler only hears about later Visible changes.
                    if (Pane.Visible)
                    {
                        Active = true;
                    }
                }
            }
            base.OnObjectChanged(sender, e);
        }

        private void AXCategorizationControl_ObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            // Active mirrors the pane's visibility; hiding the pane sets Active to false, which
            // raises ActiveChanged but leaves Form.CategorizedBy as it was.
            if (e.IsResetOrPropertyName(nameof(Pane.Visible)))
            {
                Active = Pane.Visible;
            }
        }

        protected override void OnAfterLoaded(object sender, EventArgs e)
        {
            // Runs after loading so that every component of the form exists; a viewer names its
            // categorization by string, and this turns the matching name into a reference.
            foreach(IComponent c in Form.Components)
            {
                if (c is AXViewerControl)
                {
                    AXViewerControl viewer = c as AXViewerControl;
                    if (viewer.CategorizedByName == Name)
                        viewer.CategorizedBy = this;
                }
            }
            base.OnAfterLoaded(sender, e);
        }

        /// <summary>
        /// Objekt provadi operace kategorizace
        /// </summary>
        public AXCategorizationInfo Info
        {
            get
            {
                return _Info;
            }
            set
            {
                // Assigning the same Info again returns here, so its event is not subscribed a
                // second time.
                if (_Info == value)
                {
                    return;
                }
                _Info = value;
                if (_Info != null)
                    _Info.CategorizationFilterChanged += _Info_CategorizationFilterChanged;
            }
        }

        /// <summary>
        /// Listeners hear about the change first, and then the filter is applied; the as-cast needs
        /// a DataSource that implements IAXNamedFiltersProvider, or accessing Filters throws.
        /// </summary>
        private void _Info_CategorizationFilterChanged(object sender, EventArgs e)
        {
            if (CategorizationFilterChanged != null)
                CategorizationFilterChanged(this, new EventArgs());
            if (DataSource != null&&Info!=null)
                (DataSource as IAXNamedFiltersProvider).Filters.SystemFilters.SetFilter(Info.Filter, "axCategorization", true);
        }
        public bool Active
        {
            get
            {
                return _Active?? false;
            }
            set
            {
                // Compares the nullable field with the new value; for example, null against false
                // is unequal, so false is stored and ActiveChanged fires.
                if (_Active == value) return ;
                _Active = value;
                // Claims the form only when becoming active.
                if (value)
                    Form.CategorizedBy = this;
                if (ActiveChanged != null)
                    ActiveChanged(this, new EventArgs());
            }
        }
        public event EventHandler ActiveChanged;
        public event EventHandler CategorizationFilterChanged;

    }
}
