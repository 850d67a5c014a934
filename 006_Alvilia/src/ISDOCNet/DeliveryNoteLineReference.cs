/*
 * Pairs a delivery note line identifier with a reference string, both null until assigned.
 */
using System.Diagnostics;
using System.Xml.Serialization;

namespace ISDOCNet
{
    [DebuggerStepThrough()]
    public class DeliveryNoteLineReference {
        
        private string _lineID;
        
        private string _ref;

        public string LineID {
            get {
                return this._lineID;
            }
            set {
                this._lineID = value;
            }
        }
        
        /// <summary>
        /// Named with @ because ref is a C# keyword; the property is read and written as ref.
        /// </summary>
        public string @ref {
            get {
                return this._ref;
            }
            set {
                this._ref = value;
            }
        }
    }
    }
