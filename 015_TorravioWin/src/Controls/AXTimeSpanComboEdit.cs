/*
 * Combo editor offering a fixed list of durations from five minutes to two weeks. It keeps that
 * choice in step with a bound AXDataComponent in both directions. A user selection writes the
 * chosen TimeSpan into the component's Data. The component's DataChanged event selects the item
 * whose value matches. Read-only state is exposed through two interface members.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.Drawing.Design;
using Torravio.Win.Interfaces;
using Torravio.Framework.Application;

namespace Torravio.Win.Controls
{
    /// <summary>
    /// Třída reprezentuje editaci časového intervalu.
    /// </summary>
    public class AXTimeSpanComboEdit : ComboBoxEdit, IAXReadOnly, IAXControl
    {
        public AXTimeSpanComboEdit()
        {
            // The list is cleared first so it holds exactly these 18 entries in ascending order.
            Properties.Items.Clear();
            Properties.Items.Add(new TimeSpanDescriptionItem("5 minut", new TimeSpan(0, 5, 0)));
            Properties.Items.Add(new TimeSpanDescriptionItem("10 minut", new TimeSpan(0, 10, 0)));
            Properties.Items.Add(new TimeSpanDescriptionItem("15 minut", new TimeSpan(0, 15, 0)));
            Properties.Items.Add(new TimeSpanDescriptionItem("30 minut", new TimeSpan(0, 30, 0)));
            Properties.Items.Add(new TimeSpanDescriptionItem("45 minut", new TimeSpan(0, 45, 0)));
            Properties.Items.Add(new TimeSpanDescriptionItem("1 hodina", new TimeSpan(1, 0, 0)));
            Properties.Items.Add(new TimeSpanDescriptionItem("1.5 hodiny", new TimeSpan(1, 30, 0)));
            Properties.Items.Add(new TimeSpanDescriptionItem("2 hodiny", new TimeSpan(2, 0, 0)));
            Properties.Items.Add(new TimeSpanDescriptionItem("3 hodiny", new TimeSpan(3, 0, 0)));
            Properties.Items.Add(new TimeSpanDescriptionItem("4 hodiny", new TimeSpan(4, 0, 0)));
            Properties.Items.Add(new TimeSpanDescriptionItem("8 hodin", new TimeSpan(8, 0, 0)));
            Properties.Items.Add(new TimeSpanDescriptionItem("0.5 dne", new TimeSpan(12, 0, 0)));
            Properties.Items.Add(new TimeSpanDescriptionItem("1 den", new TimeSpan(1, 0, 0, 0)));
            Properties.Items.Add(new TimeSpanDescriptionItem("2 dny", new TimeSpan(2, 0, 0, 0)));
            Properties.Items.Add(new TimeSpanDescriptionItem("3 dny", new TimeSpan(3, 0, 0, 0)));
            Properties.Items.Add(new TimeSpanDescriptionItem("4 dny", new TimeSpan(4, 0, 0, 0)));
            Properties.Items.Add(new TimeSpanDescriptionItem("1 týden", new TimeSpan(7, 0, 0, 0)));
            Properties.Items.Add(new TimeSpanDescriptionItem("2 týdny", new TimeSpan(14, 0, 0, 0)));

            // Eighteen rows equals the item count, so the drop-down can show the whole list at
            // once.
            Properties.DropDownRows = 18;
            this.EditValueChanged += new EventHandler(AXTimeSpanComboEdit_EditValueChanged);
        }

        /// <summary>
        /// BeginDataUpdate and EndDataUpdate wrap the editor's accept-edit-value pair, so they must
        /// be called in matching pairs.
        /// </summary>
        public void BeginDataUpdate()
        {
            BeginAcceptEditValue();
        }
        public void EndDataUpdate()
        {
            EndAcceptEditValue();
        }

        /// <summary>
        /// When no duration item is selected, this writes TimeSpan.Zero into the component.
        /// </summary>
        void AXTimeSpanComboEdit_EditValueChanged(object sender, EventArgs e)
        {
            if (AXComponent != null)
            {
                AXComponent.Data = TimeSpan;
            }
        }


        AXDataComponent _AXComponent;
        /// <summary>
        /// Propojí třídu dat s komponentou.
        /// </summary>
        public AXDataComponent AXComponent
        {
            get { return _AXComponent; }
            set
            {
                // Returning on the same instance keeps the handler from being subscribed twice.
                if (_AXComponent == value)
                    return;
                // The handler is detached from the old component so it stops updating this editor.
                // Removal with a new delegate works because delegates compare by target and
                // method.
                if (_AXComponent != null)
                    _AXComponent.DataChanged -= new EventHandler(_AXComponent_DataChanged);
                _AXComponent = value;
                if (_AXComponent != null)
                    _AXComponent.DataChanged += new EventHandler(_AXComponent_DataChanged);
            }
        }
        public TimeSpan TimeSpan
        {
            // Selecting "1.5 hodiny" yields 01:30:00. Any selection that is not a duration item
            // yields TimeSpan.Zero.
            get { return SelectedItem is TimeSpanDescriptionItem ? ((TimeSpanDescriptionItem)SelectedItem).Value : TimeSpan.Zero; }
        }

        /// <summary>
        /// Obslužná událost pro AXComponent_DataChanged
        /// </summary>
        void _AXComponent_DataChanged(object sender, EventArgs e)
        {
            // Non-TimeSpan data is ignored, and only an exact match selects an item. For example,
            // 01:30:00 selects the 1.5-hour entry, while 00:20:00 matches nothing and leaves the
            // current value in place.
            if (AXComponent.Data is TimeSpan)
            {
                foreach (object item in Properties.Items)
                {
                    if (item is TimeSpanDescriptionItem && ((TimeSpanDescriptionItem)item).Value == (TimeSpan)AXComponent.Data)
                    {
                        EditValue = item;
                        break;
                    }
                }
            }
        }

        public AXLayoutItemControl LayoutItem { get; set; }

        public void AfterShown()
        {
        }

        /// <summary>
        /// Always reports true, and assignments are ignored.
        /// </summary>
        public bool IsShown
        {
            get
            {
                return true;
            }
            set
            {
            }
        }


        /// <summary>
        /// AXReadOnly goes to Properties.ReadOnly, while callers using the IAXReadOnly interface
        /// reach the control's own ReadOnly property instead.
        /// </summary>
        public bool AXReadOnly { get => this.Properties.ReadOnly; set => this.Properties.ReadOnly = value; }
        bool IAXReadOnly.ReadOnly { get => this.ReadOnly; set => this.ReadOnly = value; }
    }

}
