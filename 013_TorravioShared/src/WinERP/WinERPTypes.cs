/*
 * Declares data contracts for an oid request, a serialized response, a keys query by class name,
 * criteria and sort list, and a rows-by-oids query that names the properties to return. The short
 * DataMember form and the fully qualified form are the same attribute, so Order numbering works
 * the same way in all of them.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Torravio.Shared.WinERP
{
    [System.Runtime.Serialization.DataContract()]
    public class axOidRequest
    {
        [System.Runtime.Serialization.DataMember(Order = 1)]
        public int Oid { get; set; }
    }

    [System.Runtime.Serialization.DataContract()]
    public class axDokladInfoResponse
    {
        [System.Runtime.Serialization.DataMember(Order = 1)]
        public string Serializace { get; set; }
    }

    [System.Runtime.Serialization.DataContract()]
    public class axViewGetKeysRequest
    {
        [DataMember(Order = 1)]
        public string ClassName { get; set; }

        [DataMember(Order = 2)]
        public string AssemblyName { get; set; }

        [DataMember(Order = 3)]
        public string Criteria { get; set; }

        /// <summary>
        /// Sorts starts empty rather than null on a new instance. Each entry holds a Name, an
        /// optional Criteria and an IsDesc flag.
        /// </summary>
        [DataMember(Order = 4)]
        public List<axViewGetKeysRequestSortInfo> Sorts { get; set; } = new List<axViewGetKeysRequestSortInfo>();
    }

    [System.Runtime.Serialization.DataContract()]
    public class axViewGetKeysRequestSortInfo
    {
        [System.Runtime.Serialization.DataMember(Order = 1)]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMember(Order = 2)]
        public string Criteria { get; set; }

        [System.Runtime.Serialization.DataMember(Order = 3)]
        public bool IsDesc { get; set; }
    }

    [System.Runtime.Serialization.DataContract()]
    public class axViewGetKeysResponse
    {
        /// <summary>
        /// Keys has no default, so it stays null until assigned.
        /// </summary>
        [DataMember(Order = 1)]
        public int[] Keys { get; set; }
    }

    [System.Runtime.Serialization.DataContract()]
    public class axViewGetRowsByOidsRequest
    {
        [DataMember(Order = 1)]
        public string ClassName { get; set; }

        [DataMember(Order = 2)]
        public string Criteria { get; set; }

        /// <summary>
        /// Oids and Properties start empty. The response's Result starts as an empty
        /// AxSelectedStatementResult, so a new response never holds a null result.
        /// </summary>
        [DataMember(Order = 3)]
        public List<int> Oids { get; set; } = new List<int>();

        [DataMember(Order = 4)]
        public List<axViewGetRowsByOidsProperty> Properties { get; set; } = new List<axViewGetRowsByOidsProperty>();
    }

    [System.Runtime.Serialization.DataContract()]
    public class axViewGetRowsByOidsProperty
    {
        [DataMember(Order = 1)]
        public string Name { get; set; }

        [DataMember(Order = 2)]
        public string Criteria { get; set; }
    }

    [System.Runtime.Serialization.DataContract()]
    public class axViewGetRowsByOidsResponse
    {
        [DataMember(Order = 1)]
        public AxSelectedStatementResult Result { get; set; } = new AxSelectedStatementResult();
    }
}
