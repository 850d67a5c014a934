// Stand-in for the data of DevExpress.XtraScheduler (DevExpress isn't served): appointments, resources,
// time intervals and the storage that holds them in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace DevExpress.XtraScheduler
{
    public enum AppointmentType { Normal, Pattern, Occurrence, ChangedOccurrence, DeletedOccurrence }

    public class Appointment
    {
        public Appointment() : this(AppointmentType.Normal) { }

        public Appointment(AppointmentType type) { Type = type; }

        public AppointmentType Type { get; }
        public object Id { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public TimeSpan Duration { get => End - Start; set => End = Start + value; }
        public string Subject { get; set; } = "";
        public string Description { get; set; } = "";
        public string Location { get; set; } = "";
        public bool AllDay { get; set; }
        public object ResourceId { get; set; }
        public object LabelKey { get; set; }
        public object StatusKey { get; set; }
        public int LabelId { get => LabelKey is int i ? i : 0; set => LabelKey = value; }
        public int StatusId { get => StatusKey is int i ? i : 0; set => StatusKey = value; }
        public bool IsRecurring => Type == AppointmentType.Pattern || Type == AppointmentType.Occurrence;
        public CustomFieldCollection CustomFields { get; } = new CustomFieldCollection();
        /// <summary>
        /// The storage argument is ignored, and the row kept when DataSource was read is returned,
        /// which is null for an appointment made in code; DevExpress returns the source row bound
        /// to the given storage.
        /// </summary>
        public object GetSourceObject(SchedulerDataStorage storage) => SourceObject;
        internal object SourceObject { get; set; }
        public object GetRow(SchedulerDataStorage storage) => SourceObject;
        public void SetId(object id) => Id = id;
        /// <summary>
        /// Reads and writes only the in-memory CustomFields and gives null for a name never set;
        /// DevExpress looks the column up in the source row through the storage's custom field
        /// mappings.
        /// </summary>
        public object GetValue(SchedulerDataStorage storage, string columnName) => CustomFields[columnName];
        public void SetValue(SchedulerDataStorage storage, string columnName, object value) => CustomFields[columnName] = value;
        public Appointment Copy()
        {
            var a = (Appointment)MemberwiseClone();
            return a;
        }
    }

    public class CustomField
    {
        public CustomField(string name, object value) { Name = name; Value = value; }
        public string Name { get; }
        public object Value { get; set; }
    }

    public class CustomFieldCollection
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void Add(CustomField field) => values[field.Name] = field.Value;

        public object this[string name]
        {
            get => values.TryGetValue(name, out var v) ? v : null;
            set => values[name] = value;
        }
    }

    public class AppointmentBaseCollection : List<Appointment>
    {
    }

    public class Resource
    {
        public Resource() { }
        public Resource(object id, string caption) { Id = id; Caption = caption; }
        public object Id { get; set; }
        public string Caption { get; set; } = "";
        public bool Visible { get; set; } = true;
        public System.Drawing.Color Color { get; set; }
        public object ParentId { get; set; }
        internal object SourceObject { get; set; }
        public object GetSourceObject(SchedulerDataStorage storage) => SourceObject;
        public object RowHandle => SourceObject;
        public static Resource Empty { get; } = new Resource(null, "");
    }

    public class ResourceBaseCollection : List<Resource>
    {
    }

    public class TimeInterval
    {
        public TimeInterval() { }
        public TimeInterval(DateTime start, DateTime end) { Start = start; End = end; }
        public TimeInterval(DateTime start, TimeSpan duration) : this(start, start + duration) { }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public TimeSpan Duration => End - Start;
        public bool AllDay { get; set; }
        public bool Contains(DateTime date) => date >= Start && date < End;
        public bool IntersectsWith(TimeInterval other) => other != null && other.Start < End && other.End > Start;
    }

    public class TimeIntervalCollection : List<TimeInterval>
    {
        public DateTime Start => Count == 0 ? DateTime.MinValue : this.Min(i => i.Start);
        public DateTime End => Count == 0 ? DateTime.MinValue : this.Max(i => i.End);
        public TimeSpan Duration => End - Start;
    }

    public class AppointmentStatus
    {
        public AppointmentStatus(object id, string displayName) { Id = id; DisplayName = displayName; }
        public object Id { get; }
        public string DisplayName { get; set; }
        public System.Drawing.Color Color { get; set; }
        public AppointmentStatusType Type { get; set; } = AppointmentStatusType.Custom;
        public string MenuCaption { get; set; }
    }

    public enum AppointmentStatusType { Free, Tentative, Busy, OutOfOffice, WorkingElsewhere, Custom }

    public class AppointmentStatusCollection : List<AppointmentStatus>
    {
        /// <summary>A status of the type, shown by the brush.</summary>
        public AppointmentStatus Add(object id, AppointmentStatusType type, string displayName, string menuCaption, System.Drawing.Brush brush)
        {
            var s = Add(id, displayName);
            s.Type = type;
            s.MenuCaption = menuCaption;
            if (brush is System.Drawing.SolidBrush solid)
                s.Color = solid.Color;
            return s;
        }

        public AppointmentStatus Add(object id, string displayName)
        {
            var s = new AppointmentStatus(id, displayName);
            Add(s);
            return s;
        }
    }

    public class AppointmentMappingInfo
    {
        public string AppointmentId { get; set; }
        public string Start { get; set; }
        public string End { get; set; }
        public string Subject { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public string AllDay { get; set; }
        public string ResourceId { get; set; }
        public string Label { get; set; }
        public string Status { get; set; }
        public string Type { get; set; }
    }

    public class ResourceMappingInfo
    {
        public string Id { get; set; }
        public string Caption { get; set; }
        public string ParentId { get; set; }
        public string Color { get; set; }
    }

    public class AppointmentDataStorage
    {
        internal AppointmentDataStorage(SchedulerDataStorage owner) { this.owner = owner; }
        private readonly SchedulerDataStorage owner;
        private object dataSource;

        public AppointmentBaseCollection Items { get; } = new AppointmentBaseCollection();
        /// <summary>
        /// Starts empty, unlike DevExpress, whose storage comes with the standard statuses such as
        /// Free, Busy and Out Of Office.
        /// </summary>
        public AppointmentStatusCollection Statuses { get; } = new AppointmentStatusCollection();
        public AppointmentMappingInfo Mappings { get; } = new AppointmentMappingInfo();
        public int Count => Items.Count;
        public Appointment this[int index] => Items[index];

        /// <summary>Appointments read from a list through the mappings.</summary>
        public object DataSource
        {
            get => dataSource;
            set
            {
                // Rows are copied once here, and each appointment gets type Normal because
                // Mappings.Type is never read; later edits to the list or to Mappings go unseen
                // until DataSource is set again. DevExpress maps the type and stays bound to the
                // source.
                dataSource = value;
                Items.Clear();
                foreach (var row in SchedulerDataStorage.Rows(value))
                    Items.Add(new Appointment
                    {
                        SourceObject = row,
                        Id = SchedulerDataStorage.Read(row, Mappings.AppointmentId),
                        Start = SchedulerDataStorage.Read(row, Mappings.Start) as DateTime? ?? DateTime.MinValue,
                        End = SchedulerDataStorage.Read(row, Mappings.End) as DateTime? ?? DateTime.MinValue,
                        Subject = Convert.ToString(SchedulerDataStorage.Read(row, Mappings.Subject)),
                        Description = Convert.ToString(SchedulerDataStorage.Read(row, Mappings.Description)),
                        Location = Convert.ToString(SchedulerDataStorage.Read(row, Mappings.Location)),
                        AllDay = SchedulerDataStorage.Read(row, Mappings.AllDay) as bool? ?? false,
                        ResourceId = SchedulerDataStorage.Read(row, Mappings.ResourceId),
                        LabelKey = SchedulerDataStorage.Read(row, Mappings.Label),
                        StatusKey = SchedulerDataStorage.Read(row, Mappings.Status),
                    });
                owner.OnChanged();
            }
        }

        public int Add(Appointment appointment)
        {
            Items.Add(appointment);
            owner.RaiseInserted(appointment);
            return Items.Count - 1;
        }

        public void AddRange(Appointment[] appointments) { foreach (var a in appointments) Add(a); }

        public void Remove(Appointment appointment)
        {
            if (Items.Remove(appointment)) owner.RaiseDeleted(appointment);
        }

        public void Clear()
        {
            Items.Clear();
            owner.OnChanged();
        }

        public Appointment GetAppointmentById(object id) => Items.FirstOrDefault(a => Equals(a.Id, id));

        public IEnumerator GetEnumerator() => Items.GetEnumerator();
    }

    public class ResourceDataStorage
    {
        internal ResourceDataStorage(SchedulerDataStorage owner) { this.owner = owner; }
        private readonly SchedulerDataStorage owner;
        private object dataSource;

        public ResourceBaseCollection Items { get; } = new ResourceBaseCollection();
        public ResourceMappingInfo Mappings { get; } = new ResourceMappingInfo();
        public int Count => Items.Count;
        public Resource this[int index] => Items[index];

        public object DataSource
        {
            get => dataSource;
            set
            {
                dataSource = value;
                Items.Clear();
                foreach (var row in SchedulerDataStorage.Rows(value))
                    Items.Add(new Resource(SchedulerDataStorage.Read(row, Mappings.Id), Convert.ToString(SchedulerDataStorage.Read(row, Mappings.Caption)))
                    {
                        SourceObject = row,
                        ParentId = SchedulerDataStorage.Read(row, Mappings.ParentId),
                    });
                owner.OnChanged();
            }
        }

        public int Add(Resource resource)
        {
            Items.Add(resource);
            owner.OnChanged();
            return Items.Count - 1;
        }

        public void Clear() => Items.Clear();

        public Resource GetResourceById(object id) => Items.FirstOrDefault(r => Equals(r.Id, id)) ?? Resource.Empty;

        public IEnumerator GetEnumerator() => Items.GetEnumerator();
    }

    public class SchedulerDataStorage : Component
    {
        public SchedulerDataStorage()
        {
            Appointments = new AppointmentDataStorage(this);
            Resources = new ResourceDataStorage(this);
        }

        public SchedulerDataStorage(IContainer container) : this() => container?.Add(this);

        public AppointmentDataStorage Appointments { get; }

        public ResourceDataStorage Resources { get; }

        public event PersistentObjectsEventHandler AppointmentsInserted;
        public event PersistentObjectsEventHandler AppointmentsDeleted;
        public event PersistentObjectsEventHandler AppointmentsChanged;
        internal event EventHandler Changed;
        public event PersistentObjectCancelEventHandler FilterResource;
        public event PersistentObjectCancelEventHandler FilterAppointment;

        internal bool IsFiltered(Appointment a)
        {
            if (FilterAppointment == null) return false;
            var e = new PersistentObjectCancelEventArgs(a);
            FilterAppointment(this, e);
            return e.Cancel;
        }

        public Appointment CreateAppointment(AppointmentType type) => new Appointment(type);

        public object GetObjectRow(object obj) => (obj as Appointment)?.SourceObject ?? (obj as Resource)?.SourceObject;

        /// <summary>
        /// Does nothing, unlike DevExpress, which holds change notifications until EndUpdate; here
        /// each change raises Changed at once, and EndUpdate raises it once more.
        /// </summary>
        public void BeginUpdate() { }

        public void EndUpdate() => OnChanged();

        public void RefreshData() => OnChanged();

        internal void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

        internal void RaiseInserted(Appointment a)
        {
            AppointmentsInserted?.Invoke(this, new PersistentObjectsEventArgs(new AppointmentBaseCollection { a }));
            OnChanged();
        }

        internal void RaiseDeleted(Appointment a)
        {
            AppointmentsDeleted?.Invoke(this, new PersistentObjectsEventArgs(new AppointmentBaseCollection { a }));
            OnChanged();
        }

        internal void RaiseChanged(Appointment a)
        {
            AppointmentsChanged?.Invoke(this, new PersistentObjectsEventArgs(new AppointmentBaseCollection { a }));
            OnChanged();
        }

        internal static IEnumerable<object> Rows(object source)
        {
            if (source is IListSource ls) source = ls.GetList();
            return (source as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>();
        }

        internal static object Read(object row, string member)
        {
            if (row == null || string.IsNullOrEmpty(member)) return null;
            return TypeDescriptor.GetProperties(row).Find(member, true)?.GetValue(row);
        }
    }

    public class SchedulerStorage : SchedulerDataStorage, System.ComponentModel.ISupportInitialize
    {
        /// <summary>Designer code brackets its settings with these; the stand-in needs no deferral.</summary>
        public void BeginInit() { }

        public void EndInit() { }

        public SchedulerStorage() { }

        public SchedulerStorage(IContainer container) : base(container) { }
    }

    public delegate void PersistentObjectCancelEventHandler(object sender, PersistentObjectCancelEventArgs e);

    public class PersistentObjectCancelEventArgs : CancelEventArgs
    {
        public PersistentObjectCancelEventArgs(object obj) { Object = obj; }
        public object Object { get; }
    }

    public delegate void PersistentObjectsEventHandler(object sender, PersistentObjectsEventArgs e);

    public class PersistentObjectsEventArgs : EventArgs
    {
        public PersistentObjectsEventArgs(IList objects) { Objects = objects; }
        public IList Objects { get; }
    }
}
