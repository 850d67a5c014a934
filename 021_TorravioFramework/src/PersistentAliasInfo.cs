/*
 * Value type bundling an alias's expression, name, caption, type, mask and getter; assigning it
 * copies every field.
 */
using DevExpress.Xpo;
using System;

namespace Torravio.Framework
{
    /// <summary>
    /// Struktura pro sběr dat pro alias
    /// </summary>
    public struct PersistentAliasInfo
    {
        public string Expression { get; set; }
        public string Name { get; set; }
        public string Caption { get; set; }
        public Type DataType { get; set; }
        public string Mask { get; set; }
        public Func<object, object> GetFunc { get; set; }
    }


}
