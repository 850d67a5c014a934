/*
 * Generic FormKarta that passes T to the base as its data type and returns the focused object cast
 * to T, or null.
 */
namespace Alvilia.Aplikace.Forms;

public class FormKarta<T> : FormKarta
    where T : Torravio.Framework.AXDataObject
{
    public FormKarta(Torravio.Framework.AXFormTask task = null) : base(typeof(T), task)
    {
    }
    protected override Type GetDataTypeBase()
    {
        return typeof(T);
    }
    public new T FocusedDataObject
    {
        get { return base.FocusedDataObject as T; }
    }
}
