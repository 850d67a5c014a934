/*
 * A DevExpress ComboBoxEdit that edits a reference or enum member of the detail model's Item
 * through a two-way Data property, reusing the pickeritem rows. Once its context is a
 * DetailDataBaseViewModel with a Data binding and an Item, it builds the choices from the XPO
 * session or from the enum and selects the row matching Data. Selecting a row writes that row's
 * value back to Data. Its look comes from application resources, while touch input and the
 * drop-down icon follow model properties.
 */
using DevExpress.Xpo.Metadata;
using Alvilia.Aplikace;
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;

namespace Torravio.Mobile.Components
{
    public class AXPicker2 : DevExpress.XamarinForms.Editors.ComboBoxEdit
    {
        /// <summary>
        /// The default mode is two-way, so a selection reaches the bound Item member without
        /// further binding setup.
        /// </summary>
        public static readonly BindableProperty DataProperty = BindableProperty.Create("Data", typeof(object), typeof(object), null, BindingMode.TwoWay, null, DataPropertyChanged);
        public object Data
        {
            get { return GetValue(DataProperty); }
            set
            {
                SetValue(DataProperty, value);
            }
        }
        /// <summary>
        /// Keeps the selected row in step whenever the bound Data value changes.
        /// </summary>
        static void DataPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var self = bindable as AXPicker2;
            if (self != null)
            {
                self.SetValue();
            }
        }
        public AXPicker2 ()
        {
            this.DisplayMember = "ThisString";
            this.SelectionChanged += AXPicker_SelectedIndexChanged;
            // Each resource key must exist and hold the cast type before any instance is built.
            // Otherwise the resource lookup or the cast throws inside the constructor.
            this.BoxMode = (DevExpress.XamarinForms.Editors.BoxMode)Xamarin.Forms.Application.Current.Resources["boxmode"];
            this.TextFontSize = (double)Xamarin.Forms.Application.Current.Resources["NormalTextSize"];
            this.BackgroundColor = (Color)Xamarin.Forms.Application.Current.Resources["TextBackgroudColor"];
            // Copies the unfocused colors as they stand at construction, so focusing the box
            // changes neither border nor label color.
            this.FocusedBorderColor = this.BorderColor;
            this.FocusedLabelColor = this.LabelColor;
            this.BoxPadding = (Thickness)Xamarin.Forms.Application.Current.Resources["boxpadding"];
            this.Margin = (Thickness)Xamarin.Forms.Application.Current.Resources["boxmargin"];
        }
        /// <summary>
        /// Attached to SelectionChanged. It maps the selected index to its row and writes the row's
        /// resolved value to Data, ignoring index -1.
        /// </summary>
        private void AXPicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this.SelectedIndex >= 0)
            {
                var source = this.ItemsSource as List<pickeritem>;
                if (source != null)
                {
                    var data = source[this.SelectedIndex];
                    if (data != null)
                    {
                        Data = data.Data;
                    }
                }
            }
        }
        XPMemberInfo MemberInfo;
        bool bindingset = false;
        /// <summary>
        /// Builds the list at most once for a model with an Item. While Item is null it waits for
        /// the model to report Item.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            var dbviewmodel= this.BindingContext as Torravio.Mobile.ViewModels.DetailDataBaseViewModel;
            if (dbviewmodel != null && !bindingset)
            {
                this.SetBinding(InputTransparentProperty, "JeReadOnly");
                // The drop-down icon shows only while the model's JeEditovan is true.
                this.SetBinding(IsDropDownIconVisibleProperty, "JeEditovan");
                var binding = BindingObjectExtensions.GetBinding(this, DataProperty);

                if (binding != null)
                {
                    Xamarin.Forms.DependencyService.Get<Torravio.Mobile.Services.TorravioService>();
                    // Without an Item the list is built once the model's Item is set.
                    bindingset = dbviewmodel.Item != null;
                    if (!bindingset)
                    {
                        // Detaching first prevents duplicate subscriptions when setup repeats
                        // before Item is set.
                        dbviewmodel.PropertyChanged -= Dbviewmodel_PropertyChanged;
                        dbviewmodel.PropertyChanged += Dbviewmodel_PropertyChanged;
                    }
                    if (dbviewmodel.Item != null && binding != null)
                    {
                        // The binding path minus "Item." names the member in the Item's class
                        // metadata, so "Item.X" is looked up as "X".
                        MemberInfo = Framework.AXExtensionsCore.GetMemberInfo(dbviewmodel.Item.ClassInfo, binding.Path.Replace("Item.", ""));
                        if (MemberInfo != null)
                        {
                            var pickeritemtype = MemberInfo?.MemberType;
                            if (MemberInfo.ReferenceType != null)
                            {
                                var session = dbviewmodel.Item.Session;
                                // Reads only Oid and ThisString, in that column order, which is
                                // why rec[0] and rec[1] are cast as they are below.
                                var view = new DevExpress.Xpo.XPView(session, pickeritemtype);
                                view.AddProperty("Oid");
                                view.AddProperty("ThisString");
                                var l = new List<pickeritem>();
                                foreach (DevExpress.Xpo.ViewRecord rec in view)
                                {
                                    l.Add(new pickeritem(session, pickeritemtype) { Oid = (int)rec[0], ThisString = (string)rec[1] });
                                }
                                this.ItemsSource = l;
                                // Applies the Data value that may have arrived before the list
                                // existed.
                                SetValue();
                            }
                            else if (pickeritemtype != null && pickeritemtype.IsEnum)
                            {
                                var l = new List<pickeritem>();
                                // Enum rows use the value's integer as Oid and its name as display
                                // text.
                                foreach (var item in Enum.GetValues(pickeritemtype))
                                {
                                    l.Add(new pickeritem(pickeritemtype) { Oid = (int)item, ThisString = Enum.GetName(pickeritemtype, item) });
                                }
                                this.ItemsSource = l;
                                SetValue();
                            }
                        }
                    }
                }
            }
            base.OnBindingContextChanged();
        }

        private void Dbviewmodel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Handles the first Item change only, then reruns setup if this model is still the
            // context.
            if (e.PropertyName == "Item" && sender is Torravio.Mobile.ViewModels.DetailDataBaseViewModel model)
            {
                model.PropertyChanged -= Dbviewmodel_PropertyChanged;
                if (!bindingset && BindingContext == model)
                    OnBindingContextChanged();
            }
        }
        /// <summary>
        /// Selects the row whose Oid matches a DatovyObjekt's Oid or an int or enum Data value,
        /// with null when nothing matches.
        /// </summary>
        private void SetValue()
        {
            var source = this.ItemsSource as List<pickeritem>;
            if (source != null)
            {
                object data = Data as object;
                var memberdata = data as DatovyObjekt;
                if (memberdata != null)
                {
                    this.SelectedItem = source.FirstOrDefault(x => x.Oid == memberdata.Oid);
                }
                else if (Data is int || Data is Enum)
                {
                    this.SelectedItem = source.FirstOrDefault(x => x.Oid == (int)Data);
                }
            }
        }
    }
}
