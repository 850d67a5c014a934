/*
 * Shows a display-only lookup field for one reference property of the item held by a
 * DetailDataBaseViewModel. A TextEdit spans three grid columns and ignores input, so taps fall
 * through to three BoxViews beneath it. The wide first column opens a search for the referenced
 * class, the second clears the value and the third navigates to the referenced object. When the
 * binding context is set, the path bound to Text is copied onto the editor, and its second segment
 * is resolved to an XPO member of the item that then drives all three actions. Change events from
 * the view model and from the item recompute column width and icon visibility through
 * updateAccessability.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DevExpress.XamarinForms.Editors;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using Xamarin.Forms;
using static Torravio.Mobile.AppShell;
using Torravio.Mobile.ViewModels;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Torravio.Mobile.Services;
using Alvilia.Aplikace;

namespace Torravio.Mobile.Components
{
    /// <summary>
    /// The constructor fixes the layout: column 0 takes the remaining width, and columns 1 and 2
    /// are 40 units each unless updateAccessability collapses the last one.
    /// </summary>
    public class Hledacek2 : Grid
    {
        /// <summary>
        /// Text mainly carries a binding whose path is reused for Entry. Its change callback does
        /// nothing, so the editor shows the value through that copied binding rather than through
        /// this property.
        /// </summary>
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(
                propertyName: nameof(Text),
                 returnType: typeof(string),
                declaringType: typeof(string),
                defaultValue: null,
                propertyChanged: TextPropertyChanged);

        /// <summary>
        /// PlaceholderPropertyChanged pushes new values into Entry.LabelText; a null or non-string
        /// value is ignored and the previous label stays.
        /// </summary>
        public static readonly BindableProperty PlaceholderProperty =
            BindableProperty.Create(
                propertyName: nameof(Placeholder),
                 returnType: typeof(string),
                declaringType: typeof(string),
                defaultValue: null,
                propertyChanged: PlaceholderPropertyChanged);

        /// <summary>
        /// IconPropertyChanged pushes new values into Entry.StartIcon; a null value is ignored and
        /// the previous icon stays.
        /// </summary>
        public static readonly BindableProperty IconProperty =
            BindableProperty.Create(
                propertyName: nameof(Icon),
                 returnType: typeof(ImageSource),
                declaringType: typeof(ImageSource),
                defaultValue: null,
                propertyChanged: IconPropertyChanged);

        public static readonly BindableProperty DetailAccessableProperty =
            BindableProperty.Create(
                propertyName: nameof(DetailAccessable),
                 returnType: typeof(bool),
                declaringType: typeof(bool),
                defaultValue: false,
                propertyChanged: DetailAccessablePropertyChanged);

        /// <summary>
        /// This is the XPO member of the bound item named by the second segment of the Text binding
        /// path. It stays null until both a binding and a non-null Item exist. While it is null,
        /// search and navigation do nothing, and Clear still asks for confirmation but writes
        /// nothing.
        /// </summary>
        private XPMemberInfo MemberInfo;
        /// <summary>
        /// Set once the Text binding has been copied to Entry, so later context changes do not copy
        /// it again. Model_PropertyChanged also requires it before resolving MemberInfo.
        /// </summary>
        private bool bindingset = false;

        public string Text
        {
            get { return GetValue(TextProperty)?.ToString(); }
            set { SetValue(TextProperty, value); }
        }

        public bool DetailAccessable
        {
            get
            {
                // Falls back to true whenever the stored value is not a bool.
                var x = GetValue(DetailAccessableProperty);
                if (x is bool)
                    return (bool)x;
                return true;
            }
            set { SetValue(DetailAccessableProperty, value); }
        }


        private static void TextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }

        private static void PlaceholderPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is Hledacek2 view)
            {
                if (newValue is string stringValue)
                {
                    view.Entry.LabelText = stringValue;
                }
            }
        }

        private static void IconPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is Hledacek2 view)
            {
                if (newValue is ImageSource stringValue)
                {
                    view.Entry.StartIcon = stringValue;
                }
            }
        }

        private static void DetailAccessablePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }
        /// <summary>
        /// Only a DetailDataBaseViewModel context is handled; any other context just reaches the
        /// base call.
        /// </summary>
        protected override void OnBindingContextChanged()
        {
            if (BindingContext is DetailDataBaseViewModel viewModel )
            { 
                // Every view-model property change reruns updateAccessability, and if Item is
                // still null now, Model_PropertyChanged can resolve MemberInfo later.
                viewModel.PropertyChanged += Model_PropertyChanged;
                if (!bindingset)
                {
                    var binding = this.GetBinding(TextProperty);
                    if (binding != null)
                    {
                        var appService = DependencyService.Get<TorravioService>();
                        // Entry inherits this view's BindingContext, so the same path resolves
                        // against the same view model and the editor shows the bound value.
                        Entry.SetBinding(TextEdit.TextProperty, binding.Path, BindingMode.Default);
                        bindingset = true;
                        // MemberInfo and the Item.Changed handler are set up here if Item is
                        // already non-null, else by Model_PropertyChanged once Item is set.
                        if (viewModel.Item != null && binding != null)
                        {
                            // Example: the path Item.Customer splits into Item and Customer, so
                            // Customer is looked up; for Item.A.B only A is used.
                            var propertyname = binding.Path.Split('.').Skip(1).FirstOrDefault();
                            MemberInfo = viewModel.Item.ClassInfo.FindMember(propertyname);
                            var referenceClass = MemberInfo?.ReferenceType?.ClassType;
                            if (MemberInfo != null)
                            {
                                // Item.Changed is subscribed only when the member exists, because
                                // Item_Changed compares each change against its name.
                                viewModel.Item.Changed += Item_Changed;
                                updateAccessability();
                            }
                        }
                    }
                }
            }

            base.OnBindingContextChanged();
        }

        /// <summary>
        /// Runs for every view-model property. The first branch resolves MemberInfo once, on the
        /// first change after Item becomes non-null, in the same way as OnBindingContextChanged;
        /// after that only the refresh runs.
        /// </summary>
        private void Model_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (MemberInfo == null && bindingset && BindingContext is DetailDataBaseViewModel viewModel && viewModel.Item != null)
            {
                var binding = this.GetBinding(TextProperty);
                if (binding != null)
                {
                    var propertyname = binding.Path.Split('.').Skip(1).FirstOrDefault();
                    MemberInfo = viewModel.Item.ClassInfo.FindMember(propertyname);
                    if (MemberInfo != null)
                        viewModel.Item.Changed += Item_Changed;
                }
            }
            updateAccessability();
        }

        private void Item_Changed(object sender, ObjectChangeEventArgs e)
        {
            // Item raises Changed for all of its properties; only a change to the bound member
            // refreshes the layout.
            if (e.PropertyName == MemberInfo?.Name)
            {
                updateAccessability();
            }
        }

        private void updateAccessability()
        {
            // Needs the view model, its Item and MemberInfo; without them the layout stays as the
            // constructor built it.
            if (BindingContext is DetailDataBaseViewModel viewModel && viewModel.Item != null && MemberInfo != null)
            {
                // The last column holds the navigation tap area. While the view model is being
                // edited it is 0 wide, so navigation can't be tapped and Entry narrows by 40
                // units; otherwise it is 40.
                ColumnDefinitions.Last().Width = viewModel.JeEditovan ? 0 : 40;
                var objecthasvalue = MemberInfo.GetValue(viewModel.Item) != null;
                // The end icon shows only for a read-only view model whose member holds a value:
                // read-only with a reference set gives true, and read-only with null gives false.
                Entry.IsEndIconVisible = viewModel.JeReadOnly & objecthasvalue;
                // When a non-null value is being edited the clear icon is always shown; in any
                // other case the editor's Auto rule applies.
                Entry.ClearIconVisibility = objecthasvalue && viewModel.JeEditovan ? IconVisibility.Always : IconVisibility.Auto;
            }
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
        }
        public string Placeholder
        {
            get { return GetValue(PlaceholderProperty)?.ToString(); }
            set { SetValue(PlaceholderProperty, value); }
        }

        public ImageSource Icon
        {
            get { return GetValue(IconProperty) as ImageSource; }
            set { SetValue(IconProperty, value); }
        }
        public TextEdit Entry { get; set; }
        public BoxView TextArea { get; set; }
        public BoxView TextArea2 { get; set; }
        public BoxView TextArea3 { get; set; }
        /// <summary>
        /// The tap zones are added before Entry, so Entry lies over them. Its InputTransparent
        /// setting passes each tap to the BoxView of the column tapped.
        /// </summary>
        public Hledacek2()
        {
            ColumnSpacing = 0;
            this.ColumnDefinitions.Add(new ColumnDefinition());
            this.ColumnDefinitions.Add(new ColumnDefinition { Width = 40 });
            this.ColumnDefinitions.Add(new ColumnDefinition { Width = 40 });
            TextArea = new BoxView();
            TextArea.HorizontalOptions = LayoutOptions.FillAndExpand;
            Grid.SetColumn(TextArea, 0);
            this.Children.Add(TextArea);
            // Taps in the wide first column start the search.
            var stgesture = new TapGestureRecognizer();
            stgesture.Tapped += async (s, e) =>
            {
                await Hledacek_Focused();
            };
            TextArea.GestureRecognizers.Add(stgesture);
            TextArea2 = new BoxView();
            TextArea2.HorizontalOptions = LayoutOptions.FillAndExpand;
            Grid.SetColumn(TextArea2, 1);
            this.Children.Add(TextArea2);
            var stgesture2 = new TapGestureRecognizer();

            // Taps in the 40-unit middle column clear the value.
            stgesture2.Tapped += async (s, e) =>
            {
                await Clear();
            };
            TextArea2.GestureRecognizers.Add(stgesture2);
            TextArea3 = new BoxView();
            TextArea3.HorizontalOptions = LayoutOptions.FillAndExpand;
            Grid.SetColumn(TextArea3, 2);
            this.Children.Add(TextArea3);
            var stgesture3 = new TapGestureRecognizer();

            // Taps in the last column navigate to the referenced object.
            stgesture3.Tapped += async (s, e) =>
            {
                await gotodata();
            };
            TextArea3.GestureRecognizers.Add(stgesture3);
            Entry = new TextEdit();
            var startIcon = new FontImageSource()
            {
                Glyph = "\uf0da",
                Size = 20,
                FontFamily = AwesomeFontFamilySolid
            };
            // The glyph sits at the end of the editor, above the navigation column;
            // updateAccessability decides when it is visible.
            Entry.EndIcon = startIcon;
            Entry.IsLabelFloating = false;
            // The editor is display-only: values are chosen through search and removed through
            // Clear.
            Entry.IsReadOnly = true;
            Entry.ClearIconClicked += HledacekEdit_ClearIconClicked;
            // At construction Text still has its default null, so the editor starts with a single
            // space until the copied binding supplies a value.
            Entry.Text = this.Text??" ";
            // Placeholder is also null here; PlaceholderPropertyChanged sets the label later.
            Entry.LabelText = Placeholder;
            Entry.InputTransparent = true;
            Entry.HorizontalOptions= LayoutOptions.FillAndExpand;
            // These resources are cast directly, so each key must exist in the application
            // resources with the expected type.
            Entry.BoxMode = (BoxMode)Application.Current.Resources["boxmode"];
            Entry.TextFontSize = (double)Application.Current.Resources["NormalTextSize"];
            Entry.BoxPadding = (Thickness)Application.Current.Resources["boxpadding"];
            Entry.Margin = (Thickness)Application.Current.Resources["boxmargin"];
            Entry.BackgroundColor = (Color)Application.Current.Resources["TextBackgroudColor"];
            // Copying the normal colours into the focused ones keeps the look unchanged on focus.
            Entry.FocusedBorderColor = Entry.BorderColor;
            Entry.FocusedLabelColor = Entry.LabelColor;
            // This replaces the boxpadding resource value assigned above.
            Entry.BoxPadding = new Thickness(10);
            Grid.SetColumn(Entry, 0);
            Grid.SetColumnSpan(Entry, 3);

            this.Children.Add(Entry);
        }

        private async void HledacekEdit_StartIconClicked(object sender, EventArgs e)
        {
            await gotodata();
        }

        /// <summary>
        /// Navigates only for a reference member whose current value is a DatovyObjekt; a null
        /// value or another type does nothing. The service receives the object's runtime type and
        /// its Oid.
        /// </summary>
        private async Task gotodata()
        {
            if (this.BindingContext is DetailDataBaseViewModel viewModel && viewModel.Item != null)
            {
                var appService = DependencyService.Get<TorravioService>();
                if (appService != null)
                {
                    if (MemberInfo?.ReferenceType?.ClassType != null)
                    {
                        var objStored = MemberInfo.GetValue(viewModel.Item) as DatovyObjekt;
                        if (objStored != null )
                        {
                            await appService.GoToData(objStored.GetType(), objStored.Oid);
                        }
                    }
                }
            }
        }

        private void HledacekEdit_TextChanged(object sender, EventArgs e)
        {
            updateAccessability();
        }

        private async void HledacekEdit_ClearIconClicked(object sender, HandledEventArgs e)
        {
            // The handler returns to the editor at its first await, so Handled must be set before
            // then to be seen.
            e.Handled = true;
            if (await SupervisorMobile.ConfirmAsync("Přejete si opravdu vymazat hodnotu?"))
            {
                Clear();
            }
        }

        /// <summary>
        /// Writes null to the bound member only after confirmation and only while the view model is
        /// being edited. Declining, a read-only view model or a null MemberInfo leaves the value as
        /// it is.
        /// </summary>
        private async Task Clear()
        {
            if (await SupervisorMobile.ConfirmAsync("Přejete si opravdu vymazat hodnotu?"))
            {
                if (this.BindingContext is DetailDataBaseViewModel viewModel && viewModel.JeEditovan)
                {
                    MemberInfo?.SetValue(viewModel.Item, null);
                }
            }
        }
        public string SearchView { get; set; }
        /// <summary>
        /// Search starts only while editing and only for a member that references another class.
        /// The member name is stored in MemberBeingSearched before Search is called, so it is
        /// already set when Search runs.
        /// </summary>
        private async Task Hledacek_Focused()
        {
            if (this.BindingContext is DetailDataBaseViewModel viewModel && viewModel.JeEditovan)
            {
                if (MemberInfo != null)
                {
                    var referenceClass = MemberInfo?.ReferenceType?.ClassType;
                    if (referenceClass != null)
                    {
                        viewModel.MemberBeingSearched = MemberInfo.Name;
                        var appService = DependencyService.Get<TorravioService>();
                        await appService?.Search(referenceClass);
                    }
                }
            }
            // Unfocus runs in every case, including when no search was started.
            this.Unfocus();
        }

    }
}
