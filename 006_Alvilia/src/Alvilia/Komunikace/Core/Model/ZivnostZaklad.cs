/*
 * Holds a ZivnostZaklad record: four DateTime values, two strings and four nullable lists of
 * nested model types, all in public auto-properties set by the constructor. It has the same ten
 * members and the same string rules as Zivnost, without the OboryCinnosti, OdpovedniZastupci and
 * Provozovny lists. Data flows in through the constructor or a deserializer and out through
 * ToString, ToJson or a data-contract serializer. Validate only inspects PredmetPodnikani and
 * DruhZivnosti, so dates and list contents are accepted as given.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Alvilia.Komunikace.Core.Client;

namespace Alvilia.Komunikace.Core.Model
{ 
    /// <summary>
    /// The DataContract name and the DataMember names fix the wire names. Json.NET uses them too,
    /// so renaming a C# property does not change the JSON keys, but editing a DataMember Name does.
    /// </summary>
    [DataContract(Name = "ZivnostZaklad")]
    public class ZivnostZaklad : IValidatableObject
    {
        /// <summary>
        /// All parameters default, so new ZivnostZaklad() yields MinValue dates and null strings
        /// and lists. A caller cannot distinguish an unset date from one explicitly set to
        /// MinValue.
        /// </summary>
        public ZivnostZaklad(DateTime datumVzniku = default(DateTime), DateTime datumZaniku = default(DateTime), DateTime platnostDo = default(DateTime), string? predmetPodnikani = default(string?), List<ZivnostProvozovnaPozastaveni>? pozastaveniZivnosti = default(List<ZivnostProvozovnaPozastaveni>?), List<ZivnostPodminky>? podminkyProvozovaniZivnosti = default(List<ZivnostPodminky>?), List<ZivnostPreruseni>? preruseniZivnosti = default(List<ZivnostPreruseni>?), List<ZivnostBezOZ>? zivnostBezOz = default(List<ZivnostBezOZ>?), DateTime datumAktualizace = default(DateTime), string? druhZivnosti = default(string?))
        {
            // Plain assignments with no validation. A too-long PredmetPodnikani is stored as given
            // and is reported only later, by Validate.
            DatumVzniku = datumVzniku;
            DatumZaniku = datumZaniku;
            PlatnostDo = platnostDo;
            PredmetPodnikani = predmetPodnikani;
            // The list arguments are kept as the caller's own instances, so later changes to those
            // lists through either reference are seen by both.
            PozastaveniZivnosti = pozastaveniZivnosti;
            PodminkyProvozovaniZivnosti = podminkyProvozovaniZivnosti;
            PreruseniZivnosti = preruseniZivnosti;
            ZivnostBezOz = zivnostBezOz;
            DatumAktualizace = datumAktualizace;
            DruhZivnosti = druhZivnosti;
        }

        /// <summary>
        /// Gets or Sets DatumVzniku
        /// </summary>
        [DataMember(Name = "datumVzniku", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]

        public DateTime DatumVzniku { get; set; }

        /// <summary>
        /// Gets or Sets DatumZaniku
        /// </summary>
        [DataMember(Name = "datumZaniku", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]

        public DateTime DatumZaniku { get; set; }

        /// <summary>
        /// Gets or Sets PlatnostDo
        /// </summary>
        [DataMember(Name = "platnostDo", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]

        public DateTime PlatnostDo { get; set; }

        /// <summary>
        /// Gets or Sets PredmetPodnikani
        /// </summary>
        [DataMember(Name = "predmetPodnikani", EmitDefaultValue = true)]
        public string? PredmetPodnikani { get; set; }

        /// <summary>
        /// Gets or Sets PozastaveniZivnosti
        /// </summary>
        [DataMember(Name = "pozastaveniZivnosti", EmitDefaultValue = true)]
        public List<ZivnostProvozovnaPozastaveni>? PozastaveniZivnosti { get; set; }

        /// <summary>
        /// Gets or Sets PodminkyProvozovaniZivnosti
        /// </summary>
        [DataMember(Name = "podminkyProvozovaniZivnosti", EmitDefaultValue = true)]
        public List<ZivnostPodminky>? PodminkyProvozovaniZivnosti { get; set; }

        /// <summary>
        /// Gets or Sets PreruseniZivnosti
        /// </summary>
        [DataMember(Name = "preruseniZivnosti", EmitDefaultValue = true)]
        public List<ZivnostPreruseni>? PreruseniZivnosti { get; set; }

        /// <summary>
        /// Gets or Sets ZivnostBezOz
        /// </summary>
        [DataMember(Name = "zivnostBezOz", EmitDefaultValue = true)]
        public List<ZivnostBezOZ>? ZivnostBezOz { get; set; }

        /// <summary>
        /// Gets or Sets DatumAktualizace
        /// </summary>
        [DataMember(Name = "datumAktualizace", EmitDefaultValue = true)]
        [JsonConverter(typeof(OpenAPIDateConverter))]

        public DateTime DatumAktualizace { get; set; }

        /// <summary>
        /// Gets or Sets DruhZivnosti
        /// </summary>
        [DataMember(Name = "druhZivnosti", EmitDefaultValue = true)]
        public string? DruhZivnosti { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Produces a readable multi-line dump in property declaration order, ending with a
            // closing brace line.
            StringBuilder sb = new StringBuilder();
            sb.Append("class ZivnostZaklad {\n");
            sb.Append("  DatumVzniku: ").Append(DatumVzniku).Append("\n");
            sb.Append("  DatumZaniku: ").Append(DatumZaniku).Append("\n");
            sb.Append("  PlatnostDo: ").Append(PlatnostDo).Append("\n");
            sb.Append("  PredmetPodnikani: ").Append(PredmetPodnikani).Append("\n");
            // List<T> does not override ToString, so this line shows the list's type name rather
            // than its items. A null list appends an empty value after the label.
            sb.Append("  PozastaveniZivnosti: ").Append(PozastaveniZivnosti).Append("\n");
            sb.Append("  PodminkyProvozovaniZivnosti: ").Append(PodminkyProvozovaniZivnosti).Append("\n");
            sb.Append("  PreruseniZivnosti: ").Append(PreruseniZivnosti).Append("\n");
            sb.Append("  ZivnostBezOz: ").Append(ZivnostBezOz).Append("\n");
            sb.Append("  DatumAktualizace: ").Append(DatumAktualizace).Append("\n");
            sb.Append("  DruhZivnosti: ").Append(DruhZivnosti).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Json.NET writes the object with indentation using the DataMember names. Nested
            // ZivnostProvozovnaPozastaveni and other list items are serialized through their own
            // attributes.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // The rules run top to bottom as the caller enumerates, and each one that fails adds a
            // separate result naming the property. For PredmetPodnikani the accepted range is 5 to
            // 750 characters inclusive. A length of 751 fails here, and a length of 750 does not.
            if (this.PredmetPodnikani != null && this.PredmetPodnikani.Length > 750)
            {
                yield return new ValidationResult("Invalid value for PredmetPodnikani, length must be less than 750.", [
                    "PredmetPodnikani"
                ]);
            }

            // A 3-character value fails here. Null values bypass both length checks.
            if (this.PredmetPodnikani != null && this.PredmetPodnikani.Length < 5)
            {
                yield return new ValidationResult("Invalid value for PredmetPodnikani, length must be greater than 5.", [
                    "PredmetPodnikani"
                ]);
            }

            // With the following check this allows only a one-character DruhZivnosti or null. "XY"
            // fails here with one result.
            if (this.DruhZivnosti != null && this.DruhZivnosti.Length > 1)
            {
                yield return new ValidationResult("Invalid value for DruhZivnosti, length must be less than 1.", [
                    "DruhZivnosti"
                ]);
            }

            // Reached only by the empty string, since it is the sole non-null string shorter than
            // 1.
            if (this.DruhZivnosti != null && this.DruhZivnosti.Length < 1)
            {
                yield return new ValidationResult("Invalid value for DruhZivnosti, length must be greater than 1.", [
                    "DruhZivnosti"
                ]);
            }

        }
    }

}
