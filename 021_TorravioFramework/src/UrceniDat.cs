using DevExpress.Data.Filtering;
using DevExpress.Xpo;

#nullable disable

namespace Torravio.Framework;

/// <summary>
/// Object cs data reference
/// </summary>
/// <remarks>
/// This is used in all places where is there reference into any object. Right now, the object can be referenced
/// via object type and object key or via view record.
/// </remarks>
public class UrceniDat : IAXDataDescription
{
    public UrceniDat(Type typDat, object klic)
    {
        DataType = typDat;
        Key = klic;
    }

    public UrceniDat(ViewRecord data)
    {
        Data = data;
    }

    public ViewRecord Data
    {
        get => _Data;
        set
        {
            // Assigning the same record again is ignored, so Key and DataType are not worked out
            // twice.
            if (ReferenceEquals(this._Data, value))
                return;

            this._Data = value;
          
            if (value is not null)
            {
                // Key and DataType are both derived from the record; a null record leaves the
                // earlier values in place.
                Key = value.GetKey();

                // A row that carries its own object type wins over the view's class, so rows of a
                // mixed view map to their real types.
                if (value.ContainsProperty( "ObjectType.Oid") && value["ObjectType.Oid"] is not null)
                {
                    // When no registered type has this Oid, DataType keeps its earlier value.
                    int oid = (int)value["ObjectType.Oid"];
                    foreach (XPObjectType type in SupervisorCore.ObjectTypes.Values)
                    {
                        if (type.Oid == oid)
                        {
                            DataType = type.SystemType;
                            break;
                        }
                    }  
                }
                else
                {
                    DataType = value.View.ObjectClassInfo.ClassType;
                }
            }
        }
    }

    public System.Type DataType { get; private set; }

    /// <summary>
    /// Returns null until both DataType and Key are known.
    /// </summary>
    public IAXObject GetDataObject(Session session) => DataType is not null && Key is not null ? session.GetObjectByKey(DataType, Key) as IAXObject : null;

    public object Key { get; private set; }

    /// <summary>
    /// Reads the GUID without caching it; GetGlobalKey stores the first non-null result in the
    /// field.
    /// </summary>
    public Guid? GlobalKey => _GlobalKey ?? GetValue<Guid?>("GUID.GUID", null, true);
       
    public Guid? GetGlobalKey() => GlobalKey ?? (_GlobalKey = GetValue<Guid?>("GUID.GUID", null, true));


    public object GetValue(string propertyName, bool loadIfNotFound)
    {
        // A null property name gives back the whole view record.
        if (propertyName is null)
            return Data;

        if (Data is not null)
        {
            if (Data.ContainsProperty(propertyName))
            {       
                // A failed read from the record falls through to loading the value from the data
                // store when that is allowed.
                try
                {
                  return Data[propertyName];
                }
                catch
                {


                }
                
            }

            if (loadIfNotFound)
            {
                // Evaluates the expression against the single object whose key property equals
                // Key.
                return
                  Data.View.Session.Evaluate(Data.View.ObjectClassInfo.ClassType,
                    CriteriaOperator.Parse(propertyName),
                    new BinaryOperator(Data.View.ObjectClassInfo.KeyProperty.Name, Key));
            }
        }

        return null;
    }

    public object GetValue(string propertyName) => GetValue(propertyName, true);

    public T GetValue<T>(string propertyName, T defaultValue = default, bool loadIfNotFound = true)
    {
        var val = GetValue(propertyName, loadIfNotFound);
        // A value of another type, or null, returns the given default rather than throwing.
        return val is T ? (T)val : defaultValue;
    }

    string _Caption = null;

    public string Caption
    {
        get { return _Caption; }
        set
        {
            // Once set, even a null caption is what ToString returns.
            captionset = true;
            _Caption = value;
        }
    }
    ViewRecord _Data;
    Guid? _GlobalKey = null;
    bool captionset = false;

    /// <summary>
    /// Without a caption this reads Data when there is one; otherwise it shows type and key.
    /// </summary>
    public override string ToString()
    {
        if (captionset)
            return Caption;

        else if (Data.ContainsProperty("ThisString"))
            return GetValue<string>("ThisString", null, true);

        else
            return $"{DataType}({Key})";
    }
}

/// <summary>
/// This is used for those places where we know, what is the data type and we just want to define key value.
/// </summary>
/// <typeparam name="T">Object type of data</typeparam>
public class UrceniDat<T> :UrceniDat
{
    public UrceniDat(object klic) : base(typeof(T), klic)
    {
    }
}
