#nullable enable
using System;
using System.Text;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using OpenAPIDateConverter = Alvilia.Komunikace.Core.Client.OpenAPIDateConverter;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// Metadata k notifika&#x10D;n&#xED; d&#xE1;vce
    /// </summary>
    [DataContract(Name = "NotifikacniDavka")]
    public class NotifikacniDavka : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotifikacniDavka" /> class.
        /// </summary>
        /// <param name="cisloDavky">Evidenční číslo dávky.</param>
        /// <param name="datovyZdroj">Označení datového zdroje.</param>
        /// <param name="datumUvolneniDavky">Datum uvolnění dávky.</param>
        /// <param name="pocetZmen">Počet změn osob dané organizace.</param>
        public NotifikacniDavka(int cisloDavky = default, string datovyZdroj = default, DateTime datumUvolneniDavky = default, int pocetZmen = default)
        {
            // CisloDavky and PocetZmen default to 0, and 0 is serialized as is because
            // EmitDefaultValue is true.
            this.CisloDavky = cisloDavky;
            this.DatovyZdroj = datovyZdroj;
            this.DatumUvolneniDavky = datumUvolneniDavky;
            this.PocetZmen = pocetZmen;
        }

		/// <summary>
        /// Evidenční číslo dávky
        /// </summary>
		/// <value>Evidenční číslo dávky</value>
		[DataMember(Name = "cisloDavky", EmitDefaultValue = true)]
		public int CisloDavky { get; set; }

		/// <summary>
        /// Označení datového zdroje
        /// </summary>
		/// <value>Označení datového zdroje</value>
		[DataMember(Name = "datovyZdroj", EmitDefaultValue = true)]
		public string DatovyZdroj { get; set; }

		/// <summary>
        /// Datum uvolnění dávky
        /// </summary>
		/// <value>Datum uvolnění dávky</value>
		[JsonConverter(typeof(OpenAPIDateConverter))]
		[DataMember(Name = "datumUvolneniDavky", EmitDefaultValue = true)]
		public DateTime DatumUvolneniDavky { get; set; }

		/// <summary>
        /// Počet změn osob dané organizace
        /// </summary>
		/// <value>Počet změn osob dané organizace</value>
		[DataMember(Name = "pocetZmen", EmitDefaultValue = true)]
		public int PocetZmen { get; set; }

		/// <summary>
		/// Returns the string presentation of the object
		/// </summary>
		/// <returns>String presentation of the object</returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("class NotifikacniDavka {\n");
			// The integers print with the current culture, and an unset date prints as
			// DateTime.MinValue.
			sb.Append("  CisloDavky: ").Append(CisloDavky).Append("\n");
			sb.Append("  DatovyZdroj: ").Append(DatovyZdroj).Append("\n");
			sb.Append("  DatumUvolneniDavky: ").Append(DatumUvolneniDavky).Append("\n");
			sb.Append("  PocetZmen: ").Append(PocetZmen).Append("\n");
			sb.Append("}\n");
			return sb.ToString();
		}

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // DatumUvolneniDavky goes through OpenAPIDateConverter, and the integers are written
            // as plain JSON numbers.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // DatovyZdroj (string) maxLength
            if (this.DatovyZdroj != null && this.DatovyZdroj.Length > 30)
            {
                // DatovyZdroj passes at up to 30 characters, and exactly 30 is allowed. Null or
                // empty passes.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for DatovyZdroj, length must be less than 30.", new [] { "DatovyZdroj" });
            }

            // CisloDavky and PocetZmen have no range check, so negative values are accepted.
            yield break;
        }
    }
}
