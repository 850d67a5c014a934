/*
 * Tag type that adds nothing to CloudEntity; all of its JSON fields are inherited.
 */
using System.Text.Json.Serialization;

namespace Dotykacka;

public class Tag: CloudEntity
{
}
