/*
 * XPO converter storing a Version as its string; non-Version values store as null, "1.2.3" reads
 * back as Version 1.2.3, and a null or unparsable string reads back as new Version(), i.e. 0.0.
 */
using System;
using DevExpress.Xpo.Metadata;

namespace Alvilia.Aplikace
{
    public class VersionValueConverter : ValueConverter
    {
        public override Type StorageType => typeof(string);

        public override object ConvertToStorageType(object value)
        {
            return value is not Version ? null : (value as Version).ToString();
        }
        public override object ConvertFromStorageType(object value)
        {
            if (value is string text)
                if (Version.TryParse(text, out var result))
                {
                    return result;
                }
            return new Version();
        }
    }
}
