/*
 * Provides a selection control whose Items can be filled from an enum. When the bound member's
 * type is an enum or nullable enum, the object-changed handler rebuilds Items and a parallel list
 * of image names taken from the data source's metadata. SelectedIndex raises SelectedIndexChanged
 * only when the index really changes. ComboType chooses between the combo and radio presentations;
 * radio is the default.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

#nullable disable
namespace Torravio.Framework.Application
{
    [DisplayName("Seznam")]
    public class AXComboBase : AXControl
    {
        public AXComboBase(AXForm form, string name = null)
            : base(form, name)
        {
        }

        public enum ComboTypeEnum
        {
            Combo,
            Radio
        }

        /// <summary>
        /// Null means nothing is selected and is kept distinct from index 0.
        /// </summary>
        private int? _SelectedItem;

        private List<object> _Items = new List<object>();

        private string _FieldNameItems;

        /// <summary>
        /// Radio unless a subclass changes it, as the combo edit does in its constructor.
        /// </summary>
        private AXComboBase.ComboTypeEnum _ComboType = AXComboBase.ComboTypeEnum.Radio;

        public List<object> Items
        {
            get => this._Items;
            set => this._Items = value;
        }

        [Editor(typeof(PropertyNameEditor), typeof(UITypeEditor))]
        [AXSerializable(CanBeOverriden = false)]
        public string FieldNameItems
        {
            get => this.GetMemberValue<string>(nameof(FieldNameItems), ref this._FieldNameItems);
            set => this.SetMemberValue<string>(nameof(FieldNameItems), value, ref this._FieldNameItems);
        }

        public int? SelectedIndex
        {
            get => this._SelectedItem;
            set
            {
                // Comparing GetValueOrDefault together with HasValue keeps null and 0 apart.
                // Setting 0 when the index is null still raises the event, while setting the same
                // value again does not.
                int? selectedItem = this._SelectedItem;
                if (selectedItem.GetValueOrDefault() == value.GetValueOrDefault() && selectedItem.HasValue == value.HasValue)
                    return;
                this._SelectedItem = value;
                this.OnSelectedIndexChanged(this, EventArgs.Empty);
            }
        }

        protected virtual void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            EventHandler indexChanged = this.SelectedIndexChanged;
            if (indexChanged == null)
                return;
            indexChanged(sender, e);
        }

        public event EventHandler SelectedIndexChanged;

        public AXComboBase.ComboTypeEnum ComboType
        {
            get => this._ComboType;
            set => this._ComboType = value;
        }

        /// <summary>
        /// Filled only while Items is rebuilt from an enum. One image name is added per enum value,
        /// so for a nullable enum image i belongs to Items[i + 1].
        /// </summary>
        private List<string> ValueImages = new List<string>();

        public IEnumerable<string> GetImages() => (IEnumerable<string>) this.ValueImages;

        /// <summary>
        /// Rebuilds the list on a reset or a DataMemberInfo change. For enum T or T?, Items and
        /// ValueImages are cleared, a T? gets a leading empty-string entry, and every enum value is
        /// appended. For example, an enum with values A and B bound as nullable gives Items "", A,
        /// B.
        /// </summary>
        protected override void OnObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            if (e.IsResetOrPropertyName("DataMemberInfo"))
            {
                Type enumType = null;
                Type dataType = this.DataType;
                bool isNullable = false;
                if (dataType != null)
                {
                    if (dataType.IsEnum)
                        enumType = dataType;
                    if (dataType.IsGenericType && dataType.GetGenericTypeDefinition() == typeof(Nullable<>))
                    {
                        isNullable = true;
                        Type[] typeArray = dataType.GetGenericArguments();
                        if (typeArray.Length == 1 && typeArray[0].IsEnum)
                            enumType = typeArray[0];
                    }
                }
                if (enumType != null)
                {
                    this.Items.Clear();
                    this.ValueImages.Clear();
                }
                if (isNullable)
                    this.Items.Add("");
                if (enumType != null)
                {
                    foreach (Enum status in Enum.GetValues(enumType))
                    {
                        this.Items.Add(status);
                        // Images are collected only when the data source exposes metadata. Without
                        // it ValueImages stays empty while Items is still filled. A value with no
                        // image gets the placeholder name "noimage", so the two lists keep their
                        // alignment.
                        if (this.DataSource != null && ((IAXDataProvider)this.DataSource).DataSourceMetadata != null)
                        {
                            string image = ((IAXDataProvider)this.DataSource).DataSourceMetadata.EnumToImage(status);
                            if (image != null)
                                this.ValueImages.Add(image);
                            else
                                this.ValueImages.Add("noimage");
                        }
                    }
                }
            }
            // Called after the rebuild, so listeners notified by the base already see the new
            // Items.
            base.OnObjectChanged(sender, e);
        }
    }
}
