/*
 * Two DevExpress editors, a combo box with images and a radio group, mirror a framework data
 * component assigned through their AXComponent property, plus a small value wrapper whose text is
 * split into words. The combo box rebuilds its items either from the component's fixed Items list
 * or from an XPO collection read from the focused data object, and writes user edits back into the
 * component's Data. The radio group copies the component's items once, and it holds EditValue
 * assignments made between BeginDataUpdate and EndDataUpdate until the update ends. In both
 * controls, the selected index is copied in both directions between control and component.
 */
using Torravio.Framework;
using Torravio.Framework.Application;
using System;
using System.ComponentModel;
using System.Linq;
using Torravio.Win.Interfaces;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using DevExpress.XtraEditors.Repository;

namespace Torravio.Win.Controls
{
    public class AXComboBoxEdit : ImageComboBoxEdit, IAXReadOnly, IAXControl
    {
        public AXComboBoxEdit()
        {
            EditValueChanged += AXComboBoxEdit_EditValueChanged;
            SelectedIndexChanged += AXComboBoxEdit_SelectedIndexChanged;
        }

        /// <summary>
        /// Copies the user's selection into the component only when it is an AXComboEdit; other
        /// component types keep their own index.
        /// </summary>
        private void AXComboBoxEdit_SelectedIndexChanged(object sender, EventArgs e)
        {            
            if (AXComponent is AXComboEdit AXComponent2)
            {
                AXComponent2.SelectedIndex = SelectedIndex;
            }
        }

        AXDataComponent _AXComponent;
        private AXBinder _Binder;

        /// <summary>
        /// The value is written back only when it is not an empty string; null and non-string
        /// values still pass, because the "as" cast yields null and null differs from "". This
        /// keeps the "" that component_DataChanged assigns for null Data from being written back as
        /// data. Clearing whitespace text is handled in control_Validated instead.
        /// </summary>
        private void AXComboBoxEdit_EditValueChanged(object sender, EventArgs e)
        {
            if(!string.Equals(EditValue as string, string.Empty,StringComparison.Ordinal))
            {
                this.AXComponent.Data = EditValue;
                // The owning data object is notified only when items come from a collection (coll
                // is set) and the component has a field name.
                if(coll!=null)
                if(this.AXComponent.FieldName!=null)
                (this.AXComponent?.DataSource?.Data as AXDataObject)?.TriggerPropertyChanged(this.AXComponent.FieldName);
            }            
        }

        /// <summary>
        /// Must be paired with EndDataUpdate so that edit-value acceptance resumes.
        /// </summary>
        public void BeginDataUpdate()
        {
            this.BeginAcceptEditValue();
        }

        public void EndDataUpdate()
        {
            this.EndAcceptEditValue();
        }

        protected override void CreateRepositoryItem()
        {
            base.CreateRepositoryItem();
        }

        public AXBinder Binder { get => _Binder; set => _Binder = value; }

        public virtual void AfterShown()
        {
            IsShown = true;
        }

        public bool IsShown { get; set; }

        /// <summary>
        /// Assigning the same component again returns early, so the handlers are not subscribed
        /// twice. The first UpdateControl runs before ObjectChanged is hooked, and later object
        /// changes rebuild the items through value_ObjectChanged.
        /// </summary>
        public AXDataComponent AXComponent
        {
            get => _AXComponent;
            set
            {
                if (_AXComponent == value)
                    return;
                _AXComponent = value;
                this.Validated += control_Validated;
                value.DataChanged += component_DataChanged;
                UpdateControl();
                value.ObjectChanged += value_ObjectChanged;
            }
        }

        /// <summary>
        /// Mirrors Data into EditValue. When FieldNameItems is set but no collection was fetched
        /// yet, for example because no object was focused during the last UpdateControl, the
        /// collection items are loaded here first.
        /// </summary>
        private void component_DataChanged(object sender, EventArgs e)
        {
            if (AXComponent != null)
            {
                if(AXComponent.Data==null)
                this.EditValue = "";
                if (AXComponent is AXComboEdit aXComboEdit)
                {
                    if (aXComboEdit.FieldNameItems != null)
                    {
                        if (coll == null)
                        {
                            updateitemsfromcoll();
                        }
                    }
                }
                this.EditValue=AXComponent.Data;
            }
        }

