using System;
using System.Runtime.Serialization;
using Torravio.Framework;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// This class enables you to construct numeration sequences (e.g. for invoices). 
    /// Because there is always the task to quickly and correctly assign a consecutive number to a data record (such as invoice number).
    /// </summary>
	[DataContract()]
    public class AxNumberSerie : AxDataObjectBase<IAxNumberSerie>, IAxNumberSerie, IAxCodeNameBase
	{
        /// <summary>
        /// Caches for linked records, each resolved lazily from its matching id property.
        /// </summary>
        private AxDataInfo _DataInfo;
        private AxDataTemplate _Template;
        private AxYear _Year;

        #region *** Properties ***
        public AxNumberSerie()
        {
        }

        [DataMember(Order = 1)]
        public int Oid { get; set; }

        [DataMember(Order = 2)]
        public Guid? Goid { get; set; }

        [DataMember(Order = 3)]
        public String ThisString { get; set; }
        
        /// <summary>
        /// Unique code of serie (e.g. InVC - for customers invoices, offVC - external invoices, offPB - external employee's bills, ... )
        /// </summary>
		[DataMember(Order = 4)]
		public string Code { get; set; }

        /// <summary>
        /// Name of the serie e.g. Outgoing invoices
        /// </summary>
		[DataMember(Order = 5)]
		public string Name { get; set; }
        
        [DataMember(Order = 6)]
        public int? DataInfoId { get; set; }

        /// <summary>
        /// Returns the cached data info or resolves it from DataInfoId.
        /// </summary>
        [DataMember(Order = 7)]
        public AxDataInfo DataInfo { get => GetObject(_DataInfo, DataInfoId); set => _DataInfo = value; }
        IAxDataInfo IAxNumberSerie.DataInfo { get => DataInfo; set => _DataInfo = (AxDataInfo)CopyTo(DataInfo, value, DataInfoId);}

        /// <summary>
        /// What happens when assigned number isn't used and all higher number are used. 
        /// Such record must be cancelled to fill the gap. 
        /// It's flag DeactivateTheRequest.
        /// </summary>
		[DataMember(Order = 8)]
		public bool DoNotFillMissingNumers { get; set; }

		/// <summary>
		/// Start, End and Last are 64-bit, so series can run past the int range; nothing here
		/// enforces Start &lt;= Last &lt;= End.
		/// </summary>
		[DataMember(Order = 9)]
		public long End { get; set; }

		[DataMember(Order = 10)]
		public long Last { get; set; }

        /// <summary>
        /// Number series are sorted using this criteria
        /// </summary>
		[DataMember(Order = 11)]
		public int Order { get; set; }

		/// <summary>
		/// First number of the range; nothing here keeps it at or below End.
		/// </summary>
		[DataMember(Order = 12)]
		public long Start { get; set; }
        
        [DataMember(Order = 13)]
        public int? TemplateId { get; set; }

        /// <summary>
        /// Resolved through GetObject from the cached template or TemplateId.
        /// </summary>
        [DataMember(Order = 14)]
        public AxDataTemplate Template { get => GetObject(_Template, TemplateId); set => _Template = value; }
        IAxDataTemplate IAxNumberSerie.Template { get => Template; set => _Template = (AxDataTemplate)CopyTo(Template, value, TemplateId);}
        
        /// <summary>
        /// Number Serie can be defined in period scope - Year dimension must exist in this case. 
        /// When Number Serie is connected with Year.
        /// </summary>
        [DataMember(Order = 15)]
        public int? YearId { get; set; }

        /// <summary>
        /// Returns the cached year or resolves it from YearId; a null YearId leaves the series
        /// without a period scope.
        /// </summary>
        [DataMember(Order = 16)]
        public AxYear Year { get => GetObject(_Year, YearId); set => _Year = value; }
        /// <summary>
        /// Interface setter copies through CopyTo and casts the result back to AxYear.
        /// </summary>
        IAxYear IAxNumberSerie.Year { get => Year; set => _Year = (AxYear)CopyTo(Year, value, YearId);}
        #endregion
    }
}
