// Stand-in for DevExpress.XamarinForms.Editors: XAML namespace mapping of the editors.
[assembly: Xamarin.Forms.XmlnsDefinition("http://schemas.devexpress.com/xamarin/2014/forms/editors", "DevExpress.XamarinForms.Editors")]
