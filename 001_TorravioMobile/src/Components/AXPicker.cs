/*
 * A Xamarin.Forms picker that edits a reference or enum member of the detail model's Item through
 * a two-way Data property. When the binding context becomes a DetailDataBaseViewModel with a Data
 * binding, it resolves the bound member's metadata. It then fills ItemsSource with pickeritem
 * rows, taken either from the XPO session (Oid and ThisString) or from the enum's values, and
 * selects the row matching Data. Picking a row writes that row's value back to Data, and a later
 * change of Data reselects the row. If the model has no Item yet, the setup reruns once the
 * model's Item changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Xamarin.Forms;

namespace Torravio.Mobile.Components
{
    using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
    public class AXPicker : Xamarin.Forms.Picker
    {
        /// <summary>
        /// Two-way by default, so a row picked here flows back to the bound Item member without
        /// setting Mode on the binding.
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
        /// Forwards every Data change to SetValue so the visible selection follows the bound value.
        /// </summary>
        static void DataPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var self = bindable as AXPicker;
            if (self != null)
            {
                self.SetValue();
            }
        }
        public AXPicker()
        {
            // Rows are shown by ThisString, the same column read from the database view below.
            this.ItemDisplayBinding = new Binding("ThisString");
            this.SelectedIndexChanged += AXPicker_SelectedIndexChanged;
            // On iOS the selection is committed only when the user finishes with the picker, so
            // SelectedIndexChanged fires once per choice rather than on each wheel step.
            this.On<Xamarin.Forms.PlatformConfiguration.iOS>().SetUpdateMode(UpdateMode.WhenFinished);
        }
        /// <summary>
        /// Maps the chosen index to its row and copies the row's resolved object or enum value into
        /// Data. Index -1 and lists of another type are ignored.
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
        DevExpress.Xpo.Metadata.XPMemberInfo MemberInfo;
        /// <summary>
        /// Becomes true once the list has been built for a model with an Item, after which context
        /// changes skip setup entirely.
        /// </summary>
        bool bindingset = false;
        /// <summary>
        /// Setup runs only while the context is a DetailDataBaseViewModel and bindingset is false.
        /// The base handling runs in every case.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            var dbviewmodel = this.BindingContext as Torravio.Mobile.ViewModels.DetailDataBaseViewModel;
            if (dbviewmodel != null && !bindingset)
            {
                // Touch input is blocked while the model's JeReadOnly is true.
                this.SetBinding(InputTransparentProperty, "JeReadOnly");
                var binding = BindingObjectExtensions.GetBinding(this, DataProperty);

                if (binding != null)
                {
                    Xamarin.Forms.DependencyService.Get<Torravio.Mobile.Services.TorravioService>();
                    // Set once a Data binding exists and the model has an Item, so later context
                    // changes never reload the list; without an Item the list is built once it is set.
                    bindingset = dbviewmodel.Item != null;
                    if (!bindingset)
                    {
                        // Removing before adding keeps a single subscription even if setup repeats
                        // while Item is still null.
                        dbviewmodel.PropertyChanged -= Dbviewmodel_PropertyChanged;
                        dbviewmodel.PropertyChanged += Dbviewmodel_PropertyChanged;
                    }
                    if (dbviewmodel.Item != null && binding != null)
                    {
                        // Strips the "Item." prefix so the path is resolved against the Item's
                        // class metadata. For example, "Item.X" becomes "X".
                        MemberInfo = Framework.AXExtensionsCore.GetMemberInfo(dbviewmodel.Item.ClassInfo, binding.Path.Replace("Item.", ""));
                        if (MemberInfo != null)
                        {
                            var pickeritemtype = MemberInfo?.MemberType;
                            // A non-null ReferenceType marks a member pointing to another
                            // persistent class, so the choices are all objects of that class.
                            if (MemberInfo.ReferenceType != null)
                            {
                                var session = dbviewmodel.Item.Session;
                                // Only the Oid and ThisString columns are loaded. Each row keeps
                                // the session so that its object is fetched by key only when it is
                                // picked.
                                var view = new DevExpress.Xpo.XPView(session, pickeritemtype);
                                view.AddProperty("Oid");
                                view.AddProperty("ThisString");
                                var l = new List<pickeritem>();
                                foreach (DevExpress.Xpo.ViewRecord rec in view)
                                {
                                    // rec[0] and rec[1] follow the AddProperty order above: Oid
                                    // first, then ThisString.
                                    l.Add(new pickeritem(session, pickeritemtype) { Oid = (int)rec[0], ThisString = (string)rec[1] });
                                }
                                this.ItemsSource = l;
                                // Reselects the current Data, because its change callback may have
                                // run before ItemsSource existed.
                                SetValue();
                            }


                            else if (pickeritemtype != null && pickeritemtype.IsEnum)
                            {
                                var l = new List<pickeritem>();
                                // Each enum value becomes a row with its integer as Oid and its
                                // name as text. For an enum {A = 1, B = 2}, the rows are (1, "A")
                                // and (2, "B").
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
            // Reacts once to Item being set. It unsubscribes first, then reruns setup only if this
            // model is still the context and setup has not finished.
            if (e.PropertyName == "Item" && sender is Torravio.Mobile.ViewModels.DetailDataBaseViewModel model)
            {
                model.PropertyChanged -= Dbviewmodel_PropertyChanged;
                if (!bindingset && BindingContext == model)
                    OnBindingContextChanged();
            }
        }
        /// <summary>
        /// Selects the row whose Oid equals the Oid of a DatovyObjekt, or an int or enum value. No
        /// match selects null. Any other Data type, or a missing list, leaves the selection
        /// unchanged.
        /// </summary>
        private void SetValue()
        {
            var source = this.ItemsSource as List<pickeritem>;
            if (source != null)
            {
                object data = Data as object;
                var memberdata = data as Alvilia.Aplikace.DatovyObjekt;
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

    /// <summary>
    /// A picker row holding an Oid, display text and the type needed to turn the Oid back into an
    /// enum value or a persistent object on demand.
    /// </summary>
    public class pickeritem
    {
        DevExpress.Xpo.Session Session;
        
        public pickeritem (Type dataType)
        {
            this.DataType = dataType;
        }
        public pickeritem(DevExpress.Xpo.Session session, Type dataType)
        {
            this.Session = session;
            this.DataType = dataType;
        }
        private object _Data;
        public object Data
        {
            get
            {
                // Rows built without a session are enum rows. The value whose integer equals Oid
                // is returned, so Oid 2 yields the member with value 2.
                if (Session == null && DataType.IsEnum)
                {
                    foreach (var en in Enum.GetValues(DataType))
                    {
                        if ((int)en == Oid)
                        {
                            return en;
                        }
                    }
                }
                // Object rows load their object by key on the first read and reuse it afterwards.
                if (_Data == null)
                    _Data = this.Session.GetObjectByKey(DataType, this.Oid);
                return _Data;
            }
        }
        public int Oid { get; set; }
        public string ThisString { get; set; }
        public Type DataType { get; set; }
        public override string ToString()
        {
            return this.ThisString;
        }
    }
}
