/*
 * Pairs a paragraph identifier with a reference string, both plain and null until set.
 */
using System.Diagnostics;
using System.Xml.Serialization;

namespace ISDOCNet
{
    [DebuggerStepThrough()]
    public class ContractLineReference {
        
        private string _paragraphID;
        
        private string _ref;

        public string ParagraphID {
            get {
                return this._paragraphID;
            }
            set {
                this._paragraphID = value;
            }
        }
        
        /// <summary>
        /// The @ prefix lets the C# keyword ref serve as the property name, so the member is still
        /// named ref.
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
