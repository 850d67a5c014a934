/*
 * A design-time drop-down editor for choosing a property path. It finds the edited instance and
 * looks up XPO class info through the form's DataSpace session, either for the data source's
 * metadata type or for the instance's DataType. It then shows a PropertyPicker and returns the
 * chosen path only when it differs from the current value. In every other case the original value
 * is returned.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.Linq;
using DevExpress.Xpo.Metadata;
using DevExpress.Utils;

namespace Torravio.Framework.Application
{
    public class PropertyNameEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.DropDown;
        }

        public override bool IsDropDownResizable
        {
            get
            {
                return true;
            }
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object obj)
        {
            var instance = GetEditedInstance(context);

            if (instance is IAXDataProvider)
            {
                IAXDataProvider dp = (IAXDataProvider)instance;
                // This path needs a component with data source metadata. The null-conditional
                // chain means a missing form, space or session simply skips it.
                if ((dp as IAXSerializableComponent) is IAXSerializableComponent ds && dp.DataSourceMetadata is AXMetadata metadata)
                {
                    var info = ds.Form?.DataSpace?.Session?.GetClassInfo(dp.DataSourceMetadata.DataType);
                    if (info != null && provider != null)
                    {
                        XPClassInfo ci = info;
                        IWindowsFormsEditorService service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                        if (ci != null && service != null)
                        {

                            var f = new Torravio.Framework.Application.PropertyPicker() { Height = 500, Width = 300 };
                            f.Show(service, ci, (string)obj, true);
                                string s = f.SelectedItemPath;
                                // An unchanged selection does not return here.
                                if ((string)obj != s)
                                {
                                    return s as string;
                                }
                        }
                    }
                }
            }
            if (instance is IAXDataTypeProvider)
            {
                IAXDataTypeProvider dp = (IAXDataTypeProvider)instance;
                // This path handles instances whose DataType derives from AXDataObject.
                if (dp as IAXSerializableComponent is IAXSerializableComponent ds && dp != null && typeof(AXDataObject).IsAssignableFrom(dp.DataType))
                {
                    var info = ds.Form?.DataSpace?.Session?.GetClassInfo(dp.DataType);
                    if (info != null && provider != null)
                    {
                        XPClassInfo ci = info;
                        IWindowsFormsEditorService service = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
                        if (ci != null && service != null)
                        {

                            var f = new Torravio.Framework.Application.PropertyPicker() { Height = 500, Width = 300 };
                            f.Show(service, ci, (string)obj, true);
                            string s = f.SelectedItemPath;
                            if ((string)obj != s)
                            {
                                return s as string;
                            }
                        }
                    }
                }
            }
            return obj;
        }

        /// <summary>
        /// A property grid with several objects selected passes an array. Only a one-element array
        /// is unwrapped; a larger array is returned as is, matches neither branch above, and
        /// EditValue leaves the value unchanged.
        /// </summary>
        static object GetEditedInstance(ITypeDescriptorContext context)
        {
            object[] instances = context?.Instance as object[];
            if(instances!=null && instances.Length == 1)
            {
                return instances.Single();
            }
            if (context == null)
            {
                return null;
            }
            
            return context.Instance;
        }
    }
}
