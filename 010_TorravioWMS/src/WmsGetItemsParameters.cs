/*
 * Serializable request for an item list: the item type and optional list options, as data members
 * 1 and 2.
 */
#nullable enable
using System.Runtime.Serialization;
using Torravio.Shared.Model;

namespace Torravio.WMS;


[DataContract]
public sealed class WmsGetItemsParameters
{
    [DataMember(Order = 1)]
    public wmsItemTypeEnum Type { get; set; }

    [DataMember(Order = 2)]
    public AxGetListParameters? Parameters { get; set; }
}
