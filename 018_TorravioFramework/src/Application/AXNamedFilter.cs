/*
 * Models a tree of named filter criteria. Each node keeps its own criteria as a serialized string
 * plus child nodes in Filters, and its effective Filter combines its own criteria with each active
 * child's Filter using And or Or, as set by FilterOperation. The criteria object is parsed from
 * FilterString lazily and cached. A counter, activationnumber, is bumped by changes to the string,
 * to Active and by a data-space reload, and the cache is reused only while it matches that
 * counter. Setting Active on a grouped node switches off same-group siblings, and property changes
 * raise FilterChanged and call Update on the parent.
 */
using Torravio.Framework;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using System.Windows.Forms;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.Metadata;

using DevExpress.Xpo;

using Torravio.Model;

namespace Torravio.Framework.Application
{
    /// <summary>
    /// Represents the AXNamedFilter object.
    /// </summary>
    public class AXNamedFilter : AXSerializable, IEnumerable<AXNamedFilter>, IEnumerable
    {
        /// <summary>
        /// Gets the DataSpace object.
        /// </summary>
        public AXSpace DataSpace
        {
            get
            {
                // Not stored; it is read from the owning form on every access, so it follows the
                // form's current data space.
                return Form.DataSpace;
            }
        }
        private int _Order = 0;
        /// <summary>
        /// Gets or sets the Order object.
        /// </summary>
        [AXSerializable(PropertyType = SupervisorCore.UserTypeEnum.UserInterface)]
        public int Order
        {
            get
            {
                return _Order;
            }
            set
            {
                _Order = value;
            }
        }
        /// <summary>
        /// Determines whether the given property can be serialized.
        /// </summary>
        public override bool CanBePropertySerialized(string propertyName)
        {
            // Restricts serialization to the child tree, ordering, grouping and quick-access flag;
            // Active is written only while CanBeActiveSerialized is true, so setting that flag to
            // false keeps activation state out of the serialized output.
            return propertyName == nameof(Filters) || propertyName == nameof(IsQuickAccess) || propertyName == nameof(Order) || propertyName == nameof(GroupingIndex) || propertyName == nameof(IsQuickAccess) || propertyName == nameof(Order) || (propertyName == nameof(Active) && CanBeActiveSerialized);
        }

        /// <summary>
        /// Gets the DecideIfCanBeSerialized object.
        /// </summary>
        public override bool? DecideIfCanBeSerialized
        {
            get
            {
                return base.DecideIfCanBeSerialized;
            }
        }

        /// <summary>
        /// Gets GetSerializeAllProperties.
        /// </summary>
        public override bool? GetSerializeAllProperties()
        {
            return true;
        }

