/*
 * A menu item holds a bool Checked state and keeps it in step with its click, its Data and an
 * AXCheckBoxControl created in Init. A click toggles Checked when BindingClickToChecked is set.
 * Setting Checked copies the value into Data when BindCheckedStateToData is set, then raises
 * CheckedChanged. OnDataChanged copies a bool Data back into Checked. The equality guard in the
 * setter ends each change after one pass, with no repeated events.
 */
using System;
using System.Drawing;
using System.Drawing.Design;

namespace Torravio.Framework.Application
{
    /// <summary>
    /// Tato nabídka zobrazí tlačítko reprezentující proměnou typu bool. Lze jí přiřadit image ikonky pro User Interface
    /// </summary>
    public class AXMenuCheckBox : AXMenuItem
    {


        /// <summary>
        /// A call with only a form binds to this overload rather than the one with an optional
        /// name; both pass a null name.
        /// </summary>
        public AXMenuCheckBox(AXForm form) : base(form,null)
        {
        }

        public AXMenuCheckBox(AXForm form,string name=null) : base(form, name)
        {
        }

        protected override void Init()
        {
            base.Init();
            // The control is named after the item plus "_Control", for example "Bold" gives
            // "Bold_Control".
            Control = new AXCheckBoxControl(Form, this.Name + "_Control");
        }

        protected override void OnClick(object sender, EventArgs e)
        {
            if (BindingClickToChecked)
            {
                // The toggle happens before base.OnClick, so click handlers already see the new
                // state.
                Checked = !Checked;
            }
            base.OnClick(sender, e);
        }

        Image _SmallCheckedImage;

        [AXBindable("LargeCheckedImage")]
        public Image LargeCheckedImage
        {
            get { return GetMemberValue(nameof(LargeCheckedImage), ref _LargeCheckedImage); }
            set { SetMemberValue(nameof(LargeCheckedImage), value, ref _LargeCheckedImage); }
        }


        Image _LargeCheckedImage;

        [AXBindable("SmallCheckedImage")]
        public Image SmallCheckedImage
        {
            get { return GetMemberValue(nameof(SmallCheckedImage), ref _SmallCheckedImage); }
            set { SetMemberValue(nameof(SmallCheckedImage), value, ref _SmallCheckedImage); }
        }

        public AXCheckBoxControl CheckBox => Control as AXCheckBoxControl;

        bool _Checked;
        public bool Checked
        {
            get { return _Checked; }
            set
            {
                // Setting the same value does nothing: Data is not written and no event is raised.
                if (_Checked == value)
                {
                    return;
                }
                _Checked = value;
                if (BindCheckedStateToData)
                {
                    Data = value;
                }
                if (CheckedChanged != null)
                {
                    CheckedChanged(this, new EventArgs());
                }
            }
        }

        public event EventHandler CheckedChanged;



        bool _BindCheckedStateToData = true;

        public bool BindCheckedStateToData
        {
            get { return _BindCheckedStateToData; }
            set { _BindCheckedStateToData = value; }
        }

        bool _BindingClickToChecked = true;

        public bool BindingClickToChecked
        {
            get { return _BindingClickToChecked; }
            set { _BindingClickToChecked = value; }
        }

        protected override void OnDataChanged(object sender, EventArgs e)
        {
            // Data that is not a bool, null included, leaves Checked as it is; the base handler
            // still runs.
            if (Data is Boolean)
            {
                Checked = (bool)Data;
            }
            base.OnDataChanged(sender, e);
        }

        /// <summary>
        /// Defaults to -1 until a group index is assigned.
        /// </summary>
        int _GroupIndex = -1;

        [AXBindable("GroupIndex")]
        [AXSerializable]
        public int GroupIndex
        {
            get { return GetMemberValue(nameof(GroupIndex), ref _GroupIndex); }
            set { SetMemberValue(nameof(GroupIndex), value, ref _GroupIndex); }
        }
    }


}
