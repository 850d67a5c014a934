/*
 * Attribute that tags a data class with a display name and an optional sort order; Modul has no
 * constructor parameter and can only be set as a named argument.
 */
using System;
using DevExpress.Data.Filtering;


namespace Alvilia.Aplikace
{
    public class DataInfoAttribute : System.Attribute
    {
        public DataInfoAttribute(string nazev)
        {
            DisplayName = nazev;
        }
        public DataInfoAttribute(string nazev, int dataSortOrder)
        {
            DisplayName = nazev;
            DataSortOrder = dataSortOrder;
        }

        public string DisplayName;
        public int DataSortOrder;
        public ModulEnum Modul;
    }
}
