/*
 * Event data used to supply an image, or an image name, for a data item.
 */
using System;
using System.Drawing;

namespace Torravio.Framework.Application
{
    public class CustomImageEventArgs : EventArgs
    {
        public Image Image;
        public Object forData;
        public string ImageName;
    }
}
