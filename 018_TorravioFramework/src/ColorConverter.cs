/*
 * XPO value converter that stores a Color as its 32-bit ARGB integer and rebuilds the Color on
 * load; values of any other type map to null.
 */
using DevExpress.Xpo.Metadata;
using System;
using System.Drawing;


namespace Torravio.Framework
{

  
  public class ColorConverter : ValueConverter
  {
    public override Type StorageType
    {
      get{
        return typeof(Int32);
      }
    }
    
    public override object ConvertFromStorageType(object value)
    {
      if(value is Int32){
        return Color.FromArgb((Int32) value);
      }
      else
        return null;
    }
    
    public override object ConvertToStorageType(object value)
    {
      if(value is Color){
        // For example, opaque red is stored as -65536 (0xFFFF0000).
        return ((Color)value).ToArgb();
      }
      else
        return null;
    }
  }
  
}
