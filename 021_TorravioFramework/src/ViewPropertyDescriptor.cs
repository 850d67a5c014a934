/*
 * Exposes one named value of an AXViewRecord to component-model data binding.
 */
using System.ComponentModel;

namespace Torravio.Framework;

internal sealed class ViewPropertyDescriptor : PropertyDescriptor
{
    readonly int index;
  readonly Type reportedType;
    public ViewPropertyDescriptor(string name, Type type, int index) : base(name, new Attribute[0])
    {
        this.index = index;
        // For example, int? is reported as int, and a non-nullable type is kept as it is.
        reportedType = Nullable.GetUnderlyingType(type);
        if (reportedType == null)
            reportedType = type;
    }
    public override bool IsReadOnly => false;
    /// <summary>
    /// Returns null for anything that is not an AXViewRecord, and for properties whose
    /// PropertyLoaded flag is false.
    /// </summary>
    public override object GetValue(object component)
    {
        if (component is AXViewRecord record)
        {
            if (record.PropertyLoaded[Name])
            {
                return record[Name];
            }
        }
        return null;
    }
    public override bool CanResetValue(object component) => false;
    public override void ResetValue(object component) { }
    /// <summary>
    /// Marks the property loaded before storing the value in Data, so that GetValue will read it
    /// afterwards.
    /// </summary>
    public override void SetValue(object component, object value)
    {
        if (component is AXViewRecord record && record != null)
        {
            record.PropertyLoaded[Name] = true;

            record.Data[Name] = value;
        }
    }

    public override bool ShouldSerializeValue(object component) => false;
    public override Type PropertyType => reportedType;
    public override Type ComponentType => typeof(object[]);
}
