// Stand-in for DevExpress.XamarinForms.Grid: XAML namespace mapping of the data grid.
[assembly: Xamarin.Forms.XmlnsDefinition("http://schemas.devexpress.com/xamarin/2014/forms/datagrid", "DevExpress.XamarinForms.DataGrid")]
