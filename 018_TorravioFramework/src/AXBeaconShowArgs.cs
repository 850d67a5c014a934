/*
 * Event data for showing a beacon; the constructor sets a point, an attached data object and a
 * property name.
 */
using System;
using System.Drawing;

namespace Torravio.Framework
{
    public class AXBeaconShowArgs : EventArgs
    {
        public Point Point;

        public object Data;

        public string PropertyName;

        public AXBeaconShowArgs(Point p, object data, string propertyName)
        {
            Point = p;
            Data = data;
            PropertyName = propertyName;
        }
    }
}
