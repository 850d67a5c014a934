/*
 * Shows one member of a DetailDataBaseViewModel's Item as a read-only, tappable field with a
 * detail button. When the binding context arrives, updatebinding copies the control's own Text
 * binding path onto the inner Entry and resolves the member named by that path, which every later
 * action reads or writes through MemberInfo. Tapping the field searches for the member's reference
 * type while the model is being edited, a left swipe clears the member, and the detail button
 * opens the referenced object. Changes to the model, or to that member of Item, recompute whether
 * the detail button is visible.
 */
using Torravio.Mobile.Services;
using Torravio.Mobile.ViewModels;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using Alvilia.Aplikace;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Torravio.Mobile.Components
{
    public class Hledacek: StackLayout
    {
        #region Atributy

        /// <summary>
        /// Member of model.Item resolved from the Text binding path; it stays null until
        /// updatebinding succeeds, and each user of it guards against null.
        /// </summary>
        XPMemberInfo MemberInfo;
        /// <summary>
        /// Set once the binding has been wired; after that updatebinding does nothing, so the Entry
        /// binding and the Item.Changed handler are attached only once.
        /// </summary>
        bool bindingset = false;

        Xamarin.Forms.SwipeItemView siclear, sidetail, sisearch;


        #endregion
        #region Properties    

        public static readonly BindableProperty TextProperty =
            BindableProperty.Create("Text", typeof(string), typeof(string), null, BindingMode.OneWay, null, new BindableProperty.BindingPropertyChangedDelegate(TextPropertyChanged));


        public string Text
        {
            get { return ((string)GetValue(Hledacek.TextProperty))?.ToString(); }
            set { SetValue(Hledacek.TextProperty, value); }
        }

        public static readonly BindableProperty PlaceholderProperty =
               BindableProperty.Create("Placeholder", typeof(string), typeof(string), null, BindingMode.OneWay, null, new BindableProperty.BindingPropertyChangedDelegate(PlaceholderPropertyChanged));
        public string Placeholder
        {
            get { return ((string)GetValue(Hledacek.PlaceholderProperty))?.ToString(); }
            set { SetValue(Hledacek.PlaceholderProperty, value); }
        }
        public static readonly BindableProperty DetailAccessableProperty = BindableProperty.Create("DetailAccessable", typeof(bool), typeof(bool), false, BindingMode.OneWay, null, new BindableProperty.BindingPropertyChangedDelegate(DetailAccessablePropertyChanged));

        public bool DetailAccessable
        {

            // The registered default is false, so the true fallback is reached only if a non-bool
            // value is stored.
            get { return GetValue(DetailAccessableProperty) is bool b ? b : true; }
            set { SetValue(DetailAccessableProperty, value); }
        }
        private static void TextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }
        private static void PlaceholderPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var thrz = bindable as Hledacek;
            if (thrz != null)
            {
                // A null placeholder is ignored, leaving the Entry's previous placeholder in
                // place.
                string dowrite = newValue as string;
                if (dowrite != null)
                    thrz.Entry.Placeholder = dowrite;

            }
        }
        private static void DetailAccessablePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
        }
        Entry _entAtr;
        public Entry Entry
        {
            get { return _entAtr; }
            set
            {
                _entAtr = value;

            }
        }

        #endregion

        protected override void OnBindingContextChanged()
        {
            // Subscribes to the model before wiring, so if Item is still null now, the later Item
            // change notification retries the wiring through Model_PropertyChanged.
            if (BindingContext is DetailDataBaseViewModel model)
                model.PropertyChanged += Model_PropertyChanged;

            base.OnBindingContextChanged();
            updatebinding();
        }

        private void updatebinding()
        {
           
                if (BindingContext is DetailDataBaseViewModel model && model.Item != null && !bindingset)
                {

                    // Reads the binding placed on this control's Text, not on the Entry; without
                    // one no member is resolved and the control stays inert.
                    var bind = this.GetBinding(TextProperty);
                    if (bind != null)
                    {
                        // The Entry inherits the same binding context, so the same path shows the
                        // value this control's Text points at.
                        Entry.SetBinding(Entry.TextProperty, bind.Path);
                        TorravioService torravio = DependencyService.Get<TorravioService>();


                        bindingset = true;
                        if (bind != null)
                        {
                            // The member name is the second path segment: for a path
                            // Item.Customer, Split gives Item and Customer, and Skip(1) picks
                            // Customer; any deeper segments are ignored.
                            var pth = bind.Path.Split('.').Skip(1).FirstOrDefault();
                            MemberInfo = model.Item.ClassInfo.FindMember(pth);


                            var type = MemberInfo?.ReferenceType?.ClassType;

                            if (MemberInfo != null)
                            {
                                // Watches the persistent object so a change to this member updates
                                // the detail button's visibility.
                                model.Item.Changed += Item_Changed;
                                updateAccessability();
                            }

                        }
                    }

                }

          
        }
      
        private void Model_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {

            // Replacing Item retries the wiring; any other model property only recomputes
            // visibility.
            if (e.PropertyName == nameof(DetailDataBaseViewModel.Item))
                updatebinding();
            else
                updateAccessability();
        }

    
        private void Item_Changed(object sender, ObjectChangeEventArgs e)
        {
            // Reacts only to changes of the resolved member.
            if (e.PropertyName == MemberInfo?.Name)
                 
                updateAccessability();
        }
        private void updateAccessability()
        {
            if (BindingContext is DetailDataBaseViewModel model && model.Item != null && MemberInfo != null)
            {

                // The detail button shows only when the member holds a value and DetailAccessable
                // is true, so with the default false it stays hidden.
                Detail.IsVisible = MemberInfo.GetValue(model.Item) != null && DetailAccessable;
            }
        }
        private async void Detail_Clicked(object sender, EventArgs e)
        {
            // The button text doubles as the action key; with its initial detailimage text this
            // opens the referenced object.
            await akce(Detail.Text);

        }

        /// <summary>
        /// These glyph strings are both button texts and the keys akce compares its name against.
        /// </summary>
        string clearimage = "\uF057";
        string detailimage = "\uF054";
        string moreimage = "\uF142";
        /// <summary>
        /// Runs the action named by an icon string. For moreimage it first asks the user through an
        /// action sheet and recurses with the matching key; afterwards it continues with moreimage
        /// as name, which matches no later branch. The detail and clear actions run only when Item
        /// is set, the service resolves and the member has a reference class type.
        /// </summary>
        public async Task  akce(string name)
        {
            if (name == moreimage)
            {
                string vymaz = "vymaz";
                string detail = "detail";
                var vysl = await SupervisorMobile.ActionSheetAsync("Akce", "Zpět", null, null, detail, vymaz);
                if (vysl == vymaz)
                   await akce( clearimage);
                if (vysl == detail)
                   await akce( detailimage);
            }
            var mod = this.BindingContext;
            if (mod is DetailDataBaseViewModel model && model.Item != null)
            {

                TorravioService s = DependencyService.Get<TorravioService>();

                if (s != null)
                {
                    if (MemberInfo?.ReferenceType?.ClassType != null)
                    { 
                        if (name == detailimage)
                    {
                                // Navigation needs a DatovyObjekt, whose runtime type and Oid go
                                // to GoToData; a null or other value does nothing.
                                if (MemberInfo.GetValue(model.Item) is DatovyObjekt Data)
                                    await s.GoToData(Data.GetType(), Data.Oid);

                        }
                        // Clearing writes null straight into the member of Item.
                        if (clearimage == name)

                            MemberInfo?.SetValue(model.Item, null);

                    }
                }
            }
        }

        protected override void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            base.OnPropertyChanged(propertyName);
        }


        /// <summary>
        /// Builds the visible parts: the Entry and the Detail button side by side, with a tap
        /// starting the search and a left swipe clearing the member.
        /// </summary>
        public Hledacek()
        {
            this.Orientation = StackOrientation.Horizontal;

            var swview = new SwipeView()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions= LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
            };

            var contentView = new StackLayout()    {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
            };

            // InputTransparent lets taps pass through to the layout's tap recognizer instead of
            // opening the keyboard.
            Entry = new Entry()
            {
                Text=this.Text==null?" ":this.Text,
                Placeholder = Placeholder,
                InputTransparent = true,
                IsSpellCheckEnabled = false,
                HorizontalOptions= LayoutOptions.FillAndExpand,


            };
            Grid.SetRowSpan(Entry, 2);
            Grid.SetColumnSpan(Entry, 2);

            this.Children.Add(Entry);
            Clear = new Button()
            {
                BackgroundColor = Color.Transparent,
                Text = clearimage,
                IsVisible = false,
                Visual = VisualMarker.Default,
                FontSize = 12,
                FontFamily = AppShell.AwesomeFontFamilySolid,
                TextColor = Color.DimGray,
                HorizontalOptions=LayoutOptions.FillAndExpand,
                VerticalOptions= LayoutOptions.FillAndExpand,
                Padding=0,
                Margin=0
            };

            Clear.Clicked += Clear_Clicked;
            Grid.SetColumn(Clear, 1);
            siclear = new Xamarin.Forms.SwipeItemView() { Content = new Grid() { WidthRequest = 50, Children = { new Label() { FontSize = Entry.FontSize + 2, TextColor = AppShell.RedColor, HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center, FontFamily = AppShell.AwesomeFontFamilySolid, Text = "\uF55A" } } } };

            sidetail = new Xamarin.Forms.SwipeItemView()
            { Content = new Grid() { WidthRequest = 50, Children = { new Label() { FontSize = Entry.FontSize + 2, TextColor = AppShell.PrimaryColor, HorizontalOptions=LayoutOptions.Center, VerticalOptions=LayoutOptions.Center, FontFamily= AppShell.AwesomeFontFamilySolid, Text = "\uF05A" } } } };
            siclear.Invoked += Siclear_Invoked;
            sidetail.Invoked += Sidetail_Invoked;

            swview.RightItems = new Xamarin.Forms.SwipeItems(new SwipeItemView[] { siclear }) { Mode = SwipeMode.Execute };

            Detail = new AXLabelButton
            {
                BackgroundColor = Color.Transparent,
                Text = detailimage,
                Visual = VisualMarker.Default,
                FontSize = 15,
                WidthRequest=30,
                HorizontalTextAlignment=TextAlignment.Center,
                Margin=0,
                HorizontalOptions=LayoutOptions.End,
                FontFamily = AppShell.AwesomeFontFamilySolid,
                TextColor = Color.DimGray,           
            };
            Detail.ItemTapped += Detail_Clicked;
            // Hidden until updateAccessability finds a value in the member.
            Detail.IsVisible = false;
            Detail.IsEnabled = true;
            Detail.Margin = 4;
            this.Children.Add(Detail);

            this.GestureRecognizers.Add(new TapGestureRecognizer() { Command = new Command(async () => await Hledacek_Focused()) });
            // The swipe goes through akce, so it clears only when the member has a reference class
            // type.
            this.GestureRecognizers.Add(new SwipeGestureRecognizer() { Direction = SwipeDirection.Left, Command = new Command(async () => await akce(clearimage)) });
        }
        private void Swipe_CloseRequested(object sender, EventArgs e)
        {

        }

        private async void Sidetail_Invoked(object sender, EventArgs e)
        {
            await akce(detailimage);
        }

        private async void Siclear_Invoked(object sender, EventArgs e)
        {
            await akce(clearimage);
        }

        private void Clear_Clicked(object sender, EventArgs e)
        {
            // Unlike the clear action in akce, this clears the member without checking that it has
            // a reference class type or that the service resolves.
            if (this.BindingContext is DetailDataBaseViewModel model && model.Item != null)
            {
                {
                    MemberInfo?.SetValue(model.Item, null);
                }
            }
        }
        public string SearchView{ get; set; }
        public AXLabelButton Detail { get; set; }
        public Button Clear { get; set; }

        /// <summary>
        /// Searches only while the model is being edited and the member has a reference class type;
        /// the member name is stored in MemberBeingSearched before the search is awaited.
        /// </summary>
        async Task Hledacek_Focused()
        { 
            var model = this.BindingContext as DetailDataBaseViewModel;
            if (model != null)
                if (model.JeEditovan)
                    if (MemberInfo != null)
                {
                        var type = MemberInfo?.ReferenceType?.ClassType;
                        if (type != null)
                        {
                            model.MemberBeingSearched =MemberInfo.Name;
                            await DependencyService.Get<TorravioService>()?.Search(type, null);
                    }
                    }
                
            
            // Runs whatever the nested checks decide, after any search finishes, so the control
            // drops focus after each tap.
            Unfocus();
            }

        }
    }
