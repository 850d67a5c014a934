// Stand-in helper of the DevExpress.XamarinForms stand-ins: creates bindable properties in one line.
using Xamarin.Forms;

namespace DevExpress.XamarinForms.Core.Internal
{
    public static class Bind
    {
        public static BindableProperty Create<TOwner, TValue>(string name, TValue defaultValue = default, BindingMode mode = BindingMode.OneWay,
            BindableProperty.BindingPropertyChangedDelegate changed = null)
        {
            return BindableProperty.Create(name, typeof(TValue), typeof(TOwner), defaultValue, mode, propertyChanged: changed);
        }
    }
}
