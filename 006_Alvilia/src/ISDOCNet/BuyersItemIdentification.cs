/*
 * Carries one string ID for an item as the buyer identifies it; it stays null until assigned.
 */
using System.Diagnostics;
using System.Xml.Serialization;

namespace ISDOCNet
{
    [DebuggerStepThrough()]
    public class BuyersItemIdentification {
        
        private string _id;

        public string ID {
            get {
                return this._id;
            }
            set {
                this._id = value;
            }
        }
    }
}
