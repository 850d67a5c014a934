using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace Alvilia.Komunikace.Core.KB.KB04.Model
{
    /// <summary>
    /// Represents a collection of schemas that can wrap the actual data
    /// </summary>
    public abstract class AbstractOpenAPISchema
    {
        /// <summary>
        /// Custom JSON serializer settings
        /// </summary>
        public static readonly Newtonsoft.Json.JsonSerializerSettings SerializerSettings = new Newtonsoft.Json.JsonSerializerSettings
        {
            // OpenAPI generated types generally hide default constructors.
            ConstructorHandling = Newtonsoft.Json.ConstructorHandling.AllowNonPublicDefaultConstructor,
            MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Error,
            ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver
            {
                NamingStrategy = new Newtonsoft.Json.Serialization.CamelCaseNamingStrategy
                {
                    OverrideSpecifiedNames = false
                }
            }
        };

        /// <summary>
        /// A separate custom JSON serializer settings used when serializing additional properties.
        /// </summary>
        public static readonly Newtonsoft.Json.JsonSerializerSettings AdditionalPropertiesSerializerSettings = new Newtonsoft.Json.JsonSerializerSettings
        {
            // OpenAPI generated types generally hide default constructors.
            ConstructorHandling = Newtonsoft.Json.ConstructorHandling.AllowNonPublicDefaultConstructor,
            MissingMemberHandling = Newtonsoft.Json.MissingMemberHandling.Ignore,
            ContractResolver = new Newtonsoft.Json.Serialization.DefaultContractResolver
            {
                NamingStrategy = new Newtonsoft.Json.Serialization.CamelCaseNamingStrategy
                {
                    OverrideSpecifiedNames = false
                }
            }
        };

        /// <summary>
        /// Gets or Sets the actual instance
        /// </summary>
        /// <value>Object</value>
        public abstract object ActualInstance { get; set; }

        /// <summary>
        /// Returns true if Object is nullable
        /// </summary>
        /// <value>boolean</value>
        public bool IsNullable { get; protected set; }

        /// <summary>
        /// Gets or sets the schema type.
        /// </summary>
        /// <value>string</value>
        public string SchemaType { get; protected set; }

        
        /// <summary>
        /// Returns the JSON representation of the actual instance
        /// </summary>
        /// <returns>JSON string</returns>
        public abstract string ToJson();
    }
    
    /// <summary>
    /// ErrorResponse
    /// </summary>
    [DataContract(Name = "ErrorResponse")]
    public class ErrorResponse : IValidatableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorResponse" /> class.
        /// </summary>
        [JsonConstructorAttribute]
        protected ErrorResponse() { }
        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorResponse" /> class.
        /// </summary>
        /// <param name="error">error (required).</param>
        /// <param name="errorDescription">errorDescription.</param>
        public ErrorResponse(string error = default(string), string errorDescription = default(string))
        {
            // to ensure "error" is required (not null)
            if (error == null)
            {
                // Outside derived types, new ErrorResponse() binds to this constructor with error
                // left null and throws here. Deserialization goes through the protected
                // constructor marked JsonConstructor, which skips this null check.
                throw new ArgumentNullException("error is a required property for ErrorResponse and cannot be null");
            }
            else
            {
                this.Error = error;
            }
            // Optional; null is kept and then omitted from JSON output because EmitDefaultValue is
            // false.
            this.ErrorDescription = errorDescription;
        }
        
        /// <summary>
        /// Gets or Sets Error
        /// </summary>
        [DataMember(Name = "error", IsRequired = true, EmitDefaultValue = true)]
        public string Error { get; set; }

        /// <summary>
        /// Gets or Sets ErrorDescription
        /// </summary>
        [DataMember(Name = "error_description", EmitDefaultValue = false)]
        public string ErrorDescription { get; set; }

        /// <summary>
        /// Returns the string presentation of the object
        /// </summary>
        /// <returns>String presentation of the object</returns>
        public override string ToString()
        {
            // A null property appends nothing. For example, Error "invalid_request" with no
            // description gives the line "  ErrorDescription: " with nothing after it.
            StringBuilder sb = new StringBuilder();
            sb.Append("class ErrorResponse {\n");
            sb.Append("  Error: ").Append(Error).Append("\n");
            sb.Append("  ErrorDescription: ").Append(ErrorDescription).Append("\n");
            sb.Append("}\n");
            return sb.ToString();
        }
  
        /// <summary>
        /// Returns the JSON string presentation of the object
        /// </summary>
        /// <returns>JSON string presentation of the object</returns>
        public virtual string ToJson()
        {
            // This uses JsonConvert's default settings, not
            // AbstractOpenAPISchema.SerializerSettings. Names come from the DataMember attributes,
            // so ErrorDescription is written as "error_description" and left out when null.
            return Newtonsoft.Json.JsonConvert.SerializeObject(this, Newtonsoft.Json.Formatting.Indented);
        }

        /// <summary>
        /// To validate all properties of the instance
        /// </summary>
        /// <param name="validationContext">Validation context</param>
        /// <returns>Validation Result</returns>
        IEnumerable<System.ComponentModel.DataAnnotations.ValidationResult> IValidatableObject.Validate(System.ComponentModel.DataAnnotations.ValidationContext validationContext)
        {
            // There are no checks, so validation never reports anything. The non-null rule on
            // Error is enforced only by the public constructor, and the setter still accepts null.
            yield break;
        }
    }
}
