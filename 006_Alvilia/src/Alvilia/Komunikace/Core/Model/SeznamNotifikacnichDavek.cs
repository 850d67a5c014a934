using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// Wrapper for a list of notification batches. The list may be null, empty or filled, and
    /// nothing here limits its size or contents.
    /// </summary>
    [DataContract(Name = "SeznamNotifikacnichDavek")]
    public class SeznamNotifikacnichDavek : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SeznamNotifikacnichDavek" /> class.
        /// </summary>
        public SeznamNotifikacnichDavek(List<NotifikacniDavka> notifikacniDavky = default)
        {
            // The caller's list instance is stored as given, not copied. Later changes to that
            // list show up in this record.
            NotifikacniDavky = notifikacniDavky;
        }

        /// <summary>
        /// Gets or Sets NotifikacniDavky
        /// </summary>
        [DataMember(Name = "notifikacniDavky", EmitDefaultValue = true)]
        public List<NotifikacniDavka> NotifikacniDavky { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // StringBuilder.Append on a List calls List.ToString, which gives the generic type
            // name and not the batches. A null list leaves the value empty.
            StringBuilder sb = new StringBuilder();
            sb.Append("class SeznamNotifikacnichDavek {\n");
            sb.Append("  NotifikacniDavky: ").Append(NotifikacniDavky).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Here the batches are written out in full, each serialized with its own contract,
            // unlike in ToString.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Always valid. Neither the list nor its batches are validated, so nested batch rules
            // do not run from here.
            yield break;
        }
    }
}
