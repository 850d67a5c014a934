/*
 * Plain holder for an anonymous customer's identifier and the scheme naming it, with both strings
 * null until assigned.
 */
using System.Diagnostics;
using System.Xml.Serialization;

namespace ISDOCNet
{
    [DebuggerStepThrough()]
    public class AnonymousCustomerParty {
        
        private string _id;
        
        /// <summary>
        /// Kept independent of ID; nothing here checks that the two are set together.
        /// </summary>
        private string _iDScheme;

        public string ID {
            get {
                return this._id;
            }
            set {
                this._id = value;
            }
        }
        
        public string IDScheme {
            get {
                return this._iDScheme;
            }
            set {
                this._iDScheme = value;
            }
        }
    }
}
