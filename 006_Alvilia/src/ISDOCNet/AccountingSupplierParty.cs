/*
 * Wraps the supplier party of an ISDOC document in one Party property.
 */
using System.Diagnostics;
using System.Xml.Serialization;

namespace ISDOCNet
{
    [DebuggerStepThrough()]
    public class AccountingSupplierParty {
        
        private Party _party;
        
        /// <summary>
        /// Creating the Party here means reads of Party return an object until null is assigned.
        /// </summary>
        public AccountingSupplierParty() {
            this.Party = new Party();
        }
        
        public Party Party {
            get {
                return this._party;
            }
            set {
                this._party = value;
            }
        }
    }
}
