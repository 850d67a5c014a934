/*
 * Data rule definition tying a number series and a role to a criteria string and a message
 * expression. Both links are kept as an id plus a backing field that is read through GetObject.
 */
using System.Runtime.Serialization;

namespace Torravio.Shared.Model
{
    [DataContract]
    public class AxDataRuleDef : AxDataObjectBase<IAxDataRuleDef>, IAxDataRuleDef
    {
        [DataMember(Order = 1)] public int Oid { get; set; }
        [DataMember(Order = 2)] public Guid? Goid { get; set; }
        [DataMember(Order = 3)] public string ThisString { get; set; }
        [DataMember(Order = 4)] public int? NumberSerieId { get; set; }
        AxNumberSerie _NumberSerie;

        [DataMember(Order = 5)]
        public AxNumberSerie NumberSerie
        {
            get => GetObject<AxNumberSerie>(_NumberSerie, NumberSerieId);
            set => _NumberSerie = value;
        }

        /// <summary>
        /// Unlike AxDataRightDef, this interface view has only a getter, so through IAxDataRuleDef
        /// both NumberSerie and Role can only be read; set them through the public properties.
        /// </summary>
        IAxNumberSerie IAxDataRuleDef.NumberSerie => NumberSerie;

        [DataMember(Order = 6)] public int? RoleId { get; set; }
        AxRole _Role;

        [DataMember(Order = 7)]
        public AxRole Role
        {
            get => GetObject<AxRole>(_Role, RoleId);
            set => _Role = value;
        }

        IAxRole IAxDataRuleDef.Role => Role;

        [DataMember(Order = 8)] public string Criteria { get; set; }
        [DataMember(Order = 9)] public string MessageExpression { get; set; }
    }
}
