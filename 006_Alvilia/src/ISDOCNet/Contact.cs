/*
 * Groups a contact's name, telephone and e-mail as three unchecked strings.
 */
using System.Diagnostics;
using System.Xml.Serialization;

namespace ISDOCNet
{
    [DebuggerStepThrough()]
    public class Contact {
        
        private string _name;
        
        private string _telephone;
        
        private string _electronicMail;

        /// <summary>
        /// Leaves all three fields null; a public parameterless constructor is what XmlSerializer
        /// needs to create instances.
        /// </summary>
        public Contact() { }
        /// <summary>
        /// Stores the three values as given, with no trimming or format check, so empty or null
        /// strings pass through.
        /// </summary>
        public Contact(string name,string telephone,string electronicMail) { 
        this._name =name;
            this._telephone = telephone;
            this._electronicMail = electronicMail;
        }

            public string Name {
            get {
                return this._name;
            }
            set {
                this._name = value;
            }
        }
        
        public string Telephone {
            get {
                return this._telephone;
            }
            set {
                this._telephone = value;
            }
        }
        
        public string ElectronicMail {
            get {
                return this._electronicMail;
            }
            set {
                this._electronicMail = value;
            }
        }
    }
}
