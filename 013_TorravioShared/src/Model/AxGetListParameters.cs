/*
 * Paging, filtering and ordering options for a list request, built on the context parameters.
 */
using Torravio.WMS;
using System.Runtime.Serialization;

namespace Torravio.Shared.Model
{
    [DataContract]
    public class AxGetListParameters : AxContextBaseParameters
    {
        [DataMember(Order = 1)] public string Criteria { get; set; }
        [DataMember(Order = 2)] public string Filter { get; set; }
        [DataMember(Order = 3)] public int Take { get; set; }
        [DataMember(Order = 4)] public int Skip { get; set; }
        [DataMember(Order = 5)] public int[] Oids { get; set; }
        /// <summary>
        /// Initialized to an empty list, so code that constructs the object can add orderings
        /// without a null check.
        /// </summary>
        [DataMember(Order = 6)] public List<AxGetListOrdering> OrderBy { get; set; } = new();

        /// <summary>
        /// Lets an (oids, context holder) tuple be used where parameters are expected. For example,
        /// (new[] { 3, 7 }, holder) yields Oids {3, 7}, Take and Skip 0, an empty OrderBy, and the
        /// holder's context applied through SetContext.
        /// </summary>
        public static implicit operator AxGetListParameters(
            (int[] Oids, IAxUserContextHolder UserContextHolder) p)
        {
            var o = new AxGetListParameters { Oids = p.Oids };
            o.SetContext(p.UserContextHolder);
            return o;
        }
    }
}
