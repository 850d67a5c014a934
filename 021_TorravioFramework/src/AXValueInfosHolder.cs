using System.Collections;
using DevExpress.Xpo;

namespace Torravio.Framework;

/// <summary>
/// One tracked member of a data object: the value it had when it was loaded (or first set) and the value it
/// has now. The member counts as changed while the two differ.
/// </summary>
public class AXValueInfo : IAXValueInfo
{
    private object _OriginalValue;

    public IAXBindableObject Data { get; set; }
    public string PropertyName { get; set; }
    public object Value { get; set; }

    public object OriginalValue
    {
        get => _OriginalValue;
        set
        {
            _OriginalValue = value;
            IsOriginalSet = true;
        }
    }

    /// <summary>The value as held in the data store: the original one.</summary>
    public object StoreValue => OriginalValue;
    public object ActualValue => Value;
    public bool IsValid => string.IsNullOrEmpty(Error);
    public bool IsOriginalSet { get; private set; }
    public bool IsChanged => IsOriginalSet && !Equals(OriginalValue, Value);
    public bool IsPersistent => (Data as PersistentBase)?.ClassInfo?.FindMember(PropertyName)?.IsPersistent ?? false;
    public string Error { get; set; }

    public override string ToString() => $"{PropertyName}: {OriginalValue} -> {Value}";
}

/// <summary>
/// The change tracking of a data object (<see cref="AXDataObject.Values"/>): a value info per member set
/// since the object was loaded. Loading clears it, so the loaded values are the baseline.
/// </summary>
public class AXValueInfosHolder : IEnumerable<AXValueInfo>
{
    private readonly Dictionary<string, AXValueInfo> infos = new Dictionary<string, AXValueInfo>();

    public AXValueInfosHolder(IAXBindableObject owner)
    {
        Owner = owner;
        State = new AXValueInfo { Data = owner };
    }

    /// <summary>The state of the object as a whole: its validation error, if any.</summary>
    public AXValueInfo State { get; }

    public IAXBindableObject Owner { get; }

    /// <summary>A fake object (made up, never saved) keeps no changes.</summary>
    public bool Fake { get; set; }

    public AXValueInfo GetValueInfo(string propertyName)
    {
        // No member name is the object as a whole (a rule's whole-object error lands in State). A member not
        // set since loading has an info too (unchanged, no original recorded): callers read it without a null check.
        if (propertyName == null)
            return State;
        return infos.TryGetValue(propertyName, out var info) ? info : new AXValueInfo { Data = Owner, PropertyName = propertyName };
    }

    /// <summary>Records a new value; the first change of a member keeps the old value as the original.</summary>
    public void SetValueInfo(string propertyName, object newValue, object oldValue)
    {
        if (Fake || propertyName == null)
            return;
        if (!infos.TryGetValue(propertyName, out var info))
        {
            info = new AXValueInfo { Data = Owner, PropertyName = propertyName, OriginalValue = oldValue };
            infos.Add(propertyName, info);
        }
        info.Value = newValue;
    }

    public bool IsChanged => infos.Values.Any(x => x.IsChanged);

    public IEnumerable<AXValueInfo> GetChangedValues() => infos.Values.Where(x => x.IsChanged);

    public void Clear() => infos.Clear();

    /// <summary>
    /// After a save: the current values become the originals (nothing is changed any more). With
    /// <paramref name="setOriginalValues"/> the current values are kept as the originals of the tracked members;
    /// otherwise the tracking starts anew.
    /// </summary>
    public void Reset(bool setOriginalValues = false)
    {
        if (setOriginalValues)
        {
            foreach (var info in infos.Values)
                info.OriginalValue = info.Value;
        }
        else
        {
            infos.Clear();
        }
        State.Error = null;
    }

    public IEnumerator<AXValueInfo> GetEnumerator() => infos.Values.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
