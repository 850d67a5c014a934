/*
 * Plain audit records. AxLog describes a logged event with its severity, user, database, host and
 * application details, plus an optional exception chain. AxDataChangeLog records a create, update
 * or delete of data, with old and new values for each property. The explicit interface members
 * return the concrete host, application and exception objects typed as interfaces.
 */
using Torravio.Shared.Datalayer;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Torravio.Shared.Model
{
    public class AxLog : IAxLog, IAxLogBase
    {
        public string id { get; set; }
        public string Data { get; set; }
        /// <summary>
        /// Date is computed from Time on every read using the year-month-day pattern. It has no
        /// setter, changes whenever Time does, and drops the time of day.
        /// </summary>
        public string Date => Time.ToString("yyyy-MM-dd");
        public string Database { get; set; }
        public AxLogException Exception { get; set; }
        /// <summary>
        /// This returns the same object as the concrete property, typed as the interface. It is
        /// read-only on the interface, so writes must go through the concrete property.
        /// </summary>
        IAxLogException IAxLog.Exception => Exception;
        public string Message { get; set; }
        public LogLevel Severity { get; set; }
        public DateTime Time { get; set; }
        public string Title { get; set; }
        public string User { get; set; }
        public AxHostInfo HostInfo { get; set; }
        IAxHostInfo IAxLog.HostInfo => HostInfo;
        public AxApplicationInfo ApplicationInfo { get; set; }
        IAxApplicationInfo IAxLogBase.ApplicationInfo => ApplicationInfo;
    }

    public class AxApplicationInfo : IAxApplicationInfo
    {
        public string Application { get; set; }
        public string Build { get; set; }
        public string Version { get; set; }
    }
    public class AxHostInfo : IAxHostInfo
    {
        public string Platform { get; set; }
        public string Url { get; set; }
        public string Version { get; set; }
        public string UserAgent { get; set; }
        public string IpAddress { get; set; }
        public string MacAdress { get; set; }
        public string Location { get; set; }
    }
    public class AxLogException : IAxLogException
    {
        /// <summary>
        /// Nested InnerException values form a chain, and a null value ends it.
        /// </summary>
        public AxLogException InnerException { get; set; }
        IAxLogException IAxLogException.InnerException => InnerException;
        public string Message { get; set; }
        public string StackTrace { get; set; }
    }
    public class AxDataChangeLog
    {
        public string id { get; set; }


        public string Data { get; set; }
        public string MasterData { get; set; }
        public string DataThisString { get; set; }
        public string DataType { get; set; }

        public string Database { get; set; }

        /// <summary>
        /// Details starts as an empty list, so entries can be added without a null check.
        /// </summary>
        public List<AxDataChangeLogDetail> Details { get; set; } = new();

        public DateTime Time { get; set; }
        public string User { get; set; }
        public AxApplicationInfo ApplicationInfo { get; set; }
        /// <summary>
        /// Type defaults to Create, the enum's first member with value 0, when it is never
        /// assigned.
        /// </summary>
        public AxDataChangeLogTypeEnum Type { get; set; }

        public enum AxDataChangeLogTypeEnum
        {
            Create,
            Update,
            Delete
        }

    }
    public class AxDataChangeLogDetail
    {
        public string PropertyName { get; set; }
        public string OldValue { get; set; }
        public string NewValue { get; set; }
    }
}
