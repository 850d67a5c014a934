// Stand-in for DevExpress.XtraReports.Parameters (DevExpress isn't served): report parameters with their
// values and look-up settings, kept as the code sets them.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace DevExpress.XtraReports.Parameters
{
    public class Parameter : Component
    {
        public string Name { get; set; } = "";
        public string Description { get; set; } = "";
        public Type Type { get; set; } = typeof(string);
        public object Value { get; set; }
        public bool Visible { get; set; } = true;
        public LookUpSettings LookUpSettings { get; set; }
        public object Tag { get; set; }
    }

    public class ParameterCollection : Collection<Parameter>
    {
        public Parameter this[string name] => this.FirstOrDefault(p => p.Name == name);

        public void AddRange(Parameter[] parameters) { foreach (var p in parameters) Add(p); }
    }

    public abstract class LookUpSettings
    {
        public string FilterString { get; set; } = "";
    }

    public class DynamicListLookUpSettings : LookUpSettings
    {
        public object DataSource { get; set; }
        public string DataMember { get; set; } = "";
        public string ValueMember { get; set; } = "";
        public string DisplayMember { get; set; } = "";
    }
}
