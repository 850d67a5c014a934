/*
 * Holds one layout pane of a form: its docking place, size, collapsed state, selected tab, icon
 * and the controls placed in it. Most bindable properties are read and written through
 * GetMemberValue/SetMemberValue keyed by property name, with backing fields supplying defaults
 * such as 200 by 150 and the image name. Each new pane gets a fresh GUID, and its controls
 * collection is loaded after the pane itself has loaded. Marking a pane as main forces it visible
 * and docked Main, and hiding a pane hides its controls.
 */
using System;
using System.Xml.Linq;

namespace Torravio.Framework.Application
{
    /// <summary>
    /// Represents the AXPane object.
    /// </summary>
    public class AXPane : AXComponent
    {
        string _SelectedTabCaption;
        double _RelativeSize;
        string _SelectedTabName;
        string _GUID;
        XElement _Layout;
        bool _IsMainPane;
        AXPaneDockingEnum _Dock;
        bool _Collapsed;
        int _Width = 200;
        int _Height = 150;
        string _ImageName = "Zoom";
        public enum AXPaneDockingEnum
        {
            Main,
            Detail,
            Side,
            BeforeMainPane,
            AfterMainPane
        }

        public AXPane(AXForm form, string name = null) : base(form, name)
        {
            // The controls collection is created here with this pane as owner, so Add works before
            // any loading; every instance also gets its own new GUID.
            Controls = new DataFieldsColl(form, "DataFields") { ElementsDefaultName = "Component", Caption = "Komponenty", Pane = this };
            GUID = System.Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Gets or sets the SelectedTabName object.
        /// </summary>
        [AXBindable]
        [AXSerializable(PropertyType = SupervisorCore.UserTypeEnum.UserInterface)]
        public string SelectedTabName
        {
            get
            {
                return GetMemberValue<string>("SelectedTabName", ref _SelectedTabName);
            }
            set
            {
                SetMemberValue("SelectedTabName", value, ref _SelectedTabName);
            }
        }
        /// <summary>
        /// Gets or sets the SelectedTabCaption object.
        /// </summary>
        [AXBindable]
        public string SelectedTabCaption
        {
            get
            {
                return GetMemberValue<string>("SelectedTabCaption", ref _SelectedTabCaption);
            }
            set
            {
                SetMemberValue("SelectedTabCaption", value, ref _SelectedTabCaption);
            }
        }

        /// <summary>
        /// Visibility is decided in order: a main pane is always visible; otherwise a form that
        /// cannot open detail panes hides it; only then does the base rule apply to the requested
        /// value.
        /// </summary>
        protected override bool GetVisible(bool visible)
        {
            if (IsMainPane)
            {
                return true;
            }
            if (!Form.CanOpenDetailPanes)
            {
                return false;
            }
            return base.GetVisible(visible);
        }

        public override void LoadIfNeeded()
        {
            base.LoadIfNeeded();
        }

        protected override void OnAfterLoaded(object sender, EventArgs e)
        {
            base.OnAfterLoaded(sender, e);
            // Controls are loaded only after the pane's own base loading has finished.
            Controls.Load();
        }

        [AXBindable]
        public bool Collapsed
        {
            get { return GetMemberValue<bool>("Collapsed", ref _Collapsed); }
            set { SetMemberValue("Collapsed", value, ref _Collapsed); }
        }
        protected override void OnObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            base.OnObjectChanged(sender, e);
            // Only hiding cascades: each control is set invisible when the pane hides, but showing
            // the pane again does not restore them.
            if (e.IsPropertyChanged(nameof(Visible)))
            {
                if (!Visible)
                {
                    foreach (var item in Controls)
                    {
                        item.Visible = false;
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets the ImageName object.
        /// </summary>
        [AXBindable]
        [AXSerializable]
        public string ImageName
        {
            get
            {
                return GetMemberValue<string>("ImageName", ref _ImageName);
            }
            set
            {
                SetMemberValue("ImageName", value, ref _ImageName);
            }
        }


        /// <summary>
        /// Gets or sets the GUID object.
        /// </summary>
        [AXSerializable]
        public string GUID
        {
            get
            {
                return GetMemberValue<string>("GUID", ref _GUID);
            }
            set
            {
                SetMemberValue("GUID", value, ref _GUID);
            }
        }
        public bool IsMainPane
        {
            get
            {
                return _IsMainPane;
            }
            set
            {
                // The flag is kept in a plain field. Setting it to true also forces Visible and
                // Dock to Main, while setting it to false leaves both untouched.
                _IsMainPane = value;
                if (value)
                {
                    Visible = true;
                    Dock = AXPaneDockingEnum.Main;
                }
            }
        }

        public XElement GetLayout()
        {
            // Returns the stored element as is; it stays null until Layout is assigned.
            return Layout;
        }

        [XmlNastavitelnaProperty]
        public XElement Layout
        {
            get { return _Layout; }
            set { _Layout = value; }
        }

        public void Add(AXControl control)
        {
            Controls.Add(control);
        }

        /// <summary>
        /// Gets or sets the Dock object.
        /// </summary>
        [AXBindable]
        [AXEnumSerializable]
        public AXPaneDockingEnum Dock
        {
            get
            {
                return GetMemberValue<AXPaneDockingEnum>("Dock", ref _Dock);
            }
            set
            {
                SetMemberValue("Dock", value, ref _Dock);
            }
        }

        /// <summary>
        /// Gets or sets the RelativeSize object.
        /// </summary>
        [AXBindable]
        [AXSerializable(PropertyType = SupervisorCore.UserTypeEnum.UserInterface)]
        public double RelativeSize
        {
            get
            {
                return GetMemberValue<double>("RelativeSize", ref _RelativeSize);
            }
            set { SetMemberValue("RelativeSize", value, ref _RelativeSize); }
        }


        /// <summary>
        /// Gets or sets the Width object.
        /// </summary>
        [AXBindable]
        [AXSerializable(PropertyType = SupervisorCore.UserTypeEnum.UserInterface)]
        public int Width { get { return GetMemberValue<int>("Width", ref _Width); } set { SetMemberValue("Width", value, ref _Width); } }
        /// <summary>
        /// Gets or sets the Height object.
        /// </summary>
        [AXBindable]
        [AXSerializable(PropertyType = SupervisorCore.UserTypeEnum.UserInterface)]
        public int Height { get { return GetMemberValue<int>("Height", ref _Height); } set { SetMemberValue("Height", value, ref _Height); } }

        [AXSerializable]
        public DataFieldsColl Controls { get; set; }

        /// <summary>
        /// The pane's control that takes the focus when the pane is focused (its layout item's editor).
        /// </summary>
        public AXControl FocusedControl { get; set; }


        public string GetCaption()
        {
            // Falls back to Name when the caption is null, empty or whitespace only.
            if (String.IsNullOrWhiteSpace(Caption))
            {
                return Name;
            }
            else
            {
                return Caption;
            }
        }
    }
}
