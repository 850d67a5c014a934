// Stand-in helper of the DevExpress.XamarinForms.Grid stand-in: reads a dotted field path ("Produkt.Nazev") of a row.
using System.Reflection;

namespace DevExpress.XamarinForms.DataGrid
{
    static class FieldValue
    {
        public static object Get(object item, string path)
        {
            if (item == null || string.IsNullOrEmpty(path)) return null;
            object current = item;
            foreach (var name in path.Split('.'))
            {
                if (current == null) return null;
                var prop = current.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                if (prop == null || prop.GetIndexParameters().Length > 0) return null;
                current = prop.GetValue(current);
            }
            return current;
        }
    }
}
