using System;

namespace Torravio.Framework
{
    /// <summary>
    /// informace o tom, že jde o vyfiltrovanou kolekci
    /// </summary>
    public class AXFilteredCollection : Attribute
    {
        /// <summary>
        /// jaká je původní kolekce, pokud není dostupná pak null
        /// </summary>
        public string OriginalCollectionMember;
        /// <summary>
        /// Attribute that marks a collection member as a filtered view; the argument names the
        /// source collection member and may be null.
        /// </summary>
        public AXFilteredCollection(string originalCollection)
        {
            OriginalCollectionMember = originalCollection;
        }
    }
}
