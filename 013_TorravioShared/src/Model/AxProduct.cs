/*
 * Serializable product record with code, name, description, EAN barcode and a kind, linked to a
 * supplier subject and carrying a list of AxProductQuantity entries. Kind and Supplier each pair a
 * nullable id with a cached object read through GetObject; through IAxProduct both are read-only,
 * so changes go through the public properties.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Torravio.Framework;

namespace Torravio.Shared.Model
{
    [DataContract()]
    public class AxProduct : AxDataObjectBase<IAxProduct>, IAxProduct
	{
        private AxProductKind _Kind;
        private AxSubject _Supplier;

        #region *** Properties ***
        public AxProduct()
        {
        }

        [DataMember(Order = 1)]
        public int Oid { get; set; }
        
        [DataMember(Order = 2)]
        public Guid? Goid { get; set; }

        [DataMember(Order = 3)]
        public String ThisString { get; set; }
        
        [DataMember(Order = 4)]
        public int? KindId { get; set; }

        [DataMember(Order = 5)]
        public AxProductKind Kind { get => GetObject(_Kind, KindId); set => _Kind = value; }
        IAxProductKind IAxProduct.Kind => Kind;

        /// <summary>
        /// Nullable and independent of Quantities; nothing here sums or copies one into the other.
        /// </summary>
        [DataMember(Order = 6)]
        public double? Quantity { get; set; }
        
        [DataMember(Order = 7)]
        public int? SupplierId { get; set; }

        [DataMember(Order = 8)]
        public AxSubject Supplier { get => GetObject(_Supplier, SupplierId); set => _Supplier = value; }
        IAxSubject IAxProduct.Supplier => Supplier;
        
        /// <summary>
        /// Unique code
        /// </summary>
		[DataMember(Order = 9)]
		public String Code { get; set; }

        /// <summary>
        /// Description
        /// </summary>
		[DataMember(Order = 10)]
		public String Description { get; set; }

        /// <summary>
        /// EAN13 Barcode number
        /// </summary>
		[DataMember(Order = 11)]
		public String EAN { get; set; }

        /// <summary>
        /// Name
        /// </summary>
		[DataMember(Order = 12)]
		public String Name { get; set; }

		/// <summary>
		/// No initializer, so Quantities is null until assigned or deserialized; the IAxProduct
		/// view returns this same list typed as IEnumerable, null included.
		/// </summary>
		[DataMember(Order = 13)]
        public List<AxProductQuantity> Quantities { get; set; }
        IEnumerable<IAxProductQuantity> IAxProduct.Quantities => Quantities;
        #endregion
    }
}
