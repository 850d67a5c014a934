/*
 * Event data that carries a DevExpress appearance object and the data item it styles, with a
 * Handled flag for handlers to set.
 */
using System;

namespace Torravio.Framework.Application
{
    public class CustomAppearanceEventArgs:EventArgs
    {
        public DevExpress.Utils.AppearanceObject Appearance;
        public bool Handled;
        public Object Data;
        public CustomAppearanceEventArgs(DevExpress.Utils.AppearanceObject appearance, object data)
        {
            this.Appearance = appearance;
            Data = data;
        }
    }
}
