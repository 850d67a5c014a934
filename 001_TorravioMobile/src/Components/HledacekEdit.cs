/*
 * A read-only DevExpress text editor that shows one reference member of the Item of a
 * DetailDataBaseViewModel. It finds that member through XPO class metadata, using the second
 * segment of its Text binding path. After that it listens to the view model's PropertyChanged and
 * the item's Changed events, so its start and clear icons follow whether the member holds a value
 * and whether JeEditovan is set. Tapping or focusing the editor starts a TorravioService search
 * for the member's reference type. The start icon opens the referenced object, and the clear icon
 * sets the member to null.
 */
namespace Torravio.Mobile.Components
{
    using Torravio.Mobile.Services;
    using Torravio.Mobile.ViewModels;
    using DevExpress.Xpo;
    using DevExpress.Xpo.Metadata;
    using Alvilia.Aplikace;
    using System;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.ComponentModel;
    using Xamarin.Forms;
    using DevExpress.XamarinForms.Editors;

    public class HledacekEdit : TextEdit
    {
        /// <summary>
        /// Stays null until a PersistentBase Item lets the binding path be resolved, so each
        /// handler checks it before use.
        /// </summary>
        private XPMemberInfo MemberInfo;
        private bool bindingset;
        public bool DetailAccessable
        {
            get
            {
                // The getter returns true only when the stored value is not a bool.
                object a = GetValue(DetailAccessableProperty);
                if (a is bool)
                {
                    return (bool)a;
                }
                return true;
            }
            set
            {
                SetValue(DetailAccessableProperty, value);
            }
        }

        private static void TextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }
        private static void DetailAccessablePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        protected override void OnBindingContextChanged()
        {
            if (this.BindingContext is DetailDataBaseViewModel bC)
            {
                bC.PropertyChanged += Model_PropertyChanged;
                // bindingset limits the subscriber registration and the member lookup to the first
                // binding context that has a Text binding. Later contexts only add a
                // PropertyChanged handler; without an Item yet, Model_PropertyChanged looks the
                // member up once Item is set.
                if (!bindingset && this.GetBinding(TextProperty) is Binding binding)
                {
                    DependencyService.Get<TorravioService>()?.AddSubscriber(this);
                    bindingset = true;

                    if (bC.Item is PersistentBase o)
                    {
                        // For a binding path "Item.Partner", Split gives "Item" and "Partner", and
                        // Skip(1) picks "Partner" as the member name looked up on the item's
                        // class.
                        var r = binding.Path.Split('.').Skip(1).FirstOrDefault();
                        MemberInfo = o.ClassInfo.FindMember(r);
                        if (MemberInfo is XPMemberInfo m)
                        {
                            // The item is subscribed only once a member is found, so Item_Changed
                            // always has a MemberInfo to compare against.
                            o.Changed += Item_Changed;
                            updateAccessability();
                        }
                    }
                }
            }

            base.OnBindingContextChanged();
        }

        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // This covers a first binding context whose Item was not yet a PersistentBase: the
            // member is resolved on the first later change that finds one, and then the icons are
            // refreshed on every change.
            if (MemberInfo == null && bindingset && this.BindingContext is DetailDataBaseViewModel bC && bC.Item is PersistentBase o && this.GetBinding(TextProperty) is Binding binding)
            {
                MemberInfo = o.ClassInfo.FindMember(binding.Path.Split('.').Skip(1).FirstOrDefault());
                if (MemberInfo != null)
                    o.Changed += Item_Changed;
            }
            updateAccessability();
        }

        private void Item_Changed(object sender, ObjectChangeEventArgs e)
        {
            // Only changes to the bound member refresh the icons; edits to other properties of the
            // item are ignored.
            if (e.PropertyName == MemberInfo?.Name)
            {
                updateAccessability();
            }
        }
        private void updateAccessability()
        {
            if (this.BindingContext is DetailDataBaseViewModel model)
            {
                if (model.Item is PersistentBase pB && MemberInfo is XPMemberInfo m)
                {
                    // A non-null value with JeEditovan true shows the start icon and an Always
                    // clear icon. A non-null value without editing shows only the start icon. Null
                    // hides both.
                    var jePrirazen = m.GetValue(pB) != null;
                    IsStartIconVisible = jePrirazen;
                    ClearIconVisibility = jePrirazen && model.JeEditovan ? IconVisibility.Always : IconVisibility.Never;
                }
            }
        }
        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
        }

        public HledacekEdit()
        {
            StartIcon = "info16.png";
            StartIconClicked += this.HledacekEdit_StartIconClicked;
            // Text is never typed in; a value can only be set from outside the editor or cleared
            // through the clear icon.
            IsReadOnly = true;
            Focused += HledacekEdit_Focused;
            ClearIconClicked += HledacekEdit_ClearIconClicked;
            TextChanged += HledacekEdit_TextChanged;

            var g = new TapGestureRecognizer();
            // Taps run the same search as focusing, because the editor is read-only.
            g.Tapped += async (s, e) =>
            {
                await Hledacek_Focused();
            };
            this.GestureRecognizers.Add(g);
        }

        private async void HledacekEdit_StartIconClicked(object sender, EventArgs e)
        {

            if (this.BindingContext is DetailDataBaseViewModel model)
            {
                if (model.Item is PersistentBase pB && DependencyService.Get<TorravioService>() is TorravioService appService)
                {
                    // Navigation needs a reference member whose current value is a DatovyObjekt;
                    // it goes by the runtime type and Oid of that value.
                    if (MemberInfo?.ReferenceType?.ClassType is Type t)
                    {
                        if (MemberInfo.GetValue(pB) is DatovyObjekt v)
                        {
                            await appService.GoToData(v.GetType(), v.Oid, null, null);
                        }
                    }
                }
            }
        }

        private void HledacekEdit_TextChanged(object sender, EventArgs e)
        {
            updateAccessability();
        }

        private void HledacekEdit_ClearIconClicked(object sender, HandledEventArgs e)
        {
            // The click is marked handled before the edit check, and the member is set to null
            // only while the model is being edited.
            e.Handled = true;
            if (this.BindingContext is DetailDataBaseViewModel model)
            {
                if (model.JeEditovan)
                {
                    MemberInfo?.SetValue(model.Item, null);
                }
            }
        }

        private async void HledacekEdit_Focused(object sender, FocusEventArgs e)
        {
            await Hledacek_Focused();
        }
        public string SearchView { get; set; }
        private async System.Threading.Tasks.Task Hledacek_Focused()
        {
            if (this.BindingContext is DetailDataBaseViewModel model)
            {
                if  (model.JeEditovan && MemberInfo is XPMemberInfo m)
                {
                    if (MemberInfo?.ReferenceType?.ClassType is Type t)
                    {
                        // The member name is stored on the model before the search for its
                        // reference type is awaited.
                        model.MemberBeingSearched = MemberInfo.Name;
                        await DependencyService.Get<TorravioService>()?.Search(t, null);
                    }
                }
            }
            // Unfocus runs on every path, including when no search starts, so the editor does not
            // keep focus and a later focus can fire again.
            this.Unfocus();
        }
        /// <summary>
        /// Defaults to false, and its change callback does nothing.
        /// </summary>
        public static readonly BindableProperty DetailAccessableProperty = BindableProperty.Create("DetailAccessable", typeof(bool), typeof(bool), false, propertyChanged: DetailAccessablePropertyChanged);
    }
}
