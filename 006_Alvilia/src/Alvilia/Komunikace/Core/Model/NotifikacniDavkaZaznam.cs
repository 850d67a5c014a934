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
    /// Notifika&#x10D;n&#xED; d&#xE1;vka se seznamem notifikac&#xED;
    /// </summary>
    [DataContract(Name = "NotifikacniDavkaZaznam")]
    public class NotifikacniDavkaZaznam : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NotifikacniDavkaZaznam" /> class.
        /// </summary>
        /// <param name="cisloDavky">Evidenční číslo dávky.</param>
        /// <param name="datovyZdroj">Označení datového zdroje.</param>
        /// <param name="datumUvolneniDavky">Datum uvolnění dávky.</param>
        /// <param name="pocetZmen">Počet změn osob dané organizace.</param>
        /// <param name="seznamNotifikaci">Informace o notifikaci.</param>
        public NotifikacniDavkaZaznam(int cisloDavky = default, string datovyZdroj = default, DateTime datumUvolneniDavky = default, int pocetZmen = default, List<Notifikace> seznamNotifikaci = default)
        {
            // SeznamNotifikaci is kept by reference. PocetZmen is stored independently and is
            // never compared with the list's Count.
            this.CisloDavky = cisloDavky;
            this.DatovyZdroj = datovyZdroj;
            this.DatumUvolneniDavky = datumUvolneniDavky;
            this.PocetZmen = pocetZmen;
            this.SeznamNotifikaci = seznamNotifikaci;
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
        /// Informace o notifikaci
        /// </summary>
		/// <value>Informace o notifikaci</value>
		[DataMember(Name = "seznamNotifikaci", EmitDefaultValue = true)]
		public List<Notifikace> SeznamNotifikaci { get; set; }

		/// <summary>
		/// Returns the string presentation of the object
		/// </summary>
		/// <returns>String presentation of the object</returns>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("class NotifikacniDavkaZaznam {\n");
			sb.Append("  CisloDavky: ").Append(CisloDavky).Append("\n");
			sb.Append("  DatovyZdroj: ").Append(DatovyZdroj).Append("\n");
			sb.Append("  DatumUvolneniDavky: ").Append(DatumUvolneniDavky).Append("\n");
			sb.Append("  PocetZmen: ").Append(PocetZmen).Append("\n");
			// This prints the List type name, not the Notifikace entries.
			sb.Append("  SeznamNotifikaci: ").Append(SeznamNotifikaci).Append("\n");
			sb.Append("}\n");
			return sb.ToString();
		}

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Each Notifikace is serialized by its own attributes. A null list becomes null, not
            // [].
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
                // DatovyZdroj passes at 0 through 30 characters, the same rule as
                // NotifikacniDavka.
                yield return new System.ComponentModel.DataAnnotations.ValidationResult("Invalid value for DatovyZdroj, length must be less than 30.", new [] { "DatovyZdroj" });
            }

            // Notifikace items are not validated from here. Their IcoId pattern is checked only
            // when they are validated directly.
            yield break;
        }
    }
}
