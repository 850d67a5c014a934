/*
 * Holds one Zivnost record as a mutable data object: four DateTime values, two strings and seven
 * nullable lists of other model types, all kept in public auto-properties that the constructor
 * fills. Serializers read and write these properties under the names given in their DataMember
 * attributes, ToString and ToJson render them as text, and IValidatableObject.Validate checks only
 * the lengths of the two strings. The members are those of ZivnostZaklad plus OboryCinnosti,
 * OdpovedniZastupci and Provozovny, but the class does not derive from it. The two are kept in
 * step only by matching code.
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
    /// Under DataContract only members marked DataMember take part in serialization, and Json.NET
    /// also honors these attributes, so JSON keys are the lower-camel DataMember names such as
    /// "datumVzniku" rather than the C# property names.
    /// </summary>
    [DataContract(Name = "Zivnost")]
    public class Zivnost : IValidatableObject
    {
        /// <summary>
        /// Every parameter is optional. An omitted date becomes default(DateTime), which is
        /// DateTime.MinValue, and an omitted string or list becomes null, so an omitted date cannot
        /// be told apart from one deliberately set to MinValue.
        /// </summary>
        public Zivnost(DateTime datumVzniku = default(DateTime), DateTime datumZaniku = default(DateTime), DateTime platnostDo = default(DateTime), string? predmetPodnikani = default(string?), List<ZivnostProvozovnaPozastaveni>? pozastaveniZivnosti = default(List<ZivnostProvozovnaPozastaveni>?), List<ZivnostPodminky>? podminkyProvozovaniZivnosti = default(List<ZivnostPodminky>?), List<ZivnostPreruseni>? preruseniZivnosti = default(List<ZivnostPreruseni>?), List<ZivnostBezOZ>? zivnostBezOz = default(List<ZivnostBezOZ>?), DateTime datumAktualizace = default(DateTime), string? druhZivnosti = default(string?), List<ZivnostOborCinnosti>? oboryCinnosti = default(List<ZivnostOborCinnosti>?), List<AngazovanaOsobaRzp>? odpovedniZastupci = default(List<AngazovanaOsobaRzp>?), List<Provozovna>? provozovny = default(List<Provozovna>?))
        {
            // Values are copied straight into the setters without any checks, and lists are stored
            // as the same references the caller passed in. Length limits are applied only when
            // Validate is enumerated.
            DatumVzniku = datumVzniku;
            DatumZaniku = datumZaniku;
            PlatnostDo = platnostDo;
            PredmetPodnikani = predmetPodnikani;
            PozastaveniZivnosti = pozastaveniZivnosti;
            PodminkyProvozovaniZivnosti = podminkyProvozovaniZivnosti;
            PreruseniZivnosti = preruseniZivnosti;
            ZivnostBezOz = zivnostBezOz;
            DatumAktualizace = datumAktualizace;
            DruhZivnosti = druhZivnosti;
            OboryCinnosti = oboryCinnosti;
            OdpovedniZastupci = odpovedniZastupci;
            Provozovny = provozovny;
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
        /// Gets or Sets OboryCinnosti
        /// </summary>
        [DataMember(Name = "oboryCinnosti", EmitDefaultValue = true)]
        public List<ZivnostOborCinnosti>? OboryCinnosti { get; set; }

        /// <summary>
        /// Gets or Sets OdpovedniZastupci
        /// </summary>
        [DataMember(Name = "odpovedniZastupci", EmitDefaultValue = true)]
        public List<AngazovanaOsobaRzp>? OdpovedniZastupci { get; set; }

        /// <summary>
        /// Gets or Sets Provozovny
        /// </summary>
        [DataMember(Name = "provozovny", EmitDefaultValue = true)]
        public List<Provozovna>? Provozovny { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // Builds a multi-line listing with a header, one "Name: value" line per property in
            // declaration order, and a closing brace.
            StringBuilder sb = new StringBuilder();
            sb.Append("class Zivnost {\n");
            // Dates go through DateTime.ToString under the current culture, so the text varies
            // between machines, and an unset date prints as DateTime.MinValue.
            sb.Append("  DatumVzniku: ").Append(DatumVzniku).Append("\n");
            sb.Append("  DatumZaniku: ").Append(DatumZaniku).Append("\n");
            sb.Append("  PlatnostDo: ").Append(PlatnostDo).Append("\n");
            sb.Append("  PredmetPodnikani: ").Append(PredmetPodnikani).Append("\n");
            // A list is appended through object.ToString, which for List<T> yields the type name
            // and not the elements. A null list or string appends nothing, which leaves just the
            // label.
            sb.Append("  PozastaveniZivnosti: ").Append(PozastaveniZivnosti).Append("\n");
            sb.Append("  PodminkyProvozovaniZivnosti: ").Append(PodminkyProvozovaniZivnosti).Append("\n");
            sb.Append("  PreruseniZivnosti: ").Append(PreruseniZivnosti).Append("\n");
            sb.Append("  ZivnostBezOz: ").Append(ZivnostBezOz).Append("\n");
            sb.Append("  DatumAktualizace: ").Append(DatumAktualizace).Append("\n");
            sb.Append("  DruhZivnosti: ").Append(DruhZivnosti).Append("\n");
            sb.Append("  OboryCinnosti: ").Append(OboryCinnosti).Append("\n");
            sb.Append("  OdpovedniZastupci: ").Append(OdpovedniZastupci).Append("\n");
            sb.Append("  Provozovny: ").Append(Provozovny).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // Serializes the whole graph with Json.NET, nested list items included, with
            // indentation. The four date properties use OpenAPIDateConverter as their attributes
            // direct, and null members are still written because the default null handling
            // includes them.
            return JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }
        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<ValidationResult> IValidatableObject.Validate(ValidationContext validationContext)
        {
            // Each check yields on its own and the sequence is lazy, so the caller receives every
            // failing rule as it enumerates rather than only the first. A null string skips all
            // checks for that property. PredmetPodnikani passes for lengths 5 through 750
            // inclusive: 750 characters is accepted and 751 fails here.
            if (this.PredmetPodnikani != null && this.PredmetPodnikani.Length > 750)
            {
                yield return new ValidationResult("Invalid value for PredmetPodnikani, length must be less than 750.", [
                    "PredmetPodnikani"
                ]);
            }

            // A 4-character value fails here. A string cannot be both longer than 750 and shorter
            // than 5, so at most one PredmetPodnikani result is produced.
            if (this.PredmetPodnikani != null && this.PredmetPodnikani.Length < 5)
            {
                yield return new ValidationResult("Invalid value for PredmetPodnikani, length must be greater than 5.", [
                    "PredmetPodnikani"
                ]);
            }

            // Together with the next check, this accepts DruhZivnosti only when it is null or
            // exactly one character long. For example, "AB" (length 2) fails here.
            if (this.DruhZivnosti != null && this.DruhZivnosti.Length > 1)
            {
                yield return new ValidationResult("Invalid value for DruhZivnosti, length must be less than 1.", [
                    "DruhZivnosti"
                ]);
            }

            // Only the empty string can reach this result, because the only non-null length below
            // 1 is 0.
            if (this.DruhZivnosti != null && this.DruhZivnosti.Length < 1)
            {
                yield return new ValidationResult("Invalid value for DruhZivnosti, length must be greater than 1.", [
                    "DruhZivnosti"
                ]);
            }

        }
    }

}
