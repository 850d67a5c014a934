// Stand-in for DevExpress XPO (not served here): XPView, a list of records computed from the objects
// that fit a criteria: one record per object, or per group when properties group, with top-level
// aggregates ("Sum([Castka])", "Count()") over each group.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    public class ViewProperty
    {
        public ViewProperty() { }

        public ViewProperty(string name, SortDirection sorting, CriteriaOperator property, bool group, bool fetch)
        {
            Name = name;
            Sorting = sorting;
            Property = property;
            Group = group;
            Fetch = fetch;
        }

        public ViewProperty(string name, SortDirection sorting, string property, bool group, bool fetch)
            : this(name, sorting, CriteriaOperator.Parse(property), group, fetch) { }

        public string Name { get; set; }
        public SortDirection Sorting { get; set; }
        public CriteriaOperator Property { get; set; }
        public bool Group { get; set; }
        public bool Fetch { get; set; } = true;
    }

    public class ViewPropertiesCollection : CollectionBase
    {
        private readonly XPView view;

        internal ViewPropertiesCollection(XPView view) { this.view = view; }

        public ViewProperty this[int index] => (ViewProperty)List[index];

        public ViewProperty this[string name] => List.Cast<ViewProperty>().FirstOrDefault(p => p.Name == name);

        public ViewProperty this[CriteriaOperator expression] =>
            List.Cast<ViewProperty>().FirstOrDefault(p => Equals(CriteriaOperator.ToString(p.Property), CriteriaOperator.ToString(expression)));

        public int Add(ViewProperty property) => List.Add(property);

        public void AddRange(ViewProperty[] properties)
        {
            foreach (var p in properties) Add(p);
        }

        public void Remove(ViewProperty property) => List.Remove(property);

        public int IndexOf(ViewProperty property) => List.IndexOf(property);

        protected override void OnClearComplete() => view.Reset();
        protected override void OnInsertComplete(int index, object value) => view.Reset();
        protected override void OnRemoveComplete(int index, object value) => view.Reset();
    }

    public class ViewRecord
    {
        private readonly object[] values;
        private readonly object theObject;

        internal ViewRecord(XPView view, object[] values, object theObject)
        {
            View = view;
            this.values = values;
            this.theObject = theObject;
        }

        public XPView View { get; }

        public object this[int index] => values[index];

        public object this[string name]
        {
            get
            {
                int i = View.Properties.IndexOf(View.Properties[name]);
                return i < 0 ? null : values[i];
            }
        }

        public object this[CriteriaOperator expression]
        {
            get
            {
                int i = View.Properties.IndexOf(View.Properties[expression]);
                return i < 0 ? null : values[i];
            }
        }

        /// <summary>The object of the record (null for a grouped record).</summary>
        public object GetObject() => theObject;
    }

    public class XPView : IList, ITypedList, IDisposable
    {
        private List<ViewRecord> records;
        private CriteriaOperator criteria;

        public XPView(Session session, Type objType) : this(session, session.GetClassInfo(objType)) { }

        public XPView(Session session, XPClassInfo objClassInfo)
        {
            Session = session;
            ObjectClassInfo = objClassInfo;
            Properties = new ViewPropertiesCollection(this);
        }

        public XPView(Session session, Type objType, string properties, CriteriaOperator criteria) : this(session, objType)
        {
            foreach (var p in (properties ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                AddProperty(p.Trim());
            this.criteria = criteria;
        }

        /// <summary>A view of the class's objects with the listed properties (read as the Type form reads them), meeting the criteria.</summary>
        public XPView(Session session, XPClassInfo objClassInfo, string properties, CriteriaOperator criteria) : this(session, objClassInfo.ClassType, properties, criteria) { }

        public XPView(Session session, XPClassInfo objClassInfo, CriteriaOperatorCollection properties, CriteriaOperator criteria) : this(session, objClassInfo)
        {
            foreach (var p in properties) AddProperty(CriteriaOperator.ToString(p), p);
            this.criteria = criteria;
        }

        public Session Session { get; }
        public XPClassInfo ObjectClassInfo { get; }
        public ViewPropertiesCollection Properties { get; }
        public SortingCollection Sorting { get; set; } = new SortingCollection();
        public int TopReturnedRecords { get; set; }
        public bool IsLoaded => records != null;

        public CriteriaOperator Criteria
        {
            get => criteria;
            set
            {
                criteria = value;
                Reset();
            }
        }

        /// <summary>Filters the grouped records (read on each group's first object).</summary>
        public CriteriaOperator GroupCriteria { get; set; }

        /// <summary>The criteria in the criteria language.</summary>
        public string CriteriaString
        {
            get => CriteriaOperator.ToString(criteria);
            set => Criteria = CriteriaOperator.Parse(value);
        }

        public ViewProperty AddProperty(string name) => AddProperty(name, CriteriaOperator.Parse(name));

        public ViewProperty AddProperty(string name, string property) => AddProperty(name, CriteriaOperator.Parse(property));

        public ViewProperty AddProperty(string name, CriteriaOperator property) => AddProperty(name, property, false, true, SortDirection.None);

        public ViewProperty AddProperty(string name, string property, bool group) => AddProperty(name, CriteriaOperator.Parse(property), group, true, SortDirection.None);

        public ViewProperty AddProperty(string name, CriteriaOperator property, bool group) => AddProperty(name, property, group, true, SortDirection.None);

        public ViewProperty AddProperty(string name, string property, bool group, bool fetch, SortDirection sorting) =>
            AddProperty(name, CriteriaOperator.Parse(property), group, fetch, sorting);

        public ViewProperty AddProperty(string name, CriteriaOperator property, bool group, bool fetch, SortDirection sorting)
        {
            var p = new ViewProperty(name, sorting, property, group, fetch);
            Properties.Add(p);
            return p;
        }

        internal void Reset() => records = null;

        public void Reload() => Reset();

        /// <summary>Computes the records at once and hands them to the callback.</summary>
        public void LoadAsync(DevExpress.Xpo.Helpers.AsyncLoadObjectsCallback callback)
        {
            Exception error = null;
            try { _ = Records; }
            catch (Exception e) { error = e; }
            callback?.Invoke(error == null ? new ICollection[] { Records } : null, error);
        }

        public void Refresh() => Reset();

        private List<ViewRecord> Records => records ??= Compute();

        private static bool IsAggregate(CriteriaOperator op) => op is AggregateOperand a && a.IsTopLevel;

        private List<ViewRecord> Compute()
        {
            var props = Properties.Cast<ViewProperty>().ToList();
            var objects = Session.GetObjects(ObjectClassInfo, criteria, Sorting, 0, 0, false, false).Cast<object>().ToList();
            var evaluators = props.Select(p => ReferenceEquals(p.Property, null) ? null : XpoEvaluation.CreateEvaluator(p.Property)).ToList();
            var result = new List<ViewRecord>();
            bool grouped = props.Any(p => p.Group);
            if (grouped || props.Any(p => IsAggregate(p.Property)))
            {
                var groupIndexes = Enumerable.Range(0, props.Count).Where(i => props[i].Group).ToList();
                var groups = objects.GroupBy(o => new GroupKey(groupIndexes.Select(i => evaluators[i].Evaluate(o)).ToArray()));
                if (!grouped && objects.Count == 0) groups = new[] { new List<object>() }.GroupBy(_ => new GroupKey(new object[0]));
                foreach (var g in groups)
                {
                    var members = g.ToList();
                    if (!ReferenceEquals(GroupCriteria, null) && !(members.Count > 0 && Equals(XpoEvaluation.CreateEvaluator(GroupCriteria).Evaluate(members[0]), true))) continue;
                    var values = new object[props.Count];
                    for (int i = 0; i < props.Count; i++)
                    {
                        if (evaluators[i] == null) continue;
                        if (props[i].Group) values[i] = g.Key.Values[groupIndexes.IndexOf(i)];
                        else if (IsAggregate(props[i].Property)) values[i] = evaluators[i].EvaluateOnObjects(members);
                        else values[i] = members.Count > 0 ? evaluators[i].Evaluate(members[0]) : null;
                    }
                    result.Add(new ViewRecord(this, values, null));
                }
            }
            else
            {
                foreach (var o in objects)
                    result.Add(new ViewRecord(this, evaluators.Select(e => e?.Evaluate(o)).ToArray(), o));
            }
            IEnumerable<ViewRecord> sorted = result;
            IOrderedEnumerable<ViewRecord> ordered = null;
            for (int i = 0; i < props.Count; i++)
            {
                if (props[i].Sorting == SortDirection.None) continue;
                int index = i;
                bool desc = props[i].Sorting == SortDirection.Descending;
                ordered = ordered == null
                    ? (desc ? result.OrderByDescending(r => r[index], XpoEvaluation.ValueComparer) : result.OrderBy(r => r[index], XpoEvaluation.ValueComparer))
                    : (desc ? ordered.ThenByDescending(r => r[index], XpoEvaluation.ValueComparer) : ordered.ThenBy(r => r[index], XpoEvaluation.ValueComparer));
            }
            if (ordered != null) sorted = ordered;
            if (TopReturnedRecords > 0) sorted = sorted.Take(TopReturnedRecords);
            return sorted.ToList();
        }

        private sealed class GroupKey
        {
            public GroupKey(object[] values) { Values = values; }
            public object[] Values { get; }
            public override bool Equals(object obj) => obj is GroupKey k && Values.SequenceEqual(k.Values);
            public override int GetHashCode() => Values.Aggregate(17, (h, v) => h * 31 + (v?.GetHashCode() ?? 0));
        }

        public int Count => Records.Count;

        public ViewRecord this[int index] => Records[index];

        public IEnumerator GetEnumerator() => Records.GetEnumerator();

        public void Dispose() { }

        object IList.this[int index] { get => Records[index]; set => throw new NotSupportedException(); }
        int IList.Add(object value) => throw new NotSupportedException();
        void IList.Clear() => throw new NotSupportedException();
        bool IList.Contains(object value) => Records.Contains(value);
        int IList.IndexOf(object value) => Records.IndexOf((ViewRecord)value);
        void IList.Insert(int index, object value) => throw new NotSupportedException();
        void IList.Remove(object value) => throw new NotSupportedException();
        void IList.RemoveAt(int index) => throw new NotSupportedException();
        bool IList.IsReadOnly => true;
        bool IList.IsFixedSize => true;
        void ICollection.CopyTo(Array array, int index) => ((ICollection)Records).CopyTo(array, index);
        object ICollection.SyncRoot => this;
        bool ICollection.IsSynchronized => false;

        string ITypedList.GetListName(PropertyDescriptor[] listAccessors) => ObjectClassInfo?.ClassType.Name;

        PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors) =>
            new PropertyDescriptorCollection(Properties.Cast<ViewProperty>().Select((p, i) => (PropertyDescriptor)new RecordPropertyDescriptor(p.Name, i)).ToArray());

        private sealed class RecordPropertyDescriptor : PropertyDescriptor
        {
            private readonly int index;
            public RecordPropertyDescriptor(string name, int index) : base(name, new Attribute[0]) { this.index = index; }
            public override Type ComponentType => typeof(ViewRecord);
            public override bool IsReadOnly => true;
            public override Type PropertyType => typeof(object);
            public override bool CanResetValue(object component) => false;
            public override object GetValue(object component) => ((ViewRecord)component)[index];
            public override void ResetValue(object component) { }
            public override void SetValue(object component, object value) => throw new NotSupportedException();
            public override bool ShouldSerializeValue(object component) => false;
        }
    }
}
