using System;
using System.Runtime.Serialization;
using Torravio.Framework;

namespace Torravio.Shared.Model
{
    //800-8330-50
    /// <summary>
    /// Informace o datovém objektu.
    /// </summary>
    public interface IAxDataInfo:IAxDataObject
    {
        /// <summary>
        /// Name and caption of the data type.
        /// </summary>
        string? Name { get; set; }
        string? Caption { get; set; }
        /// <summary>
        /// Typ datového objektu.
        /// </summary>
        [IgnoreDataMember] Type DataType { get; set; }
        /// <summary>
        /// Vrací či nastavuje zda se jedná o objekt, kde se loguje jeho změna.
        /// </summary>
        bool LogChanges { get; set; }
        /// <summary>
        /// Identifikátor typu objektu.
        /// </summary>
        int ObjectTypeOid { get; set; }
        /// <summary>
        /// Základní kritéria.
        /// </summary>
        [IgnoreDataMember] string? BasicCriteria { get; set; }
    }
}
