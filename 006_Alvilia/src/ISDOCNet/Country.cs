/*
 * Stores a country as a code and a display name, with a factory for the Czech Republic entry.
 */
using System.Xml.Serialization;

namespace ISDOCNet
{
    public class Country
    {
        
        private string _identificationCode;
        
        private string _name;
        
        public string IdentificationCode {
            get {
                return this._identificationCode;
            }
            set {
                this._identificationCode = value;
            }
        }
        
        public string Name {
            get {
                return this._name;
            }
            set {
                this._name = value;
            }
        }
        /// <summary>
        /// Returns a new instance on each call, so callers may change it without affecting others;
        /// the code is the ISO 3166 two-letter form.
        /// </summary>
        public static Country CzechRepulic()
        {
         return new Country() { IdentificationCode = "CZ", Name = "Czech Republic" };
        }
    }   
    }
