/*
 * Serializable postal address with street, postal code, city, recipient, a link to AxCountry and
 * geographic coordinates. The country link pairs a nullable CountryId with a cached object read
 * through GetObject, and the IAxPostalAddress view of it is read-only. Latitude and Longitude are
 * non-nullable doubles, so an address without coordinates reads as 0, 0.
 */
using System;
using System.Runtime.Serialization;
using Torravio.Framework;

namespace Torravio.Shared.Model
{
    /// <summary>
    /// Address of the person
    /// </summary>
	[DataContract()]
    public class AxPostalAddress : AxDataObjectBase<IAxPostalAddress>, IAxPostalAddress
	{
        private AxCountry _Country;

        #region *** Properties ***
        public AxPostalAddress()
        {
        }

        [DataMember(Order = 1)]
        public int Oid { get; set; }
        
        [DataMember(Order = 2)]
        public Guid? Goid { get; set; }

        [DataMember(Order = 3)]
        public String ThisString { get; set; }
        
        [DataMember(Order = 4)]
        public int? CountryId { get; set; }

        [DataMember(Order = 5)]
        public AxCountry Country { get => GetObject(_Country, CountryId); set => _Country = value; }
        IAxCountry IAxPostalAddress.Country => Country;
        
		[DataMember(Order = 6)]
		public double Latitude { get; set; }

		[DataMember(Order = 7)]
		public double Longitude { get; set; }
        
		[DataMember(Order = 8)]
		public String City { get; set; }
        
        [DataMember(Order = 9)]
        public String PostalCode { get; set; }
        
        [DataMember(Order = 10)]
        public String Recepient { get; set; }

        [DataMember(Order = 11)]
        public String Street { get; set; }
        
        /// <summary>
        /// Street numbers are not stored; each read asks AxPostalAddressHelper, and without
        /// DataMember attributes they are left out of serialization.
        /// </summary>
        public String StreetNumber => AxPostalAddressHelper.GetStreetNumber(this);
        public String StreetNumber2 => AxPostalAddressHelper.GetStreetNumber(this);
        #endregion
    }
}
