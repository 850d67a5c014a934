/*
 * Serializable month record bounded by DateFrom and DateTo and numbered within its year, linked to
 * an AxYear through the nullable YearId plus a privately cached object. Both dates are
 * non-nullable DateTime values, so an unset one reads as DateTime.MinValue.
 */
using System;
using System.Runtime.Serialization;
using Torravio.Framework;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// A month is a repetitive period within a year
    /// </summary>
	[DataContract()]
    public class AxMonth : AxDataObjectBase<IAxMonth>, IAxMonth
	{
        private AxYear _Year;

        #region *** Properties ***
        public AxMonth()
        {
        }

        [DataMember(Order = 1)]
        public int Oid { get; set; }
        
        [DataMember(Order = 2)]
        public Guid? Goid { get; set; }

        [DataMember(Order = 3)]
        public String ThisString { get; set; }
        
		[DataMember(Order = 4)]
		public DateTime DateFrom { get; set; }

		[DataMember(Order = 5)]
		public DateTime DateTo { get; set; }

        /// <summary>
        /// Identificator of month in the year (1..12)
        /// </summary>
		[DataMember(Order = 6)]
		public int Number { get; set; }
        
        [DataMember(Order = 7)]
        public int? YearId { get; set; }

        /// <summary>
        /// Getter hands the cached _Year and YearId to the base class's GetObject; setting the
        /// object leaves YearId unchanged.
        /// </summary>
        [DataMember(Order = 8)]
        public AxYear Year { get => GetObject(_Year, YearId); set => _Year = value; }
        IAxYear IAxMonth.Year { get => Year; set => _Year = (AxYear)CopyTo(Year, value, YearId);}
        #endregion
    }
}
