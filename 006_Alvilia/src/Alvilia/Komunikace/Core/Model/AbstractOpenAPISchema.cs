using System;
using System.IO;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace Alvilia.Komunikace.Core.Model
{
    /// <summary>
    /// Abstract base class for composed schemas of the API
    /// </summary>
    public abstract class AbstractOpenAPISchema
    {
        /// <summary>
        /// Get/Sets a value indicating whether the schema is nullable. This is true if the schema allows any value *or* no value..
        /// </summary>
        public bool IsNullable { get; protected set; }

        /// <summary>
        /// Get/Sets the actual schema type, which can be either Object, Array, String, Integer, Long, Float, Double, Boolean, DateTime, Date, File, or Composed.
        /// </summary>
        public string SchemaType { get; protected set; }

        /// <summary>
        /// Gets or Sets the actual instance.
        /// </summary>
        /// <return>The actual instance.</return>
        public abstract object ActualInstance { get; set; }

        /// <summary>
        /// Converts the instance into JSON string.
        /// </summary>
        /// <return>A JSON string.</return>
        public abstract string ToJson();
        /// <summary>
        /// Strict settings. MissingMemberHandling.Error makes deserialization throw when the JSON
        /// holds a property the target type lacks, so a composed schema can reject a candidate type
        /// that does not fit the payload. OverrideSpecifiedNames = false keeps names set explicitly
        /// by attributes and camel-cases only the rest.
        /// </summary>
        public static readonly JsonSerializerSettings SerializerSettings = new JsonSerializerSettings
        {
            // OpenAPI generated types generally hide default constructors.
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            MissingMemberHandling = MissingMemberHandling.Error,
            ContractResolver = new DefaultContractResolver
            {
                NamingStrategy = new CamelCaseNamingStrategy { OverrideSpecifiedNames = false }
            }
        };
        /// <summary>
        /// Same settings as SerializerSettings, except unknown JSON members are ignored rather than
        /// raising an error, so payloads with extra properties still deserialize.
        /// </summary>
        public static readonly JsonSerializerSettings AdditionalPropertiesSerializerSettings = new JsonSerializerSettings
        {
            // OpenAPI generated types generally hide default constructors.
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            ContractResolver = new DefaultContractResolver
            {
                NamingStrategy = new CamelCaseNamingStrategy { OverrideSpecifiedNames = false }
            }
        };
    }
}
