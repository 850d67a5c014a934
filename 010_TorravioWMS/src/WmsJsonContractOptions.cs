/*
 * Makes System.Text.Json honour DataContract and DataMember on WMS types. Create starts from web
 * defaults, which camelCase names. Configure then adds case-insensitive reading, null omission on
 * write, and the ApplyDataContract resolver modifier, which drops properties without DataMember
 * and applies each member's Name and Order. Options passed in must not have been used yet, because
 * System.Text.Json locks them after first use.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace Torravio.WMS
{
    public static class WmsJsonContractOptions
    {
        public static JsonSerializerOptions Create()
        {
            var options = new JsonSerializerOptions(JsonSerializerDefaults.Web);
            Configure(options);
            return options;
        }

        public static void Configure(JsonSerializerOptions options)
        {
            options.PropertyNameCaseInsensitive = true;
            options.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull;
            ConfigureDataContracts(options);
        }

        public static void ConfigureDataContracts(JsonSerializerOptions options)
        {
            // An existing resolver is kept and wrapped; with none set, the default reflection
            // resolver is used.
            options.TypeInfoResolver = (options.TypeInfoResolver ?? new DefaultJsonTypeInfoResolver())
                .WithAddedModifier(ApplyDataContract);
        }

        private static void ApplyDataContract(JsonTypeInfo typeInfo)
        {
            // Only object contracts of DataContract types in the Torravio.WMS namespaces are
            // reshaped; all other types serialize unchanged.
            if (typeInfo.Kind != JsonTypeInfoKind.Object
                || typeInfo.Type.Namespace?.StartsWith("Torravio.WMS", StringComparison.Ordinal) != true
                || typeInfo.Type.GetCustomAttribute<DataContractAttribute>(inherit: true) == null)
            {
                return;
            }

            // Iterates backwards so that RemoveAt does not shift indexes not yet visited.
            for (int i = typeInfo.Properties.Count - 1; i >= 0; i--)
            {
                var property = typeInfo.Properties[i];
                // A camelCased name such as contractVersion still finds ContractVersion, since
                // FindMember ignores case.
                var member = property.AttributeProvider as MemberInfo ?? FindMember(typeInfo.Type, property.Name);
                var dataMember = member?.GetCustomAttribute<DataMemberAttribute>(inherit: true);
                if (dataMember == null)
                {
                    typeInfo.Properties.RemoveAt(i);
                    continue;
                }

                // A blank Name keeps the name chosen by the naming policy, e.g. contractVersion
                // under web defaults.
                if (!string.IsNullOrWhiteSpace(dataMember.Name))
                {
                    property.Name = dataMember.Name;
                }

                // DataMember Order defaults to -1, so only explicit orders are copied. Unset
                // members keep Order 0 and are written before members ordered 1 and up.
                if (dataMember.Order >= 0)
                {
                    property.Order = dataMember.Order;
                }
            }
        }

        /// <summary>
        /// Searches the declared fields and properties of the type, then of each base type,
        /// returning the first case-insensitive match or null.
        /// </summary>
        private static MemberInfo FindMember(Type type, string name)
        {
            for (Type current = type; current != null; current = current.BaseType)
            {
                var member = current.GetMembers(BindingFlags.Public | BindingFlags.NonPublic
                    | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => (x.MemberType == MemberTypes.Field
                        || x.MemberType == MemberTypes.Property)
                        && string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
                if (member != null)
                {
                    return member;
                }
            }

            return null;
        }
    }
}
