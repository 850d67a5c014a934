/*
 * Wraps a data object as a list Item, copying its Oid (0 when the data is null) and its ThisString
 * text into the item.
 */
using Alvilia.Aplikace;

namespace Torravio.Mobile.ViewModels
{
    public class AXDataWrapper<T> : Item where T : DatovyObjekt
    {
        public AXDataWrapper(T data)
        {
            this.Data = data;
            this.Oid = (data as DatovyObjekt)?.Oid ?? 0;
            this.Text = (data as DatovyObjekt)?.ThisString;
        }

        public T Data { get; set; }
    }
}
