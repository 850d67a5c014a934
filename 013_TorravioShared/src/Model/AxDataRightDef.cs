/*
 * Data right definition linking a data type (AxDataInfo), a number series and a role to a
 * RightEnum value, together with a criteria string and a member name. Each link is a nullable id
 * plus a backing field. Getters resolve the link through GetObject, and the explicit interface
 * setters pass values through CopyTo.
 */
using Torravio.Framework;
using System.Runtime.Serialization;

namespace Torravio.Shared.Model
{
    [DataContract]
    public class AxDataRightDef : AxDataObjectBase<IAxDataRightDef>, IAxDataRightDef
    {
        [DataMember(Order = 1)] public int Oid { get; set; }
        [DataMember(Order = 2)] public Guid? Goid { get; set; }
        [DataMember(Order = 3)] public string ThisString { get; set; }
        [DataMember(Order = 4)] public int? DataId { get; set; }
        AxDataInfo _Data;

        [DataMember(Order = 5)]
        public AxDataInfo Data
        {
            get => GetObject<AxDataInfo>(_Data, DataId);
            set => _Data = value;
        }

        IAxDataInfo IAxDataRightDef.Data
        {
            get { return Data; }
            // Setting through IAxDataRightDef differs from the public Data setter: that setter
            // stores its value as is, while this one stores what CopyTo returns for the current
            // Data, the new value and DataId.
            set { _Data = this.CopyTo<AxDataInfo, IAxDataInfo>(Data, value, DataId); }
        }

        [DataMember(Order = 6)] public int? NumberSerieId { get; set; }
        AxNumberSerie _NumberSerie;

        [DataMember(Order = 7)]
        public AxNumberSerie NumberSerie
        {
            get => GetObject<AxNumberSerie>(_NumberSerie, NumberSerieId);
            set => _NumberSerie = value;
        }

        IAxNumberSerie IAxDataRightDef.NumberSerie
        {
            get { return NumberSerie; }
            set { _NumberSerie = this.CopyTo<AxNumberSerie, IAxNumberSerie>(NumberSerie, value, NumberSerieId); }
        }

        /// <summary>
        /// Serialized between the NumberSerie and Role members by its Order value; keep the numbers
        /// stable when adding members.
        /// </summary>
        [DataMember(Order = 8)] public RightEnum Right { get; set; }
        [DataMember(Order = 9)] public int? RoleId { get; set; }
        AxRole _Role;

        [DataMember(Order = 10)]
        public AxRole Role
        {
            get => GetObject<AxRole>(_Role, RoleId);
            set => _Role = value;
        }

        IAxRole IAxDataRightDef.Role
        {
            get { return Role; }
            set { _Role = this.CopyTo<AxRole, IAxRole>(Role, value, RoleId); }
        }

        /// <summary>
        /// Criteria and Member are stored as plain strings; nothing in this class parses or checks
        /// them.
        /// </summary>
        [DataMember(Order = 11)] public string Criteria { get; set; }
        [DataMember(Order = 12)] public string Member { get; set; }
    }
}
