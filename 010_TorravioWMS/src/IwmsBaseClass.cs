/*
 * Base contract shared by WMS entities: an integer id, a last-update time and a text field, marked
 * as data members 1 to 3.
 */
using System;
using System.Runtime.Serialization;

namespace Torravio.WMS
{
    public interface IwmsBaseClass
    {
        [DataMember(Order = 1)] int Id { get; set; }
        [DataMember(Order = 2)] DateTime LastUpdated { get; set; }
        [DataMember(Order = 3)] string ThisString { get; set; }
    }
}