        /// <summary>
        /// Only a blank or whitespace string clears the component's Data to null. Any other value
        /// was already written by the EditValueChanged handler.
        /// </summary>
        private void control_Validated(object sender, EventArgs e)
        {
            if (AXComponent != null)
            {
                if (this.EditValue is string && string.IsNullOrWhiteSpace((string)this.EditValue))
                {
                    AXComponent.Data = null;
                    return;
                }
            }                
        }

        private void value_ObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            UpdateControl();
        }

        /// <summary>
        /// Rebuilds every item for an AXComboEdit. GetImages supplies one SVG per entry, and
        /// "noimage" or an id that cannot be resolved adds an empty SvgImage, so each image stays
        /// at the same position as its item. SmallImages is replaced only when at least one real
        /// image exists.
        /// </summary>
        private void UpdateControl()
        {
            if (AXComponent is AXComboEdit itemComboBoxComponent)
            {
                Properties.Items.Clear();

                var svgImageCollection = new DevExpress.Utils.SvgImageCollection();
                bool anyImage = false;
                foreach (var image in itemComboBoxComponent.GetImages())
                {
                    var svgImage = image == "noimage" ? new DevExpress.Utils.Svg.SvgImage() : DevExpress.Images.ImageResourceCache.Default.GetSvgImageById(Torravio.Framework.SvgImagesHelper.ToSvgUri(image));
                    svgImageCollection.Add(svgImage ?? new DevExpress.Utils.Svg.SvgImage());
                    anyImage |= image != "noimage";
                }

                // only assign when at least one image exists, keep existing behavior otherwise
                if (anyImage)
                    Properties.SmallImages = svgImageCollection;

                // A non-blank FieldNameItems takes precedence over the fixed Items list.
                if (!string.IsNullOrWhiteSpace(itemComboBoxComponent.FieldNameItems))
                {
                    updateitemsfromcoll();
                }
                else
                {
                    // The image index counts only non-null items: for Items {A, null, B}, A gets
                    // image 0 and B gets image 1.
                    int i = 0;
                    foreach (object item in itemComboBoxComponent.Items)
                    {
                        if (item is null) continue;
                        var str = item.ToString();
                        // Enum values get their text split into words before translation; other
                        // types are only translated.
                        if (AXComponent.DataType is not null && AXComponent.DataType.IsEnum)
                            str = str.DivideIntoWords();
                        str = Torravio.Framework.SupervisorCore.Translate(str);
                        Properties.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(str, item, i));
                        i++;
                    }
                }
                // After the rebuild, the component's value and index are restored, and the
                // data-changed path runs once so that collection items are loaded if still
                // missing.
                this.EditValue = AXComponent.Data;
                if (itemComboBoxComponent.SelectedIndex >= 0)
                    this.SelectedIndex = (int)itemComboBoxComponent.SelectedIndex;
                component_DataChanged(AXComponent, new EventArgs());
            }
        }

        /// <summary>
        /// The collection whose CollectionChanged event is currently subscribed; a non-null value
        /// also enables the property-change notification in the EditValueChanged handler.
        /// </summary>
        XPBaseCollection coll { get; set; }

        /// <summary>
        /// The item list is always cleared. When the data source is not an AXDataObjectDataSource
        /// or no object is focused, it stays empty and coll keeps its previous value. Otherwise the
        /// subscription moves from the old collection to the one stored in the property named by
        /// FieldNameItems.
        /// </summary>
        private void updateitemsfromcoll()
        {
            Properties.Items.Clear();
            if (AXComponent is AXComboEdit cbe)
            {
                if (cbe.DataSource is AXDataObjectDataSource aXDataObject)
                {
                    if (aXDataObject.FocusedDataObject != null)
                    {
                        if (coll != null)
                        {
                            coll.CollectionChanged-=Coll_CollectionChanged;
                        }
                        coll = aXDataObject.FocusedDataObject.GetValue(cbe.FieldNameItems) as XPBaseCollection;
                        if (coll != null)
                        {
                            coll.CollectionChanged += Coll_CollectionChanged;
                            
                        }
                        // Invokes the handler directly with synthetic AfterAdd arguments to fill
                        // the list now; if the property held no XPBaseCollection, coll is null and
                        // the list stays empty.
                        Coll_CollectionChanged(this, new XPCollectionChangedEventArgs(XPCollectionChangedType.AfterAdd, null));
                    }
                }
            }
        }

        /// <summary>
        /// Any change type rebuilds the whole list. When Mask is set, an AXDataObject item shows
        /// the value of the property Mask names instead of ToString. Unlike the fixed list, these
        /// texts are not translated.
        /// </summary>
        private void Coll_CollectionChanged(object sender, XPCollectionChangedEventArgs e)
        {
            if (coll != null)
            {
                this.Properties.Items.Clear();
                int i = 0;
                foreach (var item in coll)
                {
                    if (item is null) continue;
                    var itemstr = item.ToString();
                    if(AXComponent.Mask!=null)
                    {
                        if(item is AXDataObject aXDataObject)
                        {
                            itemstr=aXDataObject.GetValue<string>(AXComponent.Mask);
                        }
                    }

                    if (AXComponent.DataType is not null && AXComponent.DataType.IsEnum)
                        itemstr = itemstr.DivideIntoWords();
                    this.Properties.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem(itemstr,item, i));
                    i++;
                }
            }
        }


        #region IAXReadOnly
        private bool _ReadOnly;
        public bool AXReadOnly
        {
            get => _ReadOnly;
            set
            {
                // Parsed as (_ReadOnly == value) == true, so it returns when the value is
                // unchanged. AXReadOnly drives Properties.ReadOnly, while the explicit
                // IAXReadOnly.ReadOnly below uses the control's own ReadOnly.
                if (_ReadOnly == value == true)
                    return;
                _ReadOnly = value;
                Properties.ReadOnly = value;
            }
        }
        #endregion IAXReadOnly

        bool IAXReadOnly.ReadOnly { get => base.ReadOnly; set => base.ReadOnly = value; }
        public AXLayoutItemControl LayoutItem { get; set; }
    }

    public class AXRadioBoxEdit : RadioGroup, IAXReadOnly, IAXControl
    {
        /// <summary>
        /// The defaults are a transparent background and a single column, kept unless the component
        /// asks for columns.
        /// </summary>
        public AXRadioBoxEdit()
        {
            this.SelectedIndexChanged += this_SelectedIndexChanged;
            Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            Properties.ItemsLayout = DevExpress.XtraEditors.RadioGroupItemsLayout.Column;
            Properties.Columns = 1;
        }

        /// <summary>
        /// Holds the most recent value assigned while an update is open.
        /// </summary>
        public object ValueToBeSetAfterUpdated { get; private set; }


        public void BeginDataUpdate()
        {
            isupdating = true;
        }

        public void EndDataUpdate()
        {
            isupdating = false;
            // Applies the held value only if something was set during the update.
            if (haspendingvalue)
            {
                haspendingvalue = false;
                EditValue = ValueToBeSetAfterUpdated;
            }
        }

        /// <summary>
        /// Every assignment, including ones from the binder, goes through seteditvalue so it can be
        /// held during an update.
        /// </summary>
        public override object EditValue
        {
            get
            {
                return base.EditValue;
            }
            set
            {
                seteditvalue(value);
            }
        }

        private void seteditvalue(object value)
        {
            if (isupdating)
            {
                ValueToBeSetAfterUpdated = value;
                haspendingvalue = true;
                return;
            }
            base.EditValue = value;
        }

        public AXLayoutItemControl LayoutItem { get; set; }

        private AXBinder _Binder;

        public AXBinder Binder { get => _Binder; set => _Binder = value; }

        public virtual void AfterShown()
        {
            IsShown = true;
        }
        public bool IsShown { get; set; }

        private AXDataComponent _AXComponent;
        private bool _ReadOnly;
        private bool isupdating;
        private bool haspendingvalue;

        public AXDataComponent AXComponent
        {
            get => _AXComponent;
            set
            {
                if (_AXComponent == value)
                    return;
                _AXComponent = value;
                // A new AXBaseEditBinder is created for each newly assigned component.
                Binder = new AXBaseEditBinder(this, value);

                if (value is AXRadioEdit rbe)
                {

                    // Each item becomes one RadioGroupItem whose text is the translated ToString
                    // of the item.
                    foreach (var item in rbe.Items)
                    {
                        if (item is INotifyPropertyChanged npc)
                        {
                            npc.PropertyChanged += (object o, System.ComponentModel.PropertyChangedEventArgs e) =>
                            {
                                // Value and o are both typed object, so == compares references and
                                // finds the group item that wraps the changed source object.
                                var it = this.Properties.Items.FirstOrDefault(x => x.Value == o);
                                if (it != null)
                                    it.Description = it.ToString();
                            };

                        }
                        this.Properties.Items.Add(new RadioGroupItem(item, Torravio.Framework.SupervisorCore.Translate(item.ToString())));

                    }
                    UpdateControl();

                    // SelectedIndex is nullable, and a null index leaves the control's selection
                    // unchanged.
                    if (rbe.SelectedIndex != null)
                        SelectedIndex = (int)rbe.SelectedIndex;

                    // Later index changes on the component rerun UpdateControl, which copies the
                    // index back into the control.
                    rbe.SelectedIndexChanged += aXComboEdit_SelectedIndexChanged;
                }
            }
        }

        private void aXComboEdit_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateControl();
        }

        /// <summary>
        /// Columns are reapplied only when ColumnsNumber is above zero; otherwise the single-column
        /// default from the constructor remains. The border follows BorderVisible on every call.
        /// </summary>
        private void UpdateControl()
        {
            if (AXComponent is AXRadioEdit aXRadioEdit)
            {


                if (aXRadioEdit.SelectedIndex != null)
                    SelectedIndex = (int)aXRadioEdit.SelectedIndex;

                BorderStyle = aXRadioEdit.BorderVisible ? DevExpress.XtraEditors.Controls.BorderStyles.Default : DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;

                if (aXRadioEdit.ColumnsNumber > 0)
                {
                    Properties.ColumnIndent = 5;
                    Properties.ItemsLayout = DevExpress.XtraEditors.RadioGroupItemsLayout.Column;
                    Properties.Columns = aXRadioEdit.ColumnsNumber;
                    AutoSizeInLayoutControl = true;
                    AutoSize = true;
                }
            }
        }

        protected override void OnLoaded()
        {

            base.OnLoaded();
        }

        /// <summary>
        /// Sends the user's choice to an AXRadioEdit component; its SelectedIndexChanged then runs
        /// UpdateControl here.
        /// </summary>
        private void this_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (AXComponent is AXRadioEdit rbc)
            {
                rbc.SelectedIndex = SelectedIndex;
            }
        }

        #region IAXReadOnly
        public bool AXReadOnly
        {
            get => _ReadOnly;
            set
            {
                if (_ReadOnly == value == true)
                    return;
                _ReadOnly = value;
                Properties.ReadOnly = value;

            }
        }
        bool IAXReadOnly.ReadOnly { get => base.ReadOnly; set => base.ReadOnly = value; }

        #endregion IAXReadOnly
    }

    /// <summary>
    /// Wraps a value so that its display text is the value's ToString split into words; a null
    /// value falls back to object.ToString, which gives the type name.
    /// </summary>
    public class HodnotaProEnum
    {
        public object Value;

        public HodnotaProEnum(object value)
        {
            Value = value;
        }

        public override string ToString()
        {
            if (Value != null)
                return Value.ToString().DivideIntoWords();


            return base.ToString();
        }
    }
}
