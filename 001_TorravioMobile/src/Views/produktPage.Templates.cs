using Xamarin.Forms;

namespace Torravio.Mobile.Views
{
    /// <summary>
    /// The cell templates of the grids that InitializeComponent (produktPage.Komponenty.xaml.cs) builds:
    /// a cell's binding context holds its row under Item, one of the rows ProduktViewModel loads (Zustatky,
    /// Pohyby, Serie).
    /// </summary>
    public partial class produktPage
    {
        private class RowTemplate
        {
            internal object[] parentValues;
            internal produktPage root;
            private readonly string[] paths;

            protected RowTemplate(params string[] paths)
            {
                this.paths = paths;
            }

            /// <summary>One label a path, the first in bold.</summary>
            internal virtual object LoadDataTemplate()
            {
                var layout = new StackLayout { Spacing = 0 };
                foreach (var path in paths)
                {
                    var label = new Label { FontAttributes = layout.Children.Count == 0 ? FontAttributes.Bold : FontAttributes.None };
                    label.SetBinding(Label.TextProperty, path);
                    layout.Children.Add(label);
                }
                return layout;
            }
        }

        private sealed class ZustatkyDisplayTemplate : RowTemplate
        {
            public ZustatkyDisplayTemplate() : base("Item.Sklad", "Item.K_dispozici", "Item.Lokace") { }
        }

        private sealed class PohybyDisplayTemplate : RowTemplate
        {
            public PohybyDisplayTemplate() : base("Item.DokladDatum", "Item.Ks", "Item.Sklad", "Item.Zakazka") { }

            /// <summary>The quantity in the colour of the movement's side.</summary>
            internal override object LoadDataTemplate()
            {
                var layout = (StackLayout)base.LoadDataTemplate();
                layout.Children[1].SetBinding(Label.TextColorProperty, "Item.StranaColor");
                return layout;
            }
        }

        private sealed class SerieDisplayTemplate : RowTemplate
        {
            public SerieDisplayTemplate() : base("Item.Cislo", "Item.IntEAN", "Item.C_L_Dispozici", "Item.Lokace") { }
        }
    }
}
