/*
 * A serializable data point for line graphs: a date, a decimal value and a label, written out in
 * that member order.
 */
using System;
using System.Runtime.Serialization;
using Torravio.Shared.Model;

namespace Torravio.Shared.Data
{
    public class AxDashboardBase
    {

    }
    /// <summary>
    /// result for line graph
    /// </summary>
    [DataContract()]
    public class AxDashboardLineGraph
    {
        [DataMember(Order = 1)]
        public DateTime Date { get; set; }
        [DataMember(Order = 2)]
        public decimal Value { get; set; }
        [DataMember(Order = 3)]
        public string Label { get; set; }
    }
}
