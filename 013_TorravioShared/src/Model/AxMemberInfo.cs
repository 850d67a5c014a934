/*
 * Per-member display settings: a Format link (FormatId plus a backing field read through
 * GetObject), a Formats list, conditional appearance entries, an alias, and user-defined and log
 * flags.
 */
using System.Runtime.Serialization;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Specifies Member (Property) formation and appereance
    /// </summary>
    [DataContract]
    public class AxMemberInfo : AxDataObjectBase<IAxMemberInfo>, IAxMemberInfo
    {
        [DataMember(Order = 1)] public int Oid { get; set; }
        [DataMember(Order = 2)] public Guid? Goid { get; set; }
        [DataMember(Order = 3)] public string ThisString { get; set; }
        [DataMember(Order = 4)] public int? FormatId { get; set; }
        AxMemberInfoFormat _Format;

        [DataMember(Order = 5)]
        public AxMemberInfoFormat Format
        {
            get => GetObject<AxMemberInfoFormat>(_Format, FormatId);
            set => _Format = value;
        }

        IAxMemberInfoFormat IAxMemberInfo.Format
        {
            get { return Format; }
            // Only the single Format can be set through IAxMemberInfo, and the value passes
            // through CopyTo; the two lists are exposed as read-only IEnumerable views.
            set { _Format = this.CopyTo<AxMemberInfoFormat, IAxMemberInfoFormat>(Format, value, FormatId); }
        }

        [DataMember(Order = 6)] public bool IsUserDefined { get; set; }
        [DataMember(Order = 7)] public bool Log { get; set; }
        [DataMember(Order = 8)] public string Alias { get; set; }
        [DataMember(Order = 9)] public List<AxMemberInfoConditionalFormat> Appereance { get; set; }

        /// <summary>
        /// Returns the same list instance, or null when Appereance was never set, since no
        /// initializer creates it; Formats below behaves the same way.
        /// </summary>
        IEnumerable<IAxMemberInfoConditionalFormat> IAxMemberInfo.Appereance => Appereance;

        [DataMember(Order = 10)] public List<AxMemberInfoFormat> Formats { get; set; }

        IEnumerable<IAxMemberInfoFormat> IAxMemberInfo.Formats => Formats;

        [DataMember(Order = 11)] public string Name { get; set; }
    }
}
