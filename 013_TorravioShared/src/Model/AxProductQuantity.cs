/*
 * Serializable quantity of one product tied to a warehouse and a warehouse group, each of the
 * three links held as a nullable id plus a cached object read through the base class's GetObject.
 * AxProduct lists these entries in its Quantities, and setting a public object property leaves its
 * id unchanged.
 */
using System;
using System.Runtime.Serialization;
using Torravio.Framework;

namespace Torravio.Shared.Model
{
    [DataContract()]
    public class AxProductQuantity : AxDataObjectBase<IAxProductQuantity>, IAxProductQuantity
	{
        private AxProduct _Product;
        private AxWarehouse _Warehouse;
        private AxWarehouseGroup _WarehouseGroup;

        #region *** Properties ***
        public AxProductQuantity()
        {
        }

        [DataMember(Order = 1)]
        public int Oid { get; set; }
        
        [DataMember(Order = 2)]
        public Guid? Goid { get; set; }

        [DataMember(Order = 3)]
        public String ThisString { get; set; }
        
        [DataMember(Order = 4)]
        public int? ProductId { get; set; }

        [DataMember(Order = 5)]
        public AxProduct Product { get => GetObject(_Product, ProductId); set => _Product = value; }
        /// <summary>
        /// The interface setter passes the current object, the incoming value and ProductId to
        /// CopyTo and casts the result to AxProduct; the warehouse and group setters below follow
        /// the same form.
        /// </summary>
        IAxProduct IAxProductQuantity.Product { get => Product; set => _Product = (AxProduct)CopyTo(Product, value, ProductId);}
        
        /// <summary>
        /// Non-nullable, so an entry created without a value holds 0.
        /// </summary>
        [DataMember(Order = 6)]
        public double Quantity { get; set; }
        
        [DataMember(Order = 7)]
        public int? WarehouseId { get; set; }

        [DataMember(Order = 8)]
        public AxWarehouse Warehouse { get => GetObject(_Warehouse, WarehouseId); set => _Warehouse = value; }
        IAxWarehouse IAxProductQuantity.Warehouse { get => Warehouse; set => _Warehouse = (AxWarehouse)CopyTo(Warehouse, value, WarehouseId);}
        
        [DataMember(Order = 9)]
        public int? WarehouseGroupId { get; set; }

        [DataMember(Order = 10)]
        public AxWarehouseGroup WarehouseGroup { get => GetObject(_WarehouseGroup, WarehouseGroupId); set => _WarehouseGroup = value; }
        IAxWarehouseGroup IAxProductQuantity.WarehouseGroup { get => WarehouseGroup; set => _WarehouseGroup = (AxWarehouseGroup)CopyTo(WarehouseGroup, value, WarehouseGroupId); }
		#endregion
    }
}