        private Type _DataType;
        /// <summary>
        /// Gets or sets the Type object.
        /// </summary>
        public Type DataType
        {
            get
            {
                return _DataType;
            }
            set
            {
                // The equality check stops repeated pushes. When the type does change, it is
                // copied into every direct child, whose own setter repeats this for its children,
                // so the whole subtree ends up with one DataType.
                if (_DataType != value)
                {
                    _DataType = value;
                    foreach (var item in Filters)
                    {
                        item.DataType = value;
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets whether the TypedFilter object is TypedFilter.
        /// </summary>
        public bool IsTypedFilter { get; set; }
        /// <summary>
        /// Gets or sets the GroupingIndex object.
        /// </summary>
        [AXSerializable(PropertyType = SupervisorCore.UserTypeEnum.UserInterface)]
        public int GroupingIndex { get; set; }

        /// <summary>
        /// Bumped whenever the node's criteria inputs may have changed (FilterString, Active, the
        /// FilterOperator setter, a data-space reload) and compared with
        /// lastcreatedfilteractivationnumber to decide whether LastActivationFilter is stale.
        /// </summary>
        int activationnumber = 0;
        int lastcreatedfilteractivationnumber = 0;
        private CriteriaOperator FilterOperator
        {
            get
            {
                // Rebuilds when the counter is still 0 or differs from the value the cache was
                // built at. Example: a FilterString change moves activationnumber from 3 to 4
                // while the build mark is still 3, so the string is parsed again and the mark
                // becomes 4; the next read returns the cached operator.
                if (activationnumber == 0 || lastcreatedfilteractivationnumber != activationnumber)
                {
                    CriteriaOperator op = null;
                    if (this.DataSpace != null)
                    {
                        // Without a data space no parsing happens and op stays null; a null
                        // FilterString also yields null through the null-conditional call.
                        op = FilterString?.ToCriteria(DataSpace);
                    }
                    // Handlers receive the parsed criteria and may replace it through e.Criteria;
                    // the handler's result, not the parsed value, is what gets cached.
                    if (this.CustomCriteria != null)
                    {
                        CustomCriteriaEventArgs e = new CustomCriteriaEventArgs(op);
                        this.CustomCriteria(this, e);
                        op = e.Criteria;
                    }
                    LastActivationFilter = op;
                    lastcreatedfilteractivationnumber = activationnumber;
                    return op;
                }
                else
                {
                    return LastActivationFilter;
                }
            }
            set
            {
                // The value is compared by its serialized text, so assigning an equivalent
                // operator changes nothing; null maps to a null string.
                var serializedvalue = value != null ? value.Serialize() : null;
                if (serializedvalue != FilterString)
                {
                    FilterString = serializedvalue;
                    // This bump happens even when the FilterString setter declined the value
                    // during loading, so the next read always rebuilds.
                    activationnumber++;
                    // Re-enters SetFilter, which compares the value's text with the freshly
                    // rebuilt FilterOperator and only assigns again and calls Update when they
                    // differ.
                    SetFilter(value);
                }
            }
        }

        /// <summary>
        /// Raised on every rebuild of the cached criteria, not on every read, so subscribers can
        /// substitute their own operator at that point.
        /// </summary>
        public event CustomCriteriaHandler CustomCriteria;


        private bool _Active;

        [AXSerializable(PropertyType = SupervisorCore.UserTypeEnum.UserInterface)]
        public bool Active
        {
            get { return this._Active; }
            set
            {
                // Only a real transition bumps the counter and calls Update; assigning the current
                // value does nothing.
                if (this._Active != value)
                {
                    _Active = value;
                    activationnumber++;
                    // A positive GroupingIndex makes siblings under the same parent mutually
                    // exclusive, while 0 means no group. Example: three siblings share
                    // GroupingIndex 2; activating one sets the other two to false, and because
                    // those are switches to false they do not cascade further.
                    if (value && this.GroupingIndex > 0 && this.Parent != null)
                    {
                        // The sibling changes are bracketed in one update batch on the parent.
                        this.Parent.BeginUpdate();
                        foreach (var item in this.Parent.Filters.Where(x => x.GroupingIndex == this.GroupingIndex && x != this))
                        {
                            item.Active = false;
                        }
                        this.Parent.EndUpdate(false);
                    }
                    Update();
                }
            }
        }
        protected override void OnAXObjectChanged(object sender, IAXObjectChangedEventArgs e)
        {
            base.OnAXObjectChanged(sender, e);
            // Only property-change notifications are forwarded: FilterChanged fires on this node
            // first, then the parent's Update is called.
            if (e.Reason == IAXObjectChangedReasonEnum.PropertyChanged)
            {
                if (FilterChanged != null)
                {
                    FilterChanged(this, new EventArgs());
                }

                if (this.Parent != null)
                {
                    this.Parent.Update();
                }
            }
        }


        private bool _IsQuickAccess;

        [AXSerializable(PropertyType = SupervisorCore.UserTypeEnum.UserInterface)]
        public bool IsQuickAccess
        {
            get
            {
                return _IsQuickAccess;
            }
            set
            {
                _IsQuickAccess = value;
            }
        }

        /// <summary>
        /// True when this node is active and either has no children or has at least one child for
        /// which the same test holds, checked recursively. An active leaf counts as true whatever
        /// its FilterString holds.
        /// </summary>
        public bool IsActiveAndNotNull
        {
            get
            {
                if (Active)
                {
                    if (Filters.Any())
                    {
                        return Filters.Any(x => x.IsActiveAndNotNull);
                    }
                    else
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        private string _ImageName;
        [AXBindable]
        [AXSerializable]
        public string ImageName
        {
            get
            {
                return _ImageName;
            }
            set
            {
                _ImageName = value;
            }
        }


        System.Drawing.Image _SmallImage;

        public System.Drawing.Image SmallImage
        {
            get
            {
                // While ImageName is set, the image is looked up by name on every read and the
                // stored _SmallImage is ignored; the setter's value comes back only when ImageName
                // is null.
                if (ImageName != null)
                {
                    return Supervisor.GetSmallImage(ImageName);
                }
                else
                {
                    return _SmallImage;
                }
            }
            set
            {
                _SmallImage = value;
            }
        }

        /// <summary>
        /// Under a parent, every sibling whose CanBeSerialized is true is switched off and then
        /// this node is switched on, all inside one batch ended with true; non-serializable
        /// siblings keep their state. Without a parent it only activates itself.
        /// </summary>
        public void SetExclusivelyActive()
        {
            if (this.Parent != null)
            {
                Parent.BeginUpdate();
                foreach (var item in Parent.Filters.Where(x => x.CanBeSerialized))
                {
                    item.Active = false;
                }
                Active = true;
                Parent.EndUpdate(true);
            }
            else
            {
                Active = true;
            }
        }

        /// <summary>
        /// Searches direct children only, because enumerating this node yields its Filters
        /// collection.
        /// </summary>
        public bool ContainsFilter(string name)
        {
            return this.Any(x => x.Name == name);
        }


        private IAXDataSource _DataSource;
        public IAXDataSource DataSource
        {
            get
            {
                return _DataSource;
            }
            set
            {
                // Like DataType, a changed source is pushed to every direct child and from there
                // down the subtree; the Parent setter also copies a parent's source into a newly
                // attached child.
                if (_DataSource != value)
                {
                    _DataSource = value;
                    foreach (var item in Filters)
                    {
                        item.DataSource = value;
                    }
                }
            }
        }

        [AXBindable]
        public virtual CriteriaOperator Filter
        {
            get
            {
                // Any FilterOperation other than Or combines with And.
                if (FilterOperation == AXFilterOperationEnum.Or)
                {
                    return GetFilter((x, y) => x | y);
                }
                else
                {
                    return GetFilter((x, y) => x & y);
                }
            }
        }
        private CriteriaOperator GetFilter(Func<CriteriaOperator, CriteriaOperator, CriteriaOperator> operation)
        {
            // Folds the node's own criteria with each active child's Filter in collection order,
            // skipping inactive children. Example under Or: own criteria A, child B active and
            // child C inactive give A | B. How a null operand combines is left to the criteria
            // library's operators.
            var currentfilter = FilterOperator;
            foreach (var item in Filters)
            {
                if (item.Active)
                {
                    currentfilter = operation(currentfilter, item.Filter);
                }
            }
            return currentfilter;
        }
        public virtual void SetFilter(CriteriaOperator filter, string name = null, bool createIfNotExists = false)
        {
            if (name == null)
            {
                // A criteria with the same text as the current one neither touches the cache nor
                // calls Update.
                if (CriteriaOperator.ToString(filter) != CriteriaOperator.ToString(FilterOperator))
                {
                    FilterOperator = filter;
                    Update();
                }
            }
            else
            {
                // With a name, the call targets a direct child. The child is created, active and
                // captioned with its name, only when createIfNotExists is true; an unknown name
                // without that flag is ignored.
                var fi = Filters.FirstOrDefault(x => x.Name == name);
                if (fi == null && createIfNotExists)
                {
                    fi = Add(name, null, true, name);
                }
                if (fi != null)
                {
                    fi.SetFilter(filter, null, false);
                }
            }
        }
        public override string ToString()
        {
            // Renders active, non-null children through their own ToString, joined by the
            // connective matching FilterOperation and wrapped in parentheses when there are two or
            // more. A node with none shows its Caption in square brackets. The node's own criteria
            // never appears in this text.
            if (Filters.Count(x => x.IsActiveAndNotNull) > 0)
            {
                var f = string.Join(FilterOperation == AXFilterOperationEnum.Or ? $" nebo " : " a ", Filters.Where(x => x.IsActiveAndNotNull));
                if (Filters.Count(x => x.IsActiveAndNotNull) > 1)
                {
                    f = "(" + f + ")";
                }
                return f;

            }
            else
            {
                return $"[{Caption}]";
            }
        }

        protected override void OnBeforeSerialization(object sender, EventArgs e)
        {
            base.OnBeforeSerialization(sender, e);
        }
        /// <summary>
        /// Reuses an existing child with the same name, otherwise creates one on the same form.
        /// Either way it is loaded if needed, attached, given this node's DataType and DataSource,
        /// has its criteria, Active and caption overwritten (caption even with null), and is then
        /// passed to Filters.Add.
        /// </summary>
        public AXNamedFilter Add(string name, CriteriaOperator filter, bool active = false, string caption = null, bool isProgramDefined = true)
        {
            AXNamedFilter filtr;
            if (ContainsFilter(name))
            {
                filtr = Filters.FirstOrDefault(x => x.Name == name);
            }
            else
            {
                filtr = new AXNamedFilter(Form, name);
            }
            filtr.LoadIfNeeded();
            // Parent is assigned before Active so that a grouped child can switch its siblings off
            // when it is activated.
            filtr.Parent = this;
            // Set before SetFilter because the FilterString setter consults IsDefinedByProgram
            // together with IsLoading.
            filtr.IsDefinedByProgram = isProgramDefined;
            filtr.DataType = this.DataType;
            filtr.SetFilter(filter);
            filtr.Active = active;
            filtr.Caption = caption;
            filtr.DataSource = this.DataSource;
            this.Filters.Add(filtr);
            return filtr;
        }
        private FiltersColl _Filters;

        [AXSerializable]
        public FiltersColl Filters
        {
            get { return _Filters; }
            set { _Filters = value; }
        }

        /// <summary>
        /// Without a name this returns only the node's own cached criteria, not the combined
        /// Filter; with a name it returns the combined Filter of the first matching direct child,
        /// or null if none matches.
        /// </summary>
        public virtual CriteriaOperator GetFilter(string name = null)
        {
            if (name == null)
            {
                return FilterOperator;
            }
            else
            {
                return Filters.Where(x => x.Name == name).Select(x => x.Filter).FirstOrDefault();
            }
        }

        /// <summary>
        /// Assignment goes to SetFilter without createIfNotExists, so setting a name that has no
        /// child does nothing.
        /// </summary>
        public CriteriaOperator this[string name]
        {
            get
            {
                return GetFilter(name);
            }
            set
            {
                SetFilter(value, name);
            }
        }
        public event EventHandler FilterChanged;
        public AXFilterOperationEnum FilterOperation { get; set; }
        public bool IsDefinedByProgram { get; set; }
        string _FilterString;
        [AXSerializable]
        public string FilterString
        {
            get
            {
                return _FilterString;
            }
            set
            {
                // While loading, a program-defined node keeps its current string and ignores the
                // incoming one, so code-supplied criteria take precedence; in every other case a
                // changed value is stored and bumps the counter.
                if (!IsDefinedByProgram || !IsLoading)
                {
                    if (_FilterString != value)
                    {
                        _FilterString = value;
                        ++activationnumber;
                    }
                }
            }
        }
        public bool CanBeActiveSerialized { get; set; } = true;

        public AXNamedFilter(AXForm form, string name = null) : base(form, name)
        {
        }
        /// <summary>
        /// Only the given filter's Form is used; that filter is neither set as parent nor copied.
        /// </summary>
        public AXNamedFilter(AXNamedFilter intoFilter, string name = null) : base(intoFilter.Form, name)
        {
        }

        protected override void Init()
        {
            base.Init();
            // Each node gets an empty child collection owned by itself and subscribes to its data
            // space's Reloaded event, so a reload marks the cached criteria stale.
            Filters = new FiltersColl(Form, nameof(Filters)) { Parent = this };
            DataSpace.Reloaded += new EventHandler(DataSpace_Reloaded);
        }

        private void DataSpace_Reloaded(object sender, EventArgs e)
        {
            activationnumber++;
        }

        private AXNamedFilter _Parent;
        public AXNamedFilter Parent
        {
            get { return _Parent; }
            set
            {
                // Attaching copies the parent's DataSource into this node, and that setter pushes
                // it on to this node's children; assigning null leaves the source unchanged.
                _Parent = value;
                if (_Parent != null)
                {
                    this.DataSource = Parent.DataSource;
                }
            }
        }

        public IEnumerator<AXNamedFilter> GetEnumerator()
        {
            return Filters.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return Filters.GetEnumerator();
        }

        public void Delete()
        {
            if (this.Parent != null)
            {
                // The parent removes its first child with this name and calls Update; a node
                // without a parent is left as is.
                Parent.RemoveFilter(this.Name);
            }
        }

        public void RemoveFilter(string name)
        {
            var fltr = Filters.FirstOrDefault(x => x.Name == name);
            if (fltr != null)
            {
                Filters.Remove(fltr);
                Update();
            }
        }

        /// <summary>
        /// Criteria from the most recent rebuild, returned while the two counters match.
        /// </summary>
        CriteriaOperator LastActivationFilter;
    }
}
